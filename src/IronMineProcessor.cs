using UnityEngine;

public class IronMineProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public IronMineProcessor(IslandTileStruct relatedStruct)
		: base(relatedStruct)
	{
		if (canScout())
		{
			GenerateScoutedItems();
		}

		if (ironMineDescriptionPrefab == null)
		{
			ironMineDescriptionPrefab = (GameObject)Resources.Load("buildinginfo/ironMine", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions()
	{
		BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("iron_mine_welcome_header"), tile);

		if (canScout())
		{
			if (scoutingValidityPassed(options, scoutedItemContainer))
			{
				options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("scout_gather_resources"), () =>
				{
					StartExplorationGathering(scoutedItemContainer);
				}));
			}
		}
		else if (gatheringValiditypassed(options, "res_iron", ShipData.SHIP_ADDON.IRON_PICKAXES, ShipData.SHIP_ADDON.STEEL_PICKAXES, ShipData.SHIP_ADDON.STURDY_PICKAXES))
		{
			options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("start_mining_iron"), () =>
			{
				StartMining();
			}));
		}
		return options;
	}

	public GameObject getDescriptor()
	{
		GameObject desc = IxnenexPoolManager.Create(ironMineDescriptionPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_iron");
		return desc;
	}

	public static GameObject ironMineDescriptionPrefab = null;

	private ResourceContainer scoutedItemContainer;

	public void StartMining()
	{
		BuildingInteractionMenu.activeMenu.CloseMenu(new MenuManager.OnActionCallback(() =>
		{
			if (!Profile.getInstance().activeSession.dailyActionTaken)
			{
				float durabilityTaken = DURABILITY_TAKEN * (1 - Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.TOOL_DURABILITY_SKILL_ID].getPercentageBasedOnLevelEffects());

				ShipData.ModuleUseResponse useResponse = Profile.getInstance().activeSession.getPlayerShip().takeModuleDurability(ShipData.SHIP_ADDON.IRON_PICKAXES, durabilityTaken);
				if (useResponse.modulefound)
				{
					LocalMapScene.instance.GatherResources(tile.tileId, 0, 3, 1, 1, useResponse);
				}
				else
				{
					useResponse = Profile.getInstance().activeSession.getPlayerShip().takeModuleDurability(ShipData.SHIP_ADDON.STEEL_PICKAXES, 0.1f * (1 - Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.TOOL_DURABILITY_SKILL_ID].getPercentageBasedOnLevelEffects()));
					if (useResponse.modulefound)
					{
						LocalMapScene.instance.GatherResources(tile.tileId, 0, 3, 1, 1, useResponse);
					}
					else
					{
						useResponse = Profile.getInstance().activeSession.getPlayerShip().takeModuleDurability(ShipData.SHIP_ADDON.STURDY_PICKAXES, 0.05f * (1 - Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.TOOL_DURABILITY_SKILL_ID].getPercentageBasedOnLevelEffects()));
						if (useResponse.modulefound)
						{
							LocalMapScene.instance.GatherResources(tile.tileId, 0, 3, 1, 1, useResponse);
						}
					}
				}
			}
		}));
	}

	public void GenerateScoutedItems()
	{
		scoutedItemContainer = new ResourceContainer(1);
		scoutedItemContainer.Add(ResourceLoader.RES_IRON, Random.Range(1, 4) + Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.GATHERER_SKILL_ID].level, ResourceLoader.GetMaxStackSize(ResourceLoader.RES_IRON));
	}

	private const float DURABILITY_TAKEN = 0.2f;
	private const ShipData.SHIP_ADDON necessaryModule = ShipData.SHIP_ADDON.IRON_PICKAXES;
}
