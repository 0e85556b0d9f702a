/*
 * Runs a note-choice panel for a singing-carrot minigame. Show opens it through MenuManager, tints
 * each button and its note sprite, and keeps the carrot, and ButtonPress then forwards each chosen
 * note index to that carrot. DisableInput and EnableInput only slide the choice menu down to -500
 * or back up to -250.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class CarrotMinigameMenu : MonoBehaviour {
    public static CarrotMinigameMenu carrotMenu;
    public Image[] noteSprites;
    public Button[] buttons;
    public GamepadMultiRowMenu choiceMenu;
    SingingCarrot carrot;

    public void Awake() {
        CarrotMinigameMenu.carrotMenu = this;
        gameObject.SetActive(false);
    }

    public void DisableInput() {
        (choiceMenu.transform as RectTransform).DOAnchorPosY(-500, 0.4f).SetEase(Ease.InSine);
    }

    public void EnableInput() {
        (choiceMenu.transform as RectTransform).DOAnchorPosY(-250, 0.4f).SetEase(Ease.OutSine);
    }

    public void Show(Color[] colors, SingingCarrot _carrot) {
        MenuManager.OpenWithOverlay(this.gameObject, choiceMenu.gameObject, choiceMenu, new Vector2(0, -1500), null, new Vector2(0, -1500), false);
        carrot = _carrot;
        // colors and noteSprites each need at least buttons.Length entries, or this loop throws.
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].image.color = colors[i];
            noteSprites[i].color = colors[i];
        }
    }

    public void Hide() {
        MenuManager.CloseWithOverlay(this.gameObject, choiceMenu.gameObject, choiceMenu, new Vector2(0, -1500), null, 0.33f, false);
    }

    public void ButtonPress(int note) {
        carrot.RegisterInput(note);
    }
}
