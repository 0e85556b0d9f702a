/*
 * Adds the apple garden's menu, which works in one of two modes. When canScout holds, the
 * constructor pre-rolls a container of apples and wood, and the menu offers to gather it if the
 * scouting checks pass. Otherwise, if the crafting checks pass for apples with the baskets module,
 * the menu offers gathering on this tile. That gathering spends basket durability, reduced by the
 * tool durability skill. The descriptor prefab is loaded once into a static field.
 */
using UnityEngine;

public class AppleGardenProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
    public static GameObject appleDescriptionPrefab = null;

    /// <summary>
    /// Assigned only by GenerateScoutedItems, which the constructor calls when canScout holds; it
    /// stays null otherwise.
    /// </summary>
    private ResourceContainer scoutedItemContainer;

    const ShipData.SHIP_ADDON necessaryModule = ShipData.SHIP_ADDON.BASKETS;

    /// <summary>
    /// Base share of basket durability spent per gathering, before the skill reduction.
    /// </summary>
    const float DURABILITY_TAKEN = 0.17f;

    public AppleGardenProcessor(IslandTileStruct relatedStruct) : base(relatedStruct) 
    {
        if(canScout())
        {
            GenerateScoutedItems();
        }
        if(appleDescriptionPrefab == null)
        {
            appleDescriptionPrefab = (GameObject)Resources.Load("buildinginfo/appleGarden", typeof(GameObject));
        }
    }

    public BuildingOptionList getBuildingOptions()
    {
        BuildingOptionList optionList = new BuildingOptionList(TranslationHandler.Translate("apple_garden_welcome_header"), tile);
        if(canScout())
        {
            if(scoutingValidityPassed(optionList, scoutedItemContainer))
            {
                optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("scout_gather_resources"), () => { StartExplorationGathering(scoutedItemContainer); }, null));
            }
        }
        else
        {
            if (craftingValidityPassed(optionList, "res_apple", necessaryModule))
            {
                optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("start_gathering_apples"), this.StartGathering, null));
            }
        }
        return optionList; 

    }

    public GameObject getDescriptor()
    {
        GameObject desc = IxnenexPoolManager.Create(appleDescriptionPrefab, Vector3.zero, Quaternion.identity);
        desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_apples");
        return desc;
    }

    public void StartGathering()
    {
        // The work runs in the close callback, and it checks the daily action flag at that point.
        // Nothing happens if today's action is already taken.
        BuildingInteractionMenu.activeMenu.CloseMenu(() =>
        {
            if (!Profile.getInstance().activeSession.dailyActionTaken)
            {
                // The cost is 0.17 * (1 - skill percentage). A skill result of 0.2, for example,
                // gives 0.136.
                ShipData.ModuleUseResponse rResponse = Profile.getInstance().activeSession.getPlayerShip().takeModuleDurability(necessaryModule, DURABILITY_TAKEN * (1f - Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.TOOL_DURABILITY_SKILL_ID].getPercentageBasedOnLevelEffects()));
                // Gathering happens only when the ship has the baskets module; the durability
                // response is passed through.
                if (rResponse.modulefound)
                {
                    LocalMapScene.instance.GatherResources(this.tile.tileId, 0, 10, 1, 2, rResponse);
                }
            }
        });
    }


    public void GenerateScoutedItems()
    {
        // Each roll starts from one apple and one wood.
        scoutedItemContainer = new ResourceContainer(2);
        scoutedItemContainer.Add("res_apple", 1, ResourceLoader.GetMaxStackSize("res_apple"));
        scoutedItemContainer.Add("res_wood", 1, ResourceLoader.GetMaxStackSize("res_wood"));
        // The loop bound is evaluated on every check. Random.Range(2, 4) rolls 2 or 3 each time,
        // and the gatherer skill level is added to it, so the extra count varies within one run.
        for (int index = 0; index < UnityEngine.Random.Range(2, 4) + Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.GATHERER_SKILL_ID].level; index++)
        {
            // 50/50 chance
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                scoutedItemContainer.Add("res_wood", 1, ResourceLoader.GetMaxStackSize("res_wood"));
            }
            else
            {
                // An apple pick adds 2 per hit while a wood pick adds 1.
                scoutedItemContainer.Add("res_apple", 2, ResourceLoader.GetMaxStackSize("res_apple"));
            }
        }
    }
}
