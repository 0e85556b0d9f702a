/*
 * Builds the apple gatherer's menu and descriptor, neither of which offers an action. The option
 * list holds only the translated header. The descriptor is a pooled copy of a prefab loaded once
 * into a static field, labelled with the same header text.
 */
using UnityEngine;

public class AppleGathererProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
    public static GameObject appleGathererDescPrefab = null;

    public AppleGathererProcessor(IslandTileStruct relatedStruct) : base(relatedStruct) 
    {
        if (appleGathererDescPrefab == null)
        {
            appleGathererDescPrefab = (GameObject)Resources.Load("buildinginfo/appleGatherer", typeof(GameObject));
        }
    }

    public BuildingOptionList getBuildingOptions()
    {
        // No options are added, so the menu shows just the title.
        BuildingOptionList optionList = new BuildingOptionList(TranslationHandler.Translate("ixnenex_apple_garden"), tile);

        return optionList; 

    }

    public GameObject getDescriptor()
    {
        GameObject desc = IxnenexPoolManager.Create(appleGathererDescPrefab, Vector3.zero, Quaternion.identity);
        desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_apple_garden");
        return desc;
    }
}
