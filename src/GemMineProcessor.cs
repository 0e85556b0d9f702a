/*
 * Runs the gem mine tile. When scouting applies, the constructor rolls a one-slot gem container
 * and the menu offers to gather it. Otherwise the menu offers mining when the gathering check
 * passes with either pickaxe addon. Mining spends pickaxe durability and starts gathering after
 * the menu closes, but only if the day's action is still unused.
 */
using UnityEngine;
using TMPro;

public class GemMineProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
	
{
	public static GameObject gemMineDescriptionPrefab = null;
	/// <summary>
	/// Filled by the constructor only when canScout holds; read by the scouting menu option.
	/// </summary>
	private ResourceContainer scoutedItemContainer;

	public const float DURABILITY_TAKEN = 0.17f;
	public const ShipData.SHIP_ADDON necessaryModule = ShipData.SHIP_ADDON.STEEL_PICKAXES;

	public GemMineProcessor (IslandTileStruct relatedStruct) : base (relatedStruct)
	{
		if (canScout ()) {
			GenerateScoutedItems ();
		}
		if (gemMineDescriptionPrefab == null) {
			gemMineDescriptionPrefab = (GameObject)Resources.Load ("buildinginfo/gemMine", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions ()
	{
		BuildingOptionList boList = new BuildingOptionList (TranslationHandler.Translate ("gem_mine_welcome_header"), tile);

		if (canScout ()) {
			if (scoutingValidityPassed (boList, scoutedItemContainer)) {
				boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate ("scout_gather_resources"), delegate {
					StartExplorationGathering (scoutedItemContainer);
				}));
			}
		} else {
			// Either the steel or the sturdy pickaxe addon satisfies this check.
			if (gatheringValiditypassed (boList, "res_gem", new ShipData.SHIP_ADDON[] { ShipData.SHIP_ADDON.STEEL_PICKAXES,
			               ShipData.SHIP_ADDON.STURDY_PICKAXES }))
				boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate ("start_mining_gems"), StartChopping));
		}
	
		return boList;
	}

	public GameObject getDescriptor ()
	{
		GameObject desc = IxnenexPoolManager.Create (gemMineDescriptionPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TextMeshProUGUI>().text= TranslationHandler.Translate ("ixnenex_gems");
		return desc;
	}

	public void StartChopping ()
	{
		BuildingInteractionMenu.activeMenu.CloseMenu (() => {
			// If the day's action is already used, nothing happens beyond closing the menu.
			if (!Profile.getInstance ().activeSession.dailyActionTaken) {
					
				// Steel pickaxes are tried first and lose DURABILITY_TAKEN scaled down by the tool
				// skill, e.g. a 0.2 skill effect gives 0.17 × 0.8 = 0.136.
				ShipData.ModuleUseResponse response = Profile.getInstance ().activeSession.getPlayerShip().takeModuleDurability(ShipData.SHIP_ADDON.STEEL_PICKAXES, DURABILITY_TAKEN * (1 - Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.TOOL_DURABILITY_SKILL_ID].getPercentageBasedOnLevelEffects()));
				if (response.modulefound)
					LocalMapScene.instance.GatherResources (tile.tileId, 0, 3, 1, 1,response);
				else {
					// Without steel pickaxes, sturdy ones lose half as much, 0.068 in the same
					// example; if neither is found, no gathering starts.
					response = Profile.getInstance ().activeSession.getPlayerShip().takeModuleDurability(ShipData.SHIP_ADDON.STURDY_PICKAXES, DURABILITY_TAKEN / 2 * (1 - Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.TOOL_DURABILITY_SKILL_ID].getPercentageBasedOnLevelEffects()));
					if (response.modulefound)
						LocalMapScene.instance.GatherResources (tile.tileId, 0, 3, 1, 1,response);
				}
				
			}
		});

	}


	public void GenerateScoutedItems(){
		scoutedItemContainer = new ResourceContainer (1);

		// Random.Range with int arguments excludes its upper bound, so the base roll is 1 or 2,
		// plus the gatherer skill level.
		scoutedItemContainer.Add ("res_gem",Random.Range(1, 3) + Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.GATHERER_SKILL_ID].level, ResourceLoader.GetMaxStackSize("res_gem"));
	}


}
