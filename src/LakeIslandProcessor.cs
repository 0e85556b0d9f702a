using UnityEngine;

public class LakeIslandProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public LakeIslandProcessor(IslandTileStruct relatedStruct)
		: base(relatedStruct)
	{
		if (lakeDescPrefab == null)
		{
			lakeDescPrefab = (GameObject)Resources.Load("buildinginfo/lake", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions()
	{
		BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("lake_welcome_header"), tile);
		return options;
	}

	public GameObject getDescriptor()
	{
		GameObject desc = IxnenexPoolManager.Create(lakeDescPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_lake_island");
		return desc;
	}

	public static GameObject lakeDescPrefab = null;
}
