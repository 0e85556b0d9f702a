/*
 * Handles a stone mine tile, which offers one of two gathering paths depending on canScout. When
 * scouting applies, the constructor rolls a one-slot container of stone up front, and the menu
 * offers to gather it once scoutingValidityPassed accepts it. Otherwise the menu offers regular
 * mining when gatheringValiditypassed accepts one of the three pickaxe addons. StartMining then
 * takes durability from the first pickaxe the ship has, in the order iron, steel, sturdy, and
 * gathers resources with that module's response.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StoneMineProcessor:BuildingProcessor,BuildingProcessor.BuildingInteractor
{
	public static GameObject stoneMineDescriptionPrefab = null;

    /// <summary>
    /// Base durability cost of one mining run with iron pickaxes; steel and sturdy pickaxes divide
    /// it by 2 and 4.
    /// </summary>
    const float DURABILITY_TAKEN = 0.17f;

    const ShipData.SHIP_ADDON necessaryModule = ShipData.SHIP_ADDON.IRON_PICKAXES;

    private ResourceContainer scoutedItemContainer = null;

    public StoneMineProcessor(IslandTileStruct relatedStruct):base(relatedStruct)
	{
		// Scouted items are rolled once per processor, so reopening the menu on the same processor
		// shows the same amount.
		if(canScout())
		{
			GenerateScoutedItems();
		}

		if(stoneMineDescriptionPrefab == null)
		{
			stoneMineDescriptionPrefab = (GameObject)Resources.Load("buildinginfo/stoneMine",typeof(GameObject));
		}
	}

	public BuildingProcessor.BuildingOptionList getBuildingOptions()
	{
		BuildingProcessor.BuildingOptionList optionList = new BuildingProcessor.BuildingOptionList(TranslationHandler.Translate("stone_mine_welcome_header"),tile);

        if (canScout())
        {
            if (scoutingValidityPassed(optionList, scoutedItemContainer))
            {
                optionList.options.Add(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("scout_gather_resources"), delegate ()
                {
                    StartExplorationGathering(scoutedItemContainer);
                }, null));
            }
        }
        else
        {
            // This array lists every pickaxe StartMining can draw durability from, so adding a
            // pickaxe type means changing both places.
            if (gatheringValiditypassed(optionList, ResourceLoader.RES_STONE, new ShipData.SHIP_ADDON[] { ShipData.SHIP_ADDON.IRON_PICKAXES, ShipData.SHIP_ADDON.STEEL_PICKAXES, ShipData.SHIP_ADDON.STURDY_PICKAXES }))
            {
                optionList.options.Add(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("start_mining_stone"), StartMining, null));
            }
        }

		return optionList;
	}

	public  GameObject getDescriptor()
	{

		GameObject pooledAsset = IxnenexPoolManager.Create(stoneMineDescriptionPrefab,Vector3.zero, Quaternion.identity);
		
		pooledAsset.GetComponentInChildren<TMPro.TextMeshProUGUI> ().text = TranslationHandler.Translate ("ixnenex_stone");

		return pooledAsset;
	}

	public void StartMining()
	{
		BuildingInteractionMenu.activeMenu.CloseMenu(delegate()
			{
				// If the day's action is already taken, nothing happens and no durability is
				// charged.
				if(!Profile.getInstance().activeSession.dailyActionTaken)
				{
					// The cost is scaled by one minus the tool-durability skill's percentage; if
					// that returns 0.2, iron pickaxes lose 0.17 × 0.8 = 0.136.
					ShipData.ModuleUseResponse response = Profile.getInstance().activeSession.getPlayerShip().takeModuleDurability(ShipData.SHIP_ADDON.IRON_PICKAXES,DURABILITY_TAKEN*(1-Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.TOOL_DURABILITY_SKILL_ID].getPercentageBasedOnLevelEffects()));
					// When modulefound is false the ship lacks this pickaxe and the next tier is
					// tried; every branch gathers with the same arguments.
					if(response.modulefound)
					{
						LocalMapScene.instance.GatherResources (tile.tileId, 0, 5, 1, 1, response); 
					}
                    else
                    {
                        // Steel pickaxes cost half: 0.17 / 2 = 0.085 before the skill scaling.
                        response = Profile.getInstance().activeSession.getPlayerShip().takeModuleDurability(ShipData.SHIP_ADDON.STEEL_PICKAXES, ((DURABILITY_TAKEN / (1f + 1f)) * (1 - Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.TOOL_DURABILITY_SKILL_ID].getPercentageBasedOnLevelEffects())));
                        if (response.modulefound)
                        {
                            LocalMapScene.instance.GatherResources(tile.tileId, 0, 5, 1, 1, response);
                        }
                        else
                        {
                            // Sturdy pickaxes cost a quarter, 0.17 / 4 = 0.0425 before scaling; if
                            // none of the three is found, nothing is gathered.
                            response = Profile.getInstance().activeSession.getPlayerShip().takeModuleDurability(ShipData.SHIP_ADDON.STURDY_PICKAXES, ((DURABILITY_TAKEN / (1f + 3f)) * (1 - Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.TOOL_DURABILITY_SKILL_ID].getPercentageBasedOnLevelEffects())));
                            if (response.modulefound)
                            {
                                LocalMapScene.instance.GatherResources(tile.tileId, 0, 5, 1, 1, response);
                            }
                        }
                    }
				}

			}
		);
	}

    public void GenerateScoutedItems()
    {
        scoutedItemContainer = new ResourceContainer(1);
        // Integer Random.Range excludes its upper bound, so the base roll is 1 to 4 and the
        // gatherer skill level is added on top; at level 2 the amount is 3 to 6 stone.
        scoutedItemContainer.Add(ResourceLoader.RES_STONE, UnityEngine.Random.Range(1, 5) + Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.GATHERER_SKILL_ID].level , ResourceLoader.GetMaxStackSize(ResourceLoader.RES_STONE));
    }

}
