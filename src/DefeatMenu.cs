/*
 * Shows the defeat dialog and its message. BackToMenu then either fades out and loads the main
 * menu scene on game over, or just closes the dialog. The message depends first on game over and
 * then on whether bail is positive.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using TMPro;

public class DefeatMenu : MonoBehaviour {
	public Canvas canvas;
	bool isGameOver;
	public GamepadMultiRowMenu defeatMenu;
	public GameObject defeatMenuContainer;
	public TextMeshProUGUI defeatMessage;

	public void Show(bool _isGameOver, int bail){
		MenuManager.OpenWithOverlay(this.gameObject, defeatMenuContainer, defeatMenu, new Vector2(0, -1500), () => {
			defeatMenu.selectionIndicator.gameObject.SetActive(true);
			defeatMenu.RefreshIndicator();
		});
		isGameOver = _isGameOver;
		// The indicator stays hidden until the open tween completes, when the callback turns it
		// back on and repositions it.
		defeatMenu.selectionIndicator.gameObject.SetActive(false);

		if (_isGameOver) {
			defeatMessage.text = TranslationHandler.Translate("defeat_message");
		} else if (bail > 0) {
			defeatMessage.text = string.Format(TranslationHandler.Translate("defeat_message_bank_loan"), bail);
		} else {
			defeatMessage.text = string.Format(TranslationHandler.Translate("defeat_message_bank_loan_ok"));
		}
	}

	public void BackToMenu(){
		UnityEvent onFadeDone = new UnityEvent();

		if (isGameOver) {
			SingletonTemplate<Fader>.instance.SetColor(Color.black);
			// This runs when the fade finishes, so the session flag reset and scene swap happen
			// behind a black screen.
			onFadeDone.AddListener(() => {
				Profile.getInstance().activeSession.gameStarted = false;
				LoadingIndicator.Show(TranslationHandler.Translate("loading"), false);
				SceneManager.LoadScene("MainMenuScene");
				
			});

            MusicHandler.currentHandler.FadeOutMusic(0.5f);
            SingletonTemplate<Fader>.instance.Fade(canvas.transform as RectTransform, 0, 1, 1, true, onFadeDone);
		} else {
			MenuManager.CloseWithOverlay(this.gameObject, defeatMenuContainer, defeatMenu, new Vector2(0, -1500));
		}
	}
}
