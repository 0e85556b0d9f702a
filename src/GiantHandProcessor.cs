/*
 * Runs the giant hands tile. While its daysLeft counter is zero, the menu offers a battery
 * give-out if the ship's main container can take 10 batteries, and otherwise reports full storage.
 * A nonzero counter shows the days remaining. Starting the give-out resets the counter to 5 after
 * the menu closes and then loads batteries.
 */
using UnityEngine;
using TMPro;

public class GiantHandProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public static GameObject handDescPrefab=null;

	public GiantHandProcessor (IslandTileStruct relatedStruct) : base (relatedStruct)
	{
		if (handDescPrefab == null) {
			handDescPrefab = (GameObject)Resources.Load ("buildinginfo/hands", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions ()
	{
		BuildingOptionList boList = new BuildingOptionList (TranslationHandler.Translate ("ixnenex_hands"), tile);

		if ((tile as GiantHandsTileStruct).daysLeft == 0) {
			// Room is checked for 10 batteries, using the battery stack size, before the action is
			// offered.
			if (!Profile.getInstance ().activeSession.getPlayerShip().mainShipContainer.CanAddItem("res_battery",10,ResourceLoader.GetMaxStackSize("res_battery"))) {
				boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.QUEST, TranslationHandler.Translate ("storage_full"), null, null,true));
			} else {
				boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate ("start_battery_giveout"), StartGiveout));
			}
		} else {
			boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.TRADE, string.Format(TranslationHandler.Translate ("come_back_in_x_days"),(tile as GiantHandsTileStruct).daysLeft), null, null,true));
		}
		return boList;
	}

	public GameObject getDescriptor ()
	{
		GameObject desc = IxnenexPoolManager.Create (handDescPrefab, Vector3.zero, Quaternion.identity);

		desc.GetComponentInChildren<TextMeshProUGUI>().text= TranslationHandler.Translate ("ixnenex_hands");
		return desc;
	}

	/// <summary>
	/// Inside the close callback, the counter is set before LoadBatteries runs.
	/// </summary>
	public void StartGiveout(){
		BuildingInteractionMenu.activeMenu.CloseMenu (() => {
			(tile as GiantHandsTileStruct).daysLeft = 5;
			LocalMapScene.instance.LoadBatteries();
		});
	}
}
