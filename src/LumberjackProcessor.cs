using UnityEngine;

public class LumberjackProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public LumberjackProcessor(IslandTileStruct relatedStruct)
		: base(relatedStruct)
	{
		if (lumberjackDescPrefab == null)
		{
			lumberjackDescPrefab = (GameObject)Resources.Load("buildinginfo/lumberJack", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions()
	{
		BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("ixnenex_lumberjack"), tile);

		return options;
	}

	public GameObject getDescriptor()
	{
		GameObject desc = IxnenexPoolManager.Create(lumberjackDescPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_lumberjack");
		return desc;
	}

	public static GameObject lumberjackDescPrefab = null;
}
