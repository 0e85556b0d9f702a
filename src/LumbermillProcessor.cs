using UnityEngine;

public class LumbermillProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public LumbermillProcessor(IslandTileStruct relatedStruct)
		: base(relatedStruct)
	{
		lumberTile = relatedStruct as LumberMillTileStruct;

		if (lumbermillDescPrefab == null)
		{
			lumbermillDescPrefab = (GameObject)Resources.Load("buildinginfo/lumberMill", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions()
	{
		BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("lumbermill_welcome_header"), tile);
		options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.CHOP, string.Format(TranslationHandler.Translate("lumber_production_status"),
			((tile as LumberMillTileStruct).lumberProductionTurnedOn ? TranslationHandler.Translate("on") : TranslationHandler.Translate("off"))),
			() =>
			{
				ToggleLumber();
			}, () =>
			{
				ExplainLumber();
			}));

		return options;
	}

	public void ToggleLumber()
	{
		lumberTile.lumberProductionTurnedOn = !lumberTile.lumberProductionTurnedOn;
		BuildingInteractionMenu.activeMenu.Refresh(getBuildingOptions(), true);

		ExplainLumber();
	}


	public void ExplainLumber()
	{
		ExplainAction(string.Format((lumberTile.lumberProductionTurnedOn ? TranslationHandler.Translate("turn_item_production_off") : TranslationHandler.Translate("turn_item_production_on")), TranslationHandler.Translate(ResourceLoader.RES_LUMBER)),
				string.Format(TranslationHandler.Translate("lumber_production_description"), tile.buildingLevel + 1, (tile.buildingLevel + 1) * 2));
	}

	public GameObject getDescriptor()
	{
		GameObject desc = IxnenexPoolManager.Create(lumbermillDescPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_lumbermill");
		return desc;
	}

	public static GameObject lumbermillDescPrefab = null;


	private LumberMillTileStruct lumberTile;
}
