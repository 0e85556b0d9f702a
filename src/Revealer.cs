/*
 * Holds one public integer sight value on an object.
 */
using UnityEngine;

public class Revealer : MonoBehaviour {
    public int sight;
}
