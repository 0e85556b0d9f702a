using UnityEngine;

public class OvenProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public OvenProcessor(IslandTileStruct relatedStruct)
		: base(relatedStruct)
	{
		ovenTile = relatedStruct as OvenTileStruct;

		if (ovenDescPrefab == null)
		{
			ovenDescPrefab = (GameObject)Resources.Load("buildinginfo/oven", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions()
	{
		BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("ixnenex_oven"), tile);
		options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.MINE, string.Format(TranslationHandler.Translate("brick_production_status"),
			(ovenTile.brickProductionOn ? TranslationHandler.Translate("on") : TranslationHandler.Translate("off"))),
				() =>
				{
					ToggleBricks();
				}, () =>
				{
					ExplainBricks();
				}));

		options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.STORE, string.Format(TranslationHandler.Translate("bread_production_status"),
			(ovenTile.breadProductionOn ? TranslationHandler.Translate("on") : TranslationHandler.Translate("off"))),
				() =>
				{
					ToggleBread();
				}, () =>
				{
					ExplainBread();
				}));

		return options;
	}

	public GameObject getDescriptor()
	{
		GameObject desc = IxnenexPoolManager.Create(ovenDescPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_oven");
		return desc;
	}

	public void ToggleBricks()
	{
		ovenTile.brickProductionOn = !ovenTile.brickProductionOn;
		BuildingInteractionMenu.activeMenu.Refresh(getBuildingOptions(), true);

		ExplainBricks();
	}

	public void ToggleBread()
	{
		ovenTile.breadProductionOn = !ovenTile.breadProductionOn;
		BuildingInteractionMenu.activeMenu.Refresh(getBuildingOptions(), true);

		ExplainBread();
	}

	public void ExplainBread()
	{
		ExplainAction(string.Format((ovenTile.breadProductionOn ? TranslationHandler.Translate("turn_item_production_off") : TranslationHandler.Translate("turn_item_production_on")), TranslationHandler.Translate(ResourceLoader.RES_BREAD)),
				string.Format(TranslationHandler.Translate("bread_production_description"), (tile.buildingLevel + 1) * 5, (tile.buildingLevel + 1) * 2));
	}

	public void ExplainBricks()
	{
		ExplainAction(string.Format((ovenTile.brickProductionOn ? TranslationHandler.Translate("turn_item_production_off") : TranslationHandler.Translate("turn_item_production_on")), TranslationHandler.Translate(ResourceLoader.RES_BRICK)),
				string.Format(TranslationHandler.Translate("brick_production_description"), (tile.buildingLevel + 1) * 2, tile.buildingLevel + 1, tile.buildingLevel + 1));
	}

	public static GameObject ovenDescPrefab = null;

	private OvenTileStruct ovenTile;
}
