/*
 * Scrolls the credits text upward at 30 units per second of unscaled time while the menu is open.
 * Once the text passes its own height it wraps back below the view. isOpen becomes true only after
 * the open tween finishes.
 */
using UnityEngine;
using TMPro;

public class CreditsMenu : MonoBehaviour {
    private const float BASE_CREDITS_POS = -300f;
    private const float SCROLL_SPEED = 30;
    public GamepadMultiRowMenu creditMenu;
    public TextMeshProUGUI creditsText;
    bool isOpen;

    public void Open() {
        MenuManager.OpenWithOverlay(this.gameObject, creditMenu.gameObject, creditMenu, new Vector2(0, -1500), () => isOpen = true);
        isOpen = false;
        // The text starts two thirds of its height below the anchor; for example, a height of 900
        // gives y -600.
        creditsText.rectTransform.anchoredPosition = new Vector2(0, -creditsText.rectTransform.sizeDelta.y * (2f/3f));
    }

    public void Close() {
        MenuManager.CloseWithOverlay(this.gameObject, creditMenu.gameObject, creditMenu, new Vector2(0, -1500));
    }

    public void Update() {
        if (isOpen) {
            creditsText.rectTransform.anchoredPosition += new Vector2(0, SCROLL_SPEED * Time.unscaledDeltaTime);

            if (creditsText.rectTransform.anchoredPosition.y > creditsText.rectTransform.sizeDelta.y) {
                creditsText.rectTransform.anchoredPosition = new Vector2(0, -creditsText.rectTransform.sizeDelta.y);
            }
        }
    }
}
