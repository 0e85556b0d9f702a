/*
 * Returns from the victory screen to the main menu. It fades the music out over 0.5 s and fades
 * the canvas to black. It hands the fade an event that marks the win condition as triggered, shows
 * the loading indicator and loads MainMenuScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class VictoryMenu : MonoBehaviour
{
	public Canvas canvas;

	public void BackToMenu()
	{
		SingletonTemplate<Fader>.instance.SetColor(Color.black);
		UnityEvent actionEvent = new UnityEvent();
		actionEvent.AddListener(delegate() {
			Profile.getInstance().activeSession.currentMap.gamemodeSettings.wincondition.triggered = true;
			LoadingIndicator.Show(TranslationHandler.Translate("loading"), false);
			SceneManager.LoadScene("MainMenuScene");
		});
		MusicHandler.currentHandler.FadeOutMusic(0.5f);
		SingletonTemplate<Fader>.instance.Fade(canvas.transform as RectTransform, 0.0f, 1.0f, 1.0f, true, actionEvent);
	}
}
