using UnityEngine;

public class IronQuarryProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public IronQuarryProcessor(IslandTileStruct relatedStruct)
		: base(relatedStruct)
	{
		if (ironQuarryDescPrefab == null)
		{
			ironQuarryDescPrefab = (GameObject)Resources.Load("buildinginfo/ironQuarry", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions()
	{
		BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("ixnenex_iron_quarry"), tile);


		// No interactions
		return options;
	}

	public GameObject getDescriptor()
	{
		GameObject d = IxnenexPoolManager.Create(ironQuarryDescPrefab, Vector3.zero, Quaternion.identity);
		d.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_iron_quarry");
		return d;
	}

	public static GameObject ironQuarryDescPrefab = null;
}
