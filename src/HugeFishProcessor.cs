/*
 * Runs the huge fish tile. The menu offers feeding only while the ship's main container holds
 * apples, and otherwise shows an option with no action. Feeding closes the menu, removes apples up
 * to the win condition's remaining progress and passes the count to the scene's feeding routine.
 */
using UnityEngine;
using TMPro;

public class HugeFishProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public static GameObject fishDescPrefab=null;
	private const string MONSTER_FOOD = "res_apple";

	public HugeFishProcessor (IslandTileStruct relatedStruct) : base (relatedStruct)
	{
		if (fishDescPrefab == null) {
			fishDescPrefab = (GameObject)Resources.Load ("buildinginfo/hugeFish", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions ()
	{
		BuildingOptionList boList = new BuildingOptionList (TranslationHandler.Translate ("ixnenex_hugefish"), tile);
		if (Profile.getInstance().activeSession.getPlayerShip().mainShipContainer.hasItem(MONSTER_FOOD)) {
			boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate ("start_feeding_fish"), StartFeeding));
		} else {
			boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate ("bring_apples"), null, null, true));
		}
		return boList;
	}

	public GameObject getDescriptor ()
	{
		GameObject desc = IxnenexPoolManager.Create (fishDescPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TextMeshProUGUI>().text= TranslationHandler.Translate ("ixnenex_hugefish");
		return desc;
	}

	public void StartFeeding(){
		BuildingInteractionMenu.activeMenu.CloseMenu (() => {
			GameSession session = Profile.getInstance().activeSession;
			// Asks for as many apples as the win condition still needs; the count that RemoveItem
			// returns is the amount fed.
			int amountUsed = session.getPlayerShip().mainShipContainer.RemoveItem(MONSTER_FOOD,session.currentMap.gamemodeSettings.wincondition.getRemainingProgress(), false);
			// A result of zero or less is raised to 1, so the scene always receives a positive
			// amount.
			if(amountUsed <=0)
				amountUsed = 1;
				
			LocalMapScene.instance.StartFeeding(tile.tileId,amountUsed);
		});

	}
}
