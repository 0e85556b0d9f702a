/*
 * Represents one ship module in an upgrade menu. Init stores the module key, the request callback
 * and the sprite, and sets the translated name. OnSelect shows a resource cost hint for that
 * module, checked against the session's resources. OnPress passes the key to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradePartButton : MonoBehaviour {
	MultirowMenuButton button;
	[HideInInspector]
	public ShipData.SHIP_ADDON upgrade_key;
	public TextMeshProUGUI upgradeName;
	public Image upgradeImage;
	OnUpgradeRequest onUpgradeRequest;
	
	public void Init(ShipData.SHIP_ADDON _upgrade_key, OnUpgradeRequest _upgradeRequest, Sprite buttonSprite){
		button = GetComponent<MultirowMenuButton>();
		upgrade_key = _upgrade_key;
		onUpgradeRequest = _upgradeRequest;
		// upgrade_key needs an entry in MODULE_PURCHASE_REQUIREMENTS, including NONE, because Init
		// and OnSelect index it directly.
		upgradeName.text = TranslationHandler.Translate(ShipData.MODULE_PURCHASE_REQUIREMENTS[upgrade_key].name);
		upgradeImage.sprite = buttonSprite;
	}

    public void OnSelect() {
        Debug.Log("Upgrade part button selected");
        // The NONE (back) entry gets a taller hint pivot (0.75 instead of 0.6).
        GameObject hintRoot = EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.resourceCostHintPrefab, transform.parent as RectTransform, transform.position, "", "", true, new Vector2(1f, upgrade_key != ShipData.SHIP_ADDON.NONE ? 0.6f : 0.75f), (transform.parent).transform.parent as RectTransform, new Vector2(0f, 0f), true);
        // The install text is built from the module's name key and the same key with "_desc"
        // appended.
        string desc = string.Format(TranslationHandler.Translate("install_module"), TranslationHandler.Translate(ShipData.MODULE_PURCHASE_REQUIREMENTS[upgrade_key].name), TranslationHandler.Translate(ShipData.MODULE_PURCHASE_REQUIREMENTS[upgrade_key].name + "_desc"));

        // NONE (back) replaces the install text with a go-back line but still shows its requirement
        // entry's name and costs.
        if (upgrade_key == ShipData.SHIP_ADDON.NONE) {
            desc = TranslationHandler.Translate("modules_go_back");
        }

        hintRoot.GetComponent<ResourceCostHint>().Init(TranslationHandler.Translate(ShipData.MODULE_PURCHASE_REQUIREMENTS[upgrade_key].name), desc, ShipData.MODULE_PURCHASE_REQUIREMENTS[upgrade_key].costs, Profile.getInstance().activeSession.resources, Profile.getInstance().activeSession.getPlayerShip().mainShipContainer);
    }

    public void OnPress() {
		// Init must run first, since the callback is set only there.
		onUpgradeRequest(upgrade_key);
	}

    public delegate void OnUpgradeRequest(ShipData.SHIP_ADDON addon);
}
