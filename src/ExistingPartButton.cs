/*
 * Shows one ship addon slot, or a close entry, in a ship panel. Init stores the sprite, ship, slot
 * index, panel mode and an optional fill bar value. OnHover picks one of three hints: an
 * empty-slot message, the installed module's name and description, or the close-window text for an
 * index past the ship's slot count. The mode changes the empty-slot wording and the last ShowHint
 * argument, and OnHoverOut hides the hint.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ExistingPartButton : MonoBehaviour
{
    /// <summary>
    /// Panel this button serves; it changes the empty-slot text and the final flag passed to
    /// ShowHint.
    /// </summary>
    public enum OPERATION_MODE
    {
        UPGRADE_PANEL,
        SHIP_INFO_PANEL
    };
    public Image partImage;
    private ShipData activeShip;
    private int idx;
    public Image barFill;

    private OPERATION_MODE currentOperationMode;

    public void Init(Sprite buttonSprite, ShipData _ship, int _idx, OPERATION_MODE _currentOperationMode, float fill) 
    {
        partImage.sprite = buttonSprite;
        currentOperationMode = _currentOperationMode;
        idx = _idx;
        activeShip = _ship;

        // A null sprite makes the image fully transparent, so the slot draws nothing.
        if (partImage.sprite == null)
        {
            partImage.color = new Color(0, 0, 0, 0);
        }
        else
        {
            partImage.color = Color.white;
        }


        // A negative fill hides the bar and its parent. Zero or more shows the bar with that fill,
        // so 0.75 fills three quarters.
        if (fill >= 0)
        {
            barFill.transform.parent.gameObject.SetActive(true);
            barFill.gameObject.SetActive(true);
            barFill.fillAmount = fill;
        }
        else
        {
            Debug.Log("Disabling bar fill");
            barFill.transform.parent.gameObject.SetActive(false);
            barFill.gameObject.SetActive(false);
        }

    }


    public void OnHover()
    {
        GameObject hint = null;
        // Indexes below addonSlotAmount are slots; any other index is treated as the close entry.
        if (idx < activeShip.addonSlotAmount)
        {
            // A slot whose addon is NONE gets the empty-slot hint; in the upgrade panel it asks
            // the player to choose a module.
            if (activeShip.addonSlots[idx].addon == ShipData.SHIP_ADDON.NONE)
            {
                hint = EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.errorHintPrefab, transform.parent as RectTransform, transform.position, TranslationHandler.Translate("empty_module_slot"), currentOperationMode == OPERATION_MODE.UPGRADE_PANEL? TranslationHandler.Translate("choose_module_for_that_spot") : TranslationHandler.Translate("no_module_installed_in_this_spot"), true, new Vector2(0.5f, 0), transform as RectTransform, new Vector2(0.5f, 1.25f), currentOperationMode == OPERATION_MODE.SHIP_INFO_PANEL?false: true);
            } else
            {
                // The module's name and description come from MODULE_PURCHASE_REQUIREMENTS for the
                // installed addon and are translated.
                hint = EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.errorHintPrefab, transform.parent as RectTransform, transform.position, TranslationHandler.Translate(ShipData.MODULE_PURCHASE_REQUIREMENTS[activeShip.addonSlots[idx].addon].name), TranslationHandler.Translate(ShipData.MODULE_PURCHASE_REQUIREMENTS[activeShip.addonSlots[idx].addon].GetDesc()), true, new Vector2(0.5f, 0), transform as RectTransform, new Vector2(0.5f, 1.25f), currentOperationMode == OPERATION_MODE.SHIP_INFO_PANEL ? false : true);
            }
        }else
        {
            hint = EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.errorHintPrefab, transform as RectTransform, transform.position, TranslationHandler.Translate("close_upgrade_window"), TranslationHandler.Translate("close_upgrade_window_desc"), true, new Vector2(0.5f, 0), transform as RectTransform, new Vector2(0.5f, 1.25f), currentOperationMode == OPERATION_MODE.SHIP_INFO_PANEL ? false : true);
        }

       

    }


    public void OnHoverOut()
    {
        EffectDirector.activeDirector.HideHint();
    }
}
