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
		GameObject desc = IxnenexPoolManager.Create(ironQuarryDescPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_iron_quarry");
		return desc;
	}

	public static GameObject ironQuarryDescPrefab = null;
}
