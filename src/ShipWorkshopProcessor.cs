/*
 * Gives a building tile one store option that, once the interaction menu has closed, opens the
 * ship upgrade screen for this tile with a fixed list of addons. The descriptor prefab is loaded
 * from Resources a single time into a static field shared by every instance, and getDescriptor
 * takes a pooled copy of it and sets its text to the translated workshop name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShipWorkshopProcessor:BuildingProcessor,BuildingProcessor.BuildingInteractor
{
	public static GameObject shipWorkshopDescPrefab = null;
	static DuplicateQuestTracker questTracker = new DuplicateQuestTracker();

	public ShipWorkshopProcessor(IslandTileStruct relatedStruct):base(relatedStruct)
	{
		// The prefab reference is static, so only the first processor constructed loads it and
		// later ones reuse it.
		if(shipWorkshopDescPrefab == null)
		{
			shipWorkshopDescPrefab = (GameObject)Resources.Load("buildinginfo/shipWorkshop",typeof(GameObject));
		}
	}

	public BuildingProcessor.BuildingOptionList getBuildingOptions()
	{
		BuildingProcessor.BuildingOptionList optionList = new BuildingProcessor.BuildingOptionList(TranslationHandler.Translate("ixnenex_ship_workshop"),tile);
        IslandMapStruct currentIslandInfo = Profile.getInstance().activeSession.currentMap.islands[tile.islandId];

			optionList.options.Add(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.STORE, TranslationHandler.Translate("start_ship_upgrade"), StartPurchase, null));

		return optionList;
	}

	void StartPurchase()
	{
		// The upgrade screen is opened inside the callback handed to CloseMenu, so it opens only
		// once the menu has been told to close and not alongside it.
		BuildingInteractionMenu.activeMenu.CloseMenu
		(
            delegate ()
			{
                LocalMapScene localScene = LocalMapScene.instance;
                int tileId = this.tile.tileId;

                List<ShipData.SHIP_ADDON> allShipUpgrades = new List<ShipData.SHIP_ADDON>();

                // NONE goes first, ahead of the six regular addons, and this order is what
                // OpenShipUpgrade receives.
                allShipUpgrades.Add(ShipData.SHIP_ADDON.NONE);

                allShipUpgrades.Add(ShipData.SHIP_ADDON.AXES);

                allShipUpgrades.Add(ShipData.SHIP_ADDON.SAILS);

                allShipUpgrades.Add(ShipData.SHIP_ADDON.SHOVELS);

                allShipUpgrades.Add(ShipData.SHIP_ADDON.BASKETS);
                allShipUpgrades.Add(ShipData.SHIP_ADDON.IRON_PICKAXES);
                allShipUpgrades.Add(ShipData.SHIP_ADDON.STEEL_PICKAXES);

                localScene.OpenShipUpgrade(tileId, allShipUpgrades);

			}
		);
	}

	public  GameObject getDescriptor()
	{


		GameObject pooledAsset = IxnenexPoolManager.Create(shipWorkshopDescPrefab,Vector3.zero, Quaternion.identity);

		pooledAsset.GetComponentInChildren<TMPro.TextMeshProUGUI> ().text = TranslationHandler.Translate ("ixnenex_ship_workshop");

		return pooledAsset;

	}

}
