using UnityEngine;

public class SandMineProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public SandMineProcessor(IslandTileStruct relatedStruct)
		: base(relatedStruct)
	{

		if (sandMineDescPrefab == null)
		{
			sandMineDescPrefab = (GameObject)Resources.Load("buildinginfo/sandMine", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions()
	{
        BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("ixnenex_sand_digging"), tile);

		return options;
	}

	public GameObject getDescriptor()
	{
		GameObject desc = IxnenexPoolManager.Create(sandMineDescPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_sand_digging");
		return desc;
	}

	public static GameObject sandMineDescPrefab = null;
}
