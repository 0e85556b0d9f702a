/*
 * Pauses the game and slides in a gamepad menu offering continue, quit to the main menu, and
 * settings. actionTaken is raised whenever a transition starts and cleared when the open or close
 * animation completes, so Continue and Quit are ignored mid-animation. Settings replace the pause
 * menu by closing one overlay and opening the other in the close callback, and BackToPauseMenu
 * does the reverse.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    private delegate void OnActionTaken();

    public GamepadMultiRowMenu menu;
    public Canvas canvas;

    public GamepadMultiRowMenu settingsMenu;

    private bool actionTaken;

    public void Show()
    {
        actionTaken = true;

        // Time stops at once, before the slide-in starts.
        Time.timeScale = 0;

        menu.selectionIndicator.transform.localScale = Vector3.zero;
        MenuManager.OpenWithOverlay(gameObject, menu.gameObject, menu, new Vector2(0, -1500), delegate ()
        {
            menu.selectionIndicator.transform.localScale = Vector3.one;
            menu.RefreshIndicator();
            actionTaken = false;
        });
    }

    public void Continue()
    {
        if (!actionTaken)
        {
            Close(null);
        }
    }

    public void Quit()
    {
        if (!actionTaken)
        {
            // Not cleared on this path, so no further Continue or Quit runs while the scene is
            // being left.
            actionTaken = true;

            SingletonTemplate<Fader>.instance.SetColor(Color.black);

            UnityEvent completeCallback = new UnityEvent();
            LoadingIndicator.Show(TranslationHandler.Translate("loading"));
            completeCallback.AddListener(delegate ()
            {
                EffectDirector.activeDirector.HideHint();

                // Restored before loading because Time.timeScale persists across scene loads, and
                // the main menu would otherwise start paused.
                Time.timeScale = 1.0f;

                SceneManager.LoadSceneAsync("MainMenuScene");

                MusicHandler.currentHandler.FadeOutMusic();
            });

            // The scene change and the rest of the cleanup wait for this fade's completion
            // callback.
            SingletonTemplate<Fader>.instance.Fade(canvas.transform as RectTransform, 0.0f, 1.0f, 1.0f, true, completeCallback);
        }
    }

    private void Close(OnActionTaken action)
    {
        menu.interactable = false;
        actionTaken = true;
        menu.selectionIndicator.transform.localScale = Vector3.zero;
        MenuManager.CloseWithOverlay(gameObject, menu.gameObject, menu, new Vector2(0, -1500), delegate () {
            actionTaken = false;
            // Time resumes only after the slide-out completes, so the game stays frozen during the
            // animation.
            Time.timeScale = 1;

            if (action != null)
            {
                action.Invoke();
            }
        }, 0.33f);
    }

    public void OpenSettings()
    {
        MenuManager.CloseWithOverlay(menu.transform.parent.gameObject, menu.gameObject, menu, new Vector2(0, -1500),delegate ()
        {
            MenuManager.OpenWithOverlay(settingsMenu.gameObject, settingsMenu.transform.GetChild(0).gameObject, settingsMenu, new Vector2(0, -1500), delegate () {
                settingsMenu.selectionIndicator.gameObject.SetActive(true);
                // Passing CloseSettings lets the settings menu come back here through
                // BackToPauseMenu.
                settingsMenu.GetComponent<SettingsMenu>().Init(CloseSettings);
                settingsMenu.RefreshIndicator();
            });
            // Hidden until the open callback shows it again, so the indicator does not appear
            // during the slide-in.
            settingsMenu.selectionIndicator.gameObject.SetActive(false);
        }, 0.33f);
    }

    public void CloseSettings()
    {
        BackToPauseMenu(settingsMenu.gameObject, settingsMenu.transform.GetChild(0).gameObject, settingsMenu);
    }

    public void BackToPauseMenu(GameObject closedMenuOverlay, GameObject menuContainer, GamepadMultiRowMenu closedMenu)
    {

        MenuManager.CloseWithOverlay(closedMenuOverlay, menuContainer, closedMenu, new Vector2(0, -1500), delegate ()
        {
            MenuManager.OpenWithOverlay(menu.transform.parent.gameObject, menu.gameObject, menu, new Vector2(0, -1500), delegate ()
            {
                menu.selectionIndicator.gameObject.SetActive(true);
                menu.RefreshIndicator();
            });
            // Hidden for the same reason; the open callback above turns it back on and refreshes
            // its position.
            menu.selectionIndicator.gameObject.SetActive(false);
        }, 0.33f);

    }
}
