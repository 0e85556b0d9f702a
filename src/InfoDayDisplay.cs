/*
 * Row widget whose only job is showing one resource icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoDayDisplay : MonoBehaviour{

    public Image resourceImage;

    public void Set(Sprite icon)
    {
        resourceImage.sprite = icon;
    }
}
