/*
 * Opens a panel showing the captain's level and experience from the active profile session, and
 * closes it when the Y-special button is pressed. Both transitions go through the MenuManager
 * overlay helpers. actionTaken blocks repeated closes: after Close, neither Update nor a further
 * Close does anything until Show resets it. The selection indicator stays at zero scale while the
 * panel opens and closes, and is restored only in the callback passed to OpenWithOverlay.
 */
using UnityEngine;
using TMPro;
using Rewired;

public class CharacterInfoMenu : MonoBehaviour
{
    public GamepadMultiRowMenu characterMenu;
    public CharacterSkillWindow characterSkillWindow;
    public TextMeshProUGUI expTextExplanation;
    public TextMeshProUGUI levelIndicatorText;
    Player inputHandler;
    bool actionTaken;
    /// <summary>
    /// Off-screen position handed to MenuManager for both the open and the close transition.
    /// </summary>
    static readonly Vector2 HiddenPos = new Vector2(0.0f, -1024.0f);
    public void Show()
    {
        gameObject.SetActive(true);
        // Update reads this handler, so Show must have run before Update checks for input.
        inputHandler = ReInput.players.GetPlayer(0);
        actionTaken = false;
        Profile profile = Profile.getInstance();
        GameSession gs = profile.activeSession;
        levelIndicatorText.text = string.Format(TranslationHandler.Translate("level_header"), gs.captain.captainExp.getLevel());
        // Both values are truncated to int before joining, e.g. 45.7 and 100.0 give "45/100".
        expTextExplanation.text = (int)gs.captain.captainExp.getExp() + "/" + (int)gs.captain.captainExp.getMaxLevelExp();

        characterMenu.selectionIndicator.transform.localScale = Vector3.zero;

        MenuManager.OpenWithOverlay(gameObject, characterMenu.gameObject, characterMenu, HiddenPos, delegate ()
        {
            characterMenu.selectionIndicator.transform.localScale = Vector3.one;
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (!actionTaken)
        {
            if (inputHandler.GetButtonDown(PlayerInputAxes.GetYSpecialButtonName()))
            {
                Close();
            }
        }
    }

    public void ShowSkillWindow()
    {
        characterSkillWindow.Show(false);
    }

    public void Close()
    {
        if (!actionTaken)
        {
            // Making the menu non-interactable first stops navigation and confirm presses during
            // the close transition.
            characterMenu.interactable = false;
            actionTaken = true;
            characterMenu.selectionIndicator.transform.localScale = Vector3.zero;

            MenuManager.CloseWithOverlay(gameObject, characterMenu.gameObject, characterMenu, HiddenPos);
        }
    }
}
