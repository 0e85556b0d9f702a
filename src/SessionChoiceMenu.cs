/*
 * Lists the save slots and routes the one the player picks. A started game can be continued, which
 * fades out and loads the scene its session was saved on. It can instead be erased to start a new
 * game through the mode setup menu. Moving to mode setup closes the slot menu first and opens the
 * mode menu from that close's callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using DG.Tweening;

public class SessionChoiceMenu : MonoBehaviour
{
	int index = 0;
	public GamepadMultiRowMenu profileSelectionMenu;
	public ModeSetupMenu modeSelectionMenu;
	public Canvas mainCanvas;
	public ProfileInfoDisplay[] profileDataDisplay;

	/// <summary>
	/// Set by SelectGame and read later by ContinueGame's dialog callbacks, which run only after
	/// the player answers.
	/// </summary>
	int activeGame = -1;

	public void InitModeSelection()
	{
		Debug.Log("Started first game?" + Profile.getInstance().startedFirstGame);
		MenuManager.CloseWithOverlay(profileSelectionMenu.gameObject, profileSelectionMenu.transform.GetChild(0).gameObject, profileSelectionMenu, new Vector2(0, -1500), delegate ()
		{
			MenuManager.OpenWithOverlay(modeSelectionMenu.gameObject, modeSelectionMenu.transform.GetChild(0).gameObject, modeSelectionMenu.menu, new Vector2(0, -1500), delegate ()
			{
				modeSelectionMenu.menu.selectionIndicator.gameObject.SetActive(true);
				modeSelectionMenu.menu.RefreshIndicator();
			});
			// Runs right after the open call starts, so the indicator stays hidden during the open
			// animation until the completion callback above shows it and repositions it.
			modeSelectionMenu.menu.selectionIndicator.gameObject.SetActive(false);
		});
	}

	private void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		for (int i = 0; i < profileDataDisplay.Length; ++i)
		{
			// Display i shows sessions[i], so sessions needs at least as many entries as there are
			// displays.
			profileDataDisplay[i].Refresh(Profile.getInstance().sessions[i]);
		}
	}

	public void SelectGame(int idx)
	{
		activeGame = idx;
		
		MusicHolder.instance.PlayButtonConfirm();
		if(Profile.getInstance().sessions[idx].gameStarted)
		{
			Debug.Log("Continuing the game " + idx);
			ContinueGame();
		}
		else
		{
			Debug.Log("Starting a new game " + idx);
			modeSelectionMenu.activeGameIndex = idx;
			InitModeSelection();
		}
	}

	public void ContinueGame()
	{
		ModalMenu.currentMenu.Show(TranslationHandler.Translate("continue_previous_game"), TranslationHandler.Translate("button_yes"), TranslationHandler.Translate("button_no"), delegate ()
		{
			Profile p = Profile.getInstance();
			p.SetSession(activeGame);
			MenuManager.AttemptClose(profileSelectionMenu);
			LoadingIndicator.Show(TranslationHandler.Translate("loading"), false);

			SingletonTemplate<Fader>.instance.SetColor(Color.black);
			MusicHandler.currentHandler.FadeOutMusic(0.5f);
			SingletonTemplate<Fader>.instance.FadeNormalCallback(mainCanvas.transform as RectTransform, 0.0f, 1.0f, 1.0f, true, delegate ()
			{
				// NAVIGATION is the only value that loads NavigationScene; ISLAND and any other
				// value load MapScene.
				switch(p.activeSession.currentScreen)
				{
				case GameSession.CURRENT_SCREEN.NAVIGATION:
					SceneManager.LoadScene("NavigationScene");
					break;
				case GameSession.CURRENT_SCREEN.ISLAND:
				default:
					SceneManager.LoadScene("MapScene");
					break;
				}

			});
		}, delegate ()
		{
			// Declining to continue opens a second dialog. Confirming it reuses the same slot for
			// a new game, and no callback is given for declining it.
			ModalMenu.currentMenu.Show(TranslationHandler.Translate("erase_slot_start_new_game"), TranslationHandler.Translate("button_yes"), TranslationHandler.Translate("button_no"), delegate ()
			{
				modeSelectionMenu.activeGameIndex = activeGame;
				InitModeSelection();
			});
		});
	}

	public void BackToMain()
	{
		MainMenuScene.instance.BackToMainMenu(profileSelectionMenu.gameObject, profileSelectionMenu.transform.GetChild(0).gameObject, profileSelectionMenu, true);
	}
}
