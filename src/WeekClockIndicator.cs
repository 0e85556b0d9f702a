/*
 * Moves a marker around a circle of radius 48 every frame to show how much of the week has passed.
 * It starts at the top and moves clockwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeekClockIndicator : MonoBehaviour
{
    public Image weekClockImage;

    void Start()
    {
        
    }

    void Update()
    {
        // At 0 percent the angle is 90 degrees, which places the marker at (0, 48). At 25 percent
        // the angle is 0, which places it at (48, 0).
        weekClockImage.rectTransform.anchoredPosition = new Vector3(Mathf.Round(48f * Mathf.Cos((90 - (360f * Profile.getInstance().activeSession.timer.WeekPercentageComplete())) * Mathf.Deg2Rad)), Mathf.Round(48f*Mathf.Sin((90 - (360f * Profile.getInstance().activeSession.timer.WeekPercentageComplete())) * Mathf.Deg2Rad)), 0);
    }
}
