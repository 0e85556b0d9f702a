/*
 * Component that only exposes one WaypointPathHolder reference, exitPath, to other code.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class DockedShip : MonoBehaviour
{
    public WaypointPathHolder exitPath;
}
