using UnityEngine;

public class SandMineProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public SandMineProcessor(IslandTileStruct relatedStruct)
		: base(relatedStruct)
	{

		if (sandGathererPrefab == null)
		{
			sandGathererPrefab = (GameObject)Resources.Load("buildinginfo/sandMine", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions()
	{
        BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("ixnenex_sand_digging"), tile);

		return options;
	}

	public GameObject getDescriptor()
	{
		GameObject d = IxnenexPoolManager.Create(sandGathererPrefab, Vector3.zero, Quaternion.identity);
		d.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_sand_digging");
		return d;
	}

	public static GameObject sandGathererPrefab = null;
}
