/*
 * Builds and drives the row of action buttons along the bottom of the island screen. Refresh
 * rebuilds the gamepad row from scratch for either map mode or an island visit, choosing the
 * manage or buy button from the island's ownership and sizing the row to the button count. Show
 * then pushes that row onto the MenuManager stack with the cursor on the last button, and Hide
 * pops it again. The Show…Hint methods pop up explanatory hints anchored to each button, and
 * ownsIsland, set by Refresh, decides which text the manage hint uses.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BottomActionMenu : MonoBehaviour
{
    public Sprite manageIslandSprite;
    public Sprite manageIslandSpritePressed;
    public Sprite buyIslandSprite;
    public Button characterPerkButton;
    public Button travelButton;
    public Button manageIslandButton;
    public Button questButton;
    public Button priceTableButton;
    public GamepadMultiRowMenu bottomMenu;
    /// <summary>
    /// Set true by Hide and cleared by a tween about 0.05 seconds later, so it marks the moment
    /// just after the bar was closed.
    /// </summary>
    public bool closing;

    /// <summary>
    /// Recorded by Refresh from the island ownership and read by ShowPurchaseManageHint; it is left
    /// unchanged when ownership is neither ByPlayer nor Purchasable.
    /// </summary>
    private bool ownsIsland;
    /// <summary>
    /// Number of buttons Refresh added to bottomMenu, used for the row width and to put the cursor
    /// on the last button.
    /// </summary>
    private int btnCount;

    public void Show()
    {
        // Does nothing while the bar is hidden, for example after Refresh(false).
        if (isActiveAndEnabled)
        {
            MusicHolder.instance.PlayButtonConfirm();
            // Passing unique moves the row to the top of the menu stack if it is already open
            // further down, instead of listing it twice.
            MenuManager.AttemptOpen(bottomMenu, true);
            // Puts the cursor on the last button, which is travel on an island and quest in map
            // mode.
            bottomMenu.SetX(btnCount - 1);
        }
    }

    public void Refresh(bool showMenu, IslandMapStruct.Ownership ownership, bool mapMode = false)
    {
        if (showMenu)
        {
            gameObject.SetActive(true);
            bottomMenu.ClearButtons();
            if (mapMode)
            {
                // Map mode starts with the three shared buttons (perk, price table, quest); an
                // island visit adds travel as a fourth.
                btnCount = 3;
            } 
            else
            {
                // Travel UI for non-map islands
                btnCount = 4;
            }
            bottomMenu.Add(characterPerkButton);
            bottomMenu.Add(priceTableButton);
            questButton.gameObject.SetActive(true);
            bottomMenu.Add(questButton);
            if (!mapMode)
            {
                switch (ownership)
                {
                    case IslandMapStruct.Ownership.ByPlayer:
                        ownsIsland = true;
                        manageIslandButton.gameObject.SetActive(true);
                        manageIslandButton.GetComponent<Image>().sprite = manageIslandSprite;
                        // SpriteState is a struct, so it is copied, edited and assigned back for
                        // the button to pick up the new pressed and disabled sprites.
                        SpriteState spriteState = manageIslandButton.GetComponent<Button>().spriteState;
                        spriteState.pressedSprite = manageIslandSpritePressed;
                        spriteState.disabledSprite = manageIslandSpritePressed;
                        manageIslandButton.GetComponent<Button>().spriteState = spriteState;
                        break;
                    case IslandMapStruct.Ownership.Purchasable:
                        ownsIsland = false;
                        manageIslandButton.gameObject.SetActive(true);
                        manageIslandButton.GetComponent<Image>().sprite = buyIslandSprite;
                        break;
                    default:
                        manageIslandButton.gameObject.SetActive(false);
                        break;
                }
            }
            else
            {
                manageIslandButton.gameObject.SetActive(false);
            }

            // activeInHierarchy also depends on the parents; the bar itself was activated above,
            // so this follows the ownership switch. A shown manage button adds one to the count,
            // e.g. an owned island gives 4 + 1 = 5 buttons.
            if (manageIslandButton.gameObject.activeInHierarchy)
            {
                bottomMenu.Add(manageIslandButton);
                btnCount++;
            }
            if (!mapMode)
            {
                travelButton.gameObject.SetActive(true);
                bottomMenu.Add(travelButton);
            }
            else
            {
                travelButton.gameObject.SetActive(false);
            }
            (bottomMenu.transform as RectTransform).sizeDelta = new Vector2(btnCount * 68, 64);
            bottomMenu.SetX(btnCount - 1);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void ShowTravelHint()
    {
        // All hints use the same error-hint prefab anchored to their own button, with a translated
        // title and body.
        EffectDirector.activeDirector.ShowHint(
           EffectDirector.activeDirector.errorHintPrefab,
           travelButton.transform.transform as RectTransform,
           travelButton.transform.position,
           TranslationHandler.Translate("fly_somewhere_else"),
           TranslationHandler.Translate("fly_somewhere_else_explanation"),
           true,
           new Vector2(1, 0),
           travelButton.transform.transform as RectTransform,
           new Vector2(0.5f, 1.5f));
    }

    public void ShowPurchaseManageHint()
    {
        // Title and body depend on ownsIsland from the last Refresh: manage texts for an owned
        // island, purchase texts otherwise.
        EffectDirector.activeDirector.ShowHint(
           EffectDirector.activeDirector.errorHintPrefab,
           manageIslandButton.transform as RectTransform,
           manageIslandButton.transform.position,
           ownsIsland ? TranslationHandler.Translate("manage_island") : TranslationHandler.Translate("purchase_island"),
           ownsIsland ? TranslationHandler.Translate("manage_island_desc") : TranslationHandler.Translate("purchase_island_desc"),
           true,
           new Vector2(1, 0),
           manageIslandButton.transform as RectTransform,
           new Vector2(0.5f, 1.5f));
    }

    public void ShowPriceTableHint()
    {
        EffectDirector.activeDirector.ShowHint(
            EffectDirector.activeDirector.errorHintPrefab,
            priceTableButton.transform as RectTransform,
            priceTableButton.transform.position,
            TranslationHandler.Translate("view_known_prices"),
            TranslationHandler.Translate("view_known_prices_desc"),
            true,
            new Vector2(1, 0), 
            priceTableButton.transform as RectTransform,
            new Vector2(0.5f, 1.5f));
    }

    public void ShowPerkButtonHint()
    {
        EffectDirector.activeDirector.ShowHint(
            EffectDirector.activeDirector.errorHintPrefab,
            characterPerkButton.transform as RectTransform,
            characterPerkButton.transform.position,
            TranslationHandler.Translate("view_skills_and_perks"),
            TranslationHandler.Translate("view_skills_and_perks_desc"),
            true,
            new Vector2(1, 0),
            characterPerkButton.transform as RectTransform,
            new Vector2(0.5f, 1.5f));
    }

    public void ShowQuestHint()
    {
        EffectDirector.activeDirector.ShowHint(
            EffectDirector.activeDirector.errorHintPrefab,
            questButton.transform as RectTransform,
            questButton.transform.position,
            TranslationHandler.Translate("quest_list"),
            TranslationHandler.Translate("quest_list_desc"),
            true,
            new Vector2(1, 0),
            questButton.transform as RectTransform,
            new Vector2(0.5f, 1.5f));
    }

    public void HideHint()
    {
        EffectDirector.activeDirector.HideHint();
    }

    // Hide the bottom UI bar (to tidy up for reading the wanted message or going into the map)
    public void Hide()
    {
        HideHint();
        MenuManager.AttemptClose(bottomMenu);
        closing = true;
        // The flag stays set for 0.05 seconds of tween time; if Hide runs again before then, the
        // earlier sequence clears it first.
        DOTween.Sequence().AppendInterval(0.05f).OnComplete(() => closing = false);
    }
}
