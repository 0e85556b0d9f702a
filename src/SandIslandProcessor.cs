using UnityEngine;

public class SandIslandProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public SandIslandProcessor(IslandTileStruct relatedStruct)
		: base(relatedStruct)
	{
		if (canScout())
		{
			GenerateScoutedItems();
		}

		if (sandIslandDescriptionPrefab == null)
		{
			sandIslandDescriptionPrefab = (GameObject)Resources.Load("buildinginfo/sandPit", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions()
	{
		BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("ixnenex_sandpit"), tile);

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
		else if (craftingValidityPassed(options, ResourceLoader.RES_SAND, ShipData.SHIP_ADDON.SHOVELS))
		{
			options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("start_digging"), () =>
			{
				StartDigging();
			}));
		}

		return options;
	}

	public GameObject getDescriptor()
	{
		GameObject desc = IxnenexPoolManager.Create(sandIslandDescriptionPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_sandpit");
		return desc;
	}

	public void StartDigging()
	{
		BuildingInteractionMenu.activeMenu.CloseMenu(new MenuManager.OnActionCallback(() =>
		{
			if (!Profile.getInstance().activeSession.dailyActionTaken)
			{
				float durabilityTaken = DURABILITY_TAKEN * (1 - Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.TOOL_DURABILITY_SKILL_ID].getPercentageBasedOnLevelEffects());

				ShipData.ModuleUseResponse useResponse = Profile.getInstance().activeSession.getPlayerShip().takeModuleDurability(ShipData.SHIP_ADDON.SHOVELS, durabilityTaken);
				if (useResponse.modulefound)
				{
					LocalMapScene.instance.GatherResources(tile.tileId, 0, 3, 2, 3, useResponse);
				}
			}
		}));
	}

	public void GenerateScoutedItems()
	{
		scoutedItemContainer = new ResourceContainer(1);
		scoutedItemContainer.Add(ResourceLoader.RES_SAND, Random.Range(2, 6) + Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.GATHERER_SKILL_ID].level, ResourceLoader.GetMaxStackSize(ResourceLoader.RES_SAND));
	}

	public static GameObject sandIslandDescriptionPrefab = null;

	private ResourceContainer scoutedItemContainer;
	private const ShipData.SHIP_ADDON necessaryModule = ShipData.SHIP_ADDON.SHOVELS;
	private const float DURABILITY_TAKEN = 0.17f;
}
