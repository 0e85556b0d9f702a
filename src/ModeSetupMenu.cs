/*
 * Drives the new-game setup screen, where the player cycles through four win conditions, a length
 * option from the chosen condition's conditionTypes list and a tutorial toggle. Each change
 * rebuilds the labels through RefreshLength, RefreshMode and RefreshTutorial. OnLeft and OnRight
 * map the current menu row to the matching change. StartGame turns the selection into map
 * settings, prepares a new session for activeGameIndex, generates a 6 by 6 map and loads MapScene
 * after a fade. Back swaps this panel for the session choice menu.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ModeSetupMenu : MonoBehaviour {
    public int conditionIndex = 0;
    public int lengthIndex = 0;
    /// <summary>
    /// These instances only supply each mode's type and length options for display, and StartGame
    /// builds fresh conditions with the chosen value. Array order is the cycling order.
    /// </summary>
    Wincondition[] possibleConditions = new Wincondition[] {
        new BuildLighthouseWincondition(),
        new FeedTheMonsterCondition(),
        new GatherGoldWincondition(),
        new Wincondition(Wincondition.ConditionType.NONE, null)
    };
    /// <summary>
    /// Off by default; SwapTutorial toggles it, and StartGame and RefreshTutorial read it.
    /// </summary>
    bool replayTutorial = false;

    public GamepadMultiRowMenu menu;
    public Canvas mainCanvas;
    public SessionChoiceMenu sessionChoiceMenu;
    public TextMeshProUGUI modeDescription;
    public TextMeshProUGUI modeTypeText;
    public TextMeshProUGUI modeLengthText;
    public TextMeshProUGUI tutorialText;
    [HideInInspector]
    public int activeGameIndex;

    /// <summary>
    /// Rebuilds every label whenever the screen becomes active.
    /// </summary>
    void OnEnable() {
        RefreshLength();
    }

    public void SwapMode() {
        MusicHolder.instance.PlayButtonConfirm();
        conditionIndex++;
        // Wraps past the last entry back to 0; with four entries, index 3 goes to 0.
        if (conditionIndex >= possibleConditions.Length) {
            conditionIndex = 0;
        }
        RefreshLength();
    }

    public void SwapLength() {
        MusicHolder.instance.PlayButtonConfirm();
        // Conditions with a null or empty list have no length choice, so the press only plays the
        // sound.
        if (possibleConditions[conditionIndex].conditionTypes != null && possibleConditions[conditionIndex].conditionTypes.Count > 0) {
            lengthIndex++;
            if (lengthIndex >= possibleConditions[conditionIndex].conditionTypes.Count) {
                lengthIndex = 0;
            }
            RefreshLength();
        }
    }
    public void SwapTutorial() {
        MusicHolder.instance.PlayButtonConfirm();
        replayTutorial = !replayTutorial;
        RefreshTutorial();
    }

    public void ReduceLength() {
        MusicHolder.instance.PlayButtonConfirm();
        if (possibleConditions[conditionIndex].conditionTypes != null && possibleConditions[conditionIndex].conditionTypes.Count > 0) {
            lengthIndex--;
            if (lengthIndex < 0) {
                // Wraps downward; with three length options, index 0 goes to 2.
                lengthIndex = possibleConditions[conditionIndex].conditionTypes.Count - 1;
            }
            RefreshLength();
        }
    }

    public void SwapModeBack() {
        MusicHolder.instance.PlayButtonConfirm();
        conditionIndex--;
        if (conditionIndex < 0) {
            conditionIndex = possibleConditions.Length - 1;
        }
        RefreshLength();
    }

    public void RefreshLength() {
        // The lighthouse shows "-" because it has no length, a null list means infinite, and
        // otherwise the selected entry's Value is printed.
        if (possibleConditions[conditionIndex].conditionType == Wincondition.ConditionType.BUILD_A_LIGHTHOUSE) {
            modeLengthText.text = "-";
        }
        else if (possibleConditions[conditionIndex].conditionTypes == null) {
            modeLengthText.text = TranslationHandler.Translate("length_infinite");
        }
        else {
            modeLengthText.text = possibleConditions[conditionIndex].conditionTypes[lengthIndex].Value.ToString();
        }
        // Mode and tutorial labels are rebuilt on every length refresh, so mode and length changes
        // need only this one call.
        RefreshMode();
        RefreshTutorial();
    }

    public void RefreshTutorial() {
        tutorialText.text = string.Format(TranslationHandler.Translate("game_replay_tutorial"), TranslationHandler.Translate(replayTutorial ? "yes" : "no"));
    }

    public void OnLeft() {
        // Row 0 is the mode, row 1 the length and row 2 the tutorial toggle; other rows do nothing
        // here.
        if (menu.GetYIndex() == 0) {
            SwapModeBack();
        }
        else if (menu.GetYIndex() == 1) {
            ReduceLength();
        }
        else if (menu.GetYIndex() == 2) {
            // Left and right both toggle the tutorial, since it has only two states.
            SwapTutorial();
        }
    }
    public void OnRight() {
        if (menu.GetYIndex() == 0) {
            SwapMode();
        }
        else if (menu.GetYIndex() == 1) {
            SwapLength();
        }
        else if (menu.GetYIndex() == 2) {
            SwapTutorial();
        }
    }

    public void RefreshMode() {
        // The gold and monster descriptions format in the selected length Value; the lighthouse
        // and sandbox texts take no value.
        switch (possibleConditions[conditionIndex].conditionType) {
            case Wincondition.ConditionType.BUILD_A_LIGHTHOUSE:
                modeDescription.text = string.Format(TranslationHandler.Translate("objective_lighthouse"));
                modeTypeText.text = TranslationHandler.Translate("objective_lighthouse_name");
                break;
            case Wincondition.ConditionType.GET_RICH:
                modeDescription.text = string.Format(TranslationHandler.Translate("objective_gold"), possibleConditions[conditionIndex].conditionTypes[lengthIndex].Value);
                modeTypeText.text = TranslationHandler.Translate("objective_gold_name");
                break;
            case Wincondition.ConditionType.FEED_THE_MONSTER:
                modeDescription.text = string.Format(TranslationHandler.Translate("objective_fish"), possibleConditions[conditionIndex].conditionTypes[lengthIndex].Value);
                modeTypeText.text = TranslationHandler.Translate("objective_fish_name");
                break;
            case Wincondition.ConditionType.NONE:
                modeDescription.text = TranslationHandler.Translate("sandbox_mode_description");
                modeTypeText.text = TranslationHandler.Translate("objective_none");
                break;
        }
    }

    public void StartGame() {
        MusicHolder.instance.PlayButtonConfirm();
        GameMap.MapSettings settings = new GameMap.MapSettings();
        
		switch (possibleConditions[conditionIndex].conditionType) {
        case Wincondition.ConditionType.BUILD_A_LIGHTHOUSE:
            // The lighthouse goal is always built with 5, whatever length is selected.
            settings.wincondition = new BuildLighthouseWincondition(5);
            break;
        case Wincondition.ConditionType.FEED_THE_MONSTER:
            settings.wincondition = new FeedTheMonsterCondition(possibleConditions[conditionIndex].conditionTypes[lengthIndex].Value);
            break;
        case Wincondition.ConditionType.GET_RICH:
            settings.wincondition = new GatherGoldWincondition(possibleConditions[conditionIndex].conditionTypes[lengthIndex].Value);
            break;
        case Wincondition.ConditionType.NONE:
            settings.wincondition = new Wincondition(Wincondition.ConditionType.NONE, 0);
            break;
        }

        Debug.Log("Preparing new session with " + activeGameIndex);
        Profile.getInstance().PrepareNewSession(activeGameIndex, true);
        Profile.getInstance().activeSession.AssignMap(MapGenerator.Generate(6, 6, settings));
        Profile.getInstance().activeSession.gameStarted = true;
        // The replay flag picks the first tutorial step; otherwise the tutorial is marked fully
        // done.
        if (replayTutorial) {
            Profile.getInstance().activeSession.tutorialStep = GameSession.TUTORIAL_STEP.START_SHOW_INTRO;
        }
        else {
            Profile.getInstance().activeSession.tutorialStep = GameSession.TUTORIAL_STEP.TUTORIAL_OVER_COMPLETELY;
        }

        LoadingIndicator.Show(TranslationHandler.Translate("loading"), false);
        SingletonTemplate<Fader>.instance.SetColor(Color.black);
        MusicHandler.currentHandler.FadeOutMusic(0.5f);
        // The scene load starts from the fade's completion callback, after the loading indicator
        // and the music fade have begun.
        SingletonTemplate<Fader>.instance.FadeNormalCallback(mainCanvas.transform as RectTransform, 0, 1, 1, true, () => {
            SceneManager.LoadSceneAsync("MapScene");
        });
    }

    public void Back() {
        MusicHolder.instance.PlayButtonConfirm();
        // This panel closes first, and the session choice menu opens from the close callback, with
        // its indicator hidden until its own open tween completes.
        MenuManager.CloseWithOverlay(this.gameObject, transform.GetChild(0).gameObject, menu, new Vector2(0, -1500), () => {
            MenuManager.OpenWithOverlay(sessionChoiceMenu.transform.parent.gameObject, sessionChoiceMenu.transform.GetChild(0).gameObject, sessionChoiceMenu.profileSelectionMenu, new Vector2(0, -1500), () => {
                sessionChoiceMenu.profileSelectionMenu.selectionIndicator.gameObject.SetActive(true);
                sessionChoiceMenu.profileSelectionMenu.RefreshIndicator();
            });
            sessionChoiceMenu.profileSelectionMenu.selectionIndicator.gameObject.SetActive(false);
        });
    }
}
