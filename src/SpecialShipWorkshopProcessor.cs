/*
 * Works like the regular ship workshop but offers the special addon set. Its one store option
 * closes the interaction menu and then opens the ship upgrade screen for this tile with NONE plus
 * five special addons. It loads the same resource path as the regular workshop but keeps its own
 * static reference, filled on first construction. Pooled descriptors are labelled with the special
 * workshop's translated name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialShipWorkshopProcessor:BuildingProcessor,BuildingProcessor.BuildingInteractor
{
	public static GameObject shipWorkshopDescPrefab = null;
	static DuplicateQuestTracker questTracker = new DuplicateQuestTracker();

	public SpecialShipWorkshopProcessor(IslandTileStruct relatedStruct):base(relatedStruct)
	{
		// Loaded once into this class's static field; the regular workshop keeps a separate
		// reference to the same resource path.
		if(shipWorkshopDescPrefab == null)
		{
			shipWorkshopDescPrefab = (GameObject)Resources.Load("buildinginfo/shipWorkshop",typeof(GameObject));
		}
	}

	public BuildingProcessor.BuildingOptionList getBuildingOptions()
	{
		BuildingProcessor.BuildingOptionList optionList = new BuildingProcessor.BuildingOptionList(TranslationHandler.Translate("ixnenex_special_workshop"),tile);
        IslandMapStruct currentIslandInfo = Profile.getInstance().activeSession.currentMap.islands[tile.islandId];

			optionList.options.Add(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.STORE, TranslationHandler.Translate("start_ship_upgrade"), StartPurchase, null));

		return optionList;
	}

	void StartPurchase()
	{
		// The list is built inside the close callback, so tileId is read from this processor's
		// tile at the moment the menu finishes closing.
		BuildingInteractionMenu.activeMenu.CloseMenu
		(
            delegate ()
			{
                LocalMapScene localScene = LocalMapScene.instance;
                int tileId = this.tile.tileId;

                List<ShipData.SHIP_ADDON> allShipUpgrades = new List<ShipData.SHIP_ADDON>();

                // NONE comes first, then the five special addons in display order.
                allShipUpgrades.Add(ShipData.SHIP_ADDON.NONE);

                allShipUpgrades.Add(ShipData.SHIP_ADDON.STURDY_SHOVELS);
                allShipUpgrades.Add(ShipData.SHIP_ADDON.STURDY_PICKAXES);
                allShipUpgrades.Add(ShipData.SHIP_ADDON.SPYGLASS);
                allShipUpgrades.Add(ShipData.SHIP_ADDON.AUTOCHARGER);
                allShipUpgrades.Add(ShipData.SHIP_ADDON.SAILS_2);

                localScene.OpenShipUpgrade(tileId, allShipUpgrades);

			}
		);
	}

	public  GameObject getDescriptor()
	{


		GameObject pooledAsset = IxnenexPoolManager.Create(shipWorkshopDescPrefab,Vector3.zero, Quaternion.identity);

		// The prefab is the same one the regular workshop uses, so this text assignment is the
		// only thing that tells the two descriptors apart.
		pooledAsset.GetComponentInChildren<TMPro.TextMeshProUGUI> ().text = TranslationHandler.Translate ("ixnenex_special_workshop");

		return pooledAsset;

	}

}
