/*
 * Lets the player switch a tool workshop's bottle and gear production on or off. Both flags are
 * kept on the ToolWorkshopTileStruct, not on this processor. Each toggle flips its flag, rebuilds
 * the option list so the label shows the new state, and then calls the matching explain method.
 * That method names what the next press will do and fills the description with buildingLevel + 1
 * and three times that.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolWorkshopProcessor:BuildingProcessor,BuildingProcessor.BuildingInteractor
{
	public static GameObject toolWorkshopDescPrefab = null;

	ToolWorkshopTileStruct toolWorkshopTile;

	public ToolWorkshopProcessor(IslandTileStruct relatedStruct):base(relatedStruct)
	{
		// Cast with as; the option and explain methods read this field, so the tile has to be a
		// ToolWorkshopTileStruct.
		toolWorkshopTile = relatedStruct as ToolWorkshopTileStruct;

		if(toolWorkshopDescPrefab == null)
		{
			toolWorkshopDescPrefab = (GameObject)Resources.Load("buildinginfo/toolWorkshop",typeof(GameObject));
		}
	}

	public BuildingProcessor.BuildingOptionList getBuildingOptions()
	{
		BuildingProcessor.BuildingOptionList optionList = new BuildingProcessor.BuildingOptionList(TranslationHandler.Translate("ixnenex_tool_workshop"),tile);

		// The label shows the current state through the on or off translation; the action toggles
		// it and the second callback explains it.
		optionList.options.Add(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.MINE,string.Format(TranslationHandler.Translate("bottle_production_status"),(toolWorkshopTile.bottleProductionOn ? TranslationHandler.Translate("on") : TranslationHandler.Translate("off"))),ToggleBottleProduction,ExplainBottleProduction));

		optionList.options.Add(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.MINE,string.Format(TranslationHandler.Translate("gear_production_status"),(toolWorkshopTile.gearProductionOn ? TranslationHandler.Translate("on") : TranslationHandler.Translate("off"))),ToggleGearProduction,ExplainGearProduction));

		return optionList;
	}

	public  GameObject getDescriptor()
	{

		GameObject pooledAsset = IxnenexPoolManager.Create(toolWorkshopDescPrefab,Vector3.zero, Quaternion.identity);
	
		pooledAsset.GetComponentInChildren<TMPro.TextMeshProUGUI> ().text = TranslationHandler.Translate ("ixnenex_tool_workshop");

		return pooledAsset;
	}

	public void ToggleBottleProduction()
	{
		toolWorkshopTile.bottleProductionOn = !toolWorkshopTile.bottleProductionOn;
		// Refreshing with a freshly built list is what updates the on/off label after the flip.
		BuildingInteractionMenu.activeMenu.Refresh(getBuildingOptions(), true);
		ExplainBottleProduction();
	}

	public void ToggleGearProduction()
	{
		toolWorkshopTile.gearProductionOn = !toolWorkshopTile.gearProductionOn;
		BuildingInteractionMenu.activeMenu.Refresh(getBuildingOptions(), true);
		ExplainGearProduction();
	}

	public void ExplainBottleProduction()
	{
		// The header names the action the next toggle would take (turn off while production is on,
		// turn on otherwise); at buildingLevel 2 the description receives 3 and 9.
		ExplainAction(
			string.Format(toolWorkshopTile.bottleProductionOn ? TranslationHandler.Translate("turn_item_production_off") : TranslationHandler.Translate("turn_item_production_on"),TranslationHandler.Translate(ResourceLoader.RES_BOTTLE)),
			string.Format(TranslationHandler.Translate("bottle_production_description"),(tile.buildingLevel+1),(tile.buildingLevel+1)*3));
	}

	public void ExplainGearProduction()
	{
		// Same format as the bottle text, so level 0 gives 1 and 3.
		ExplainAction(
			string.Format(toolWorkshopTile.gearProductionOn ? TranslationHandler.Translate("turn_item_production_off") : TranslationHandler.Translate("turn_item_production_on"),TranslationHandler.Translate(ResourceLoader.RES_GEAR)),
			string.Format(TranslationHandler.Translate("gear_production_description"),(tile.buildingLevel+1),(tile.buildingLevel+1)*3));
	}

}
