/*
 * Drives a forest tile's menu in one of two modes chosen by canScout. While scouting is allowed,
 * the constructor rolls a scouted wood stack and the menu offers to gather it by exploration.
 * Otherwise the menu offers chopping, which needs the axes module and storage room for wood.
 * Chopping wears down the axes before gathering, and both actions wait for the menu to close and
 * for no daily action to have been taken.
 */
using TMPro;
using UnityEngine;

public class ForestProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
  private const ShipData.SHIP_ADDON necessaryModule = ShipData.SHIP_ADDON.AXES;
  /// <summary>
  /// Base durability cost per chop, reduced by the captain's tool durability skill.
  /// </summary>
  private const float CHOP_DURABILITY_AMOUNT_TAKEN = 0.34f;

  public static GameObject forestDescriptionPrefab = null;

  private ResourceContainer scoutedItemContainer;

  public ForestProcessor(IslandTileStruct relatedStruct) : base(relatedStruct)
  {
    // Scouted items are rolled once per processor, so a new processor rolls again.
    if (canScout())
    {
      GenerateScoutedItems();
    }
    if (forestDescriptionPrefab == null)
    {
      forestDescriptionPrefab = (GameObject)Resources.Load("buildinginfo/forest", typeof(GameObject));
    }
  }

  public BuildingOptionList getBuildingOptions()
  {
    BuildingOptionList optionList = new BuildingOptionList(TranslationHandler.Translate("forest_welcome_header"), tile);
    if (canScout())
    {
      if (scoutingValidityPassed(optionList, scoutedItemContainer))
      {
        optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("scout_gather_resources"), new BuildingOption.Callback(() =>
        {
          StartExplorationGathering(scoutedItemContainer);
        }), null, false));
      }
    }
    else if (craftingValidityPassed(optionList, "res_wood", necessaryModule))
    {
      optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("start_lumberjacking"), new BuildingOption.Callback(StartChopping), null, false));
    }
    return optionList;
  }

  public GameObject getDescriptor()
  {
    GameObject descriptor = IxnenexPoolManager.Create(forestDescriptionPrefab, Vector3.zero, Quaternion.identity);
    descriptor.GetComponentInChildren<TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_forest");
    return descriptor;
  }

  public void StartChopping()
  {
    BuildingInteractionMenu.activeMenu.CloseMenu(new MenuManager.OnActionCallback(() =>
    {
      if (!Profile.getInstance().activeSession.dailyActionTaken)
      {
        // With a skill percentage of 0.25 the cost is 0.34 * 0.75 = 0.255; gathering starts only
        // if the ship reports the module as found.
        ShipData.ModuleUseResponse response = Profile.getInstance().activeSession.getPlayerShip().takeModuleDurability(necessaryModule, CHOP_DURABILITY_AMOUNT_TAKEN * (1f - Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.TOOL_DURABILITY_SKILL_ID].getPercentageBasedOnLevelEffects()));
        if (response.modulefound)
        {
          LocalMapScene.instance.GatherResources(tile.tileId, 0, 4, 1, 2, response);
        }
      }
    }));
  }

  public void GenerateScoutedItems()
  {
    scoutedItemContainer = new ResourceContainer(1);
    // Random.Range with ints excludes the upper bound, so the base is 2 to 5, plus the gatherer
    // skill level: level 1 gives 3 to 6 wood.
    scoutedItemContainer.Add("res_wood", Random.Range(2, 6) + Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.GATHERER_SKILL_ID].level, ResourceLoader.GetMaxStackSize("res_wood"));
  }
}
