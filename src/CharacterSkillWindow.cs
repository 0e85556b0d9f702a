/*
 * Shows the captain's talent window. Show opens it through MenuManager, fills the spare-points
 * text and initialises every SkillUpgradeButton child with the visiting-giants flag. While the
 * window is open, the Y special button on player 0 calls Close, and actionTaken keeps Close from
 * running twice. An EXP_GAINED listener registered in Awake refreshes the points text through
 * Receive.
 */
using UnityEngine;
using TMPro;
using Rewired;
using static ObserverEngine;

public class CharacterSkillWindow : MonoBehaviour, ObserverListener {
    static readonly Vector2 HiddenPos = new Vector2(0, -1024);
    public GamepadMultiRowMenu characterMenu;
    public TextMeshProUGUI spareKnwoledgePoints;
    Player inputHandler;
    bool actionTaken;

    public void Show(bool visitingGiants) {
        gameObject.SetActive(true);
        spareKnwoledgePoints.text = string.Format(TranslationHandler.Translate("talent_points_remaining"), Profile.getInstance().activeSession.captain.GetSparePoints());
        inputHandler = ReInput.players.GetPlayer(0);
        actionTaken = false;
        var profile = Profile.getInstance();
        // The selection indicator is hidden during the open tween, and the completion callback
        // restores it to full scale.
        characterMenu.selectionIndicator.transform.localScale = Vector3.zero;
        MenuManager.OpenWithOverlay(gameObject, characterMenu.gameObject, characterMenu, HiddenPos, ()=> characterMenu.selectionIndicator.transform.localScale = Vector3.one, new Vector2(0f, -10f), true);
        SkillUpgradeButton[] buttons = GetComponentsInChildren<SkillUpgradeButton>();
        Debug.Log("Showing skill window. Amount of buttons found?" + buttons.Length);

        for (int i = 0; i < buttons.Length; i++) {
            Debug.Log("Showing buttons..." + visitingGiants);
            buttons[i].Init(visitingGiants);
        }
    }

    void Awake() {
        SingletonTemplate<ObserverEngine>.instance.AddListener("EXP_GAINED", this);
    }

    void Update() {
        // Show resets actionTaken, so after one Close this button does nothing until the window is
        // shown again.
        if (!actionTaken && (inputHandler.GetButtonDown(PlayerInputAxes.GetYSpecialButtonName()))) {
            Close();
        }
    }

    public void Close() {
        if (!actionTaken) {
            HideHint();
            characterMenu.interactable = false;
            actionTaken = true;
            characterMenu.selectionIndicator.transform.localScale = Vector3.zero;
            MenuManager.CloseWithOverlay(gameObject, characterMenu.gameObject, characterMenu, HiddenPos, null, 0.33f);
        }
    }

    public void HideHint() {
        EffectDirector.activeDirector.HideHint();
    }

    public void Receive(ObserverMessage message) {
        // This builds the same text as Show and rebuilds it for any message, whatever its content.
        spareKnwoledgePoints.text = string.Format(TranslationHandler.Translate("talent_points_remaining"), Profile.getInstance().activeSession.captain.GetSparePoints());
    }
}
