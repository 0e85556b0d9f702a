/*
 * Keeps a fuel counter and fill bar in step with "fuel" observer messages. In each message,
 * data[0] is the fill fraction, data[2] the displayed amount and data[3] whether a rise is shown
 * at once. Otherwise a rise animates after a delay, while a drop is applied immediately.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using static ObserverEngine;

public class FuelInfoDisplay : MonoBehaviour, ObserverListener
{
    public TextMeshProUGUI displayText;
    public Image fillImage;

    public const float FUEL_FILL_DELAY = 1f;

    public void Receive(ObserverMessage message)
    {
        if (message.key == "fuel")
        {
            // Rounded before the cast, so 37.6 shows as 38, whereas Awake truncates the same value
            // to 37.
            displayText.text = ((int)Mathf.Round((float)message.data[2])).ToString();

            if ((float)message.data[0] > fillImage.fillAmount)
            {
                if ((bool)message.data[3])
                {
                    // Completing pending tweens first stops a queued delayed fill from replaying
                    // after the instant set.
                    fillImage.DOKill(true);
                    fillImage.fillAmount = (float)message.data[0];
                }
                else
                {
                    // Waits FUEL_FILL_DELAY seconds, then fills over 0.5 s. The sequence targets
                    // fillImage so the DOKill calls can cancel it.
                    DOTween.Sequence().SetTarget(fillImage).AppendInterval(FUEL_FILL_DELAY).Append(fillImage.DOFillAmount((float)message.data[0], 0.5f));
                }
            }
            else
            {
                // A fill still pending from an earlier increase must not overwrite the lower value.
                fillImage.DOKill();
                fillImage.fillAmount = (float)message.data[0];
            }
        }
    }

    void Awake()
    {
        SingletonTemplate<ObserverEngine>.instance.AddListener("fuel", this);

        displayText.text = ((int)Profile.getInstance().activeSession.ships[0].currentFuel).ToString();

        fillImage.fillAmount = Profile.getInstance().activeSession.ships[0].currentFuel / Profile.getInstance().activeSession.ships[0].maxFuel;
    }
}
