/*
 * Gives the hub statue tile a menu that has only a header and no options, plus a pooled descriptor
 * showing the translated statue name. Its prefab is loaded once and cached statically for all
 * instances.
 */
using UnityEngine;
using TMPro;

public class HubStatueProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public static GameObject hubDesc=null;

	public HubStatueProcessor (IslandTileStruct relatedStruct) : base (relatedStruct)
	{
		if (hubDesc == null) {
			hubDesc = (GameObject)Resources.Load ("buildinginfo/hubStatue", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions ()
	{
		BuildingOptionList boList = new BuildingOptionList (TranslationHandler.Translate ("ixnenex_hub_statue"), tile);


		return boList;
	}

	public GameObject getDescriptor ()
	{
		GameObject desc = IxnenexPoolManager.Create (hubDesc, Vector3.zero, Quaternion.identity);

		desc.GetComponentInChildren<TextMeshProUGUI>().text= TranslationHandler.Translate ("ixnenex_hub_statue");
		return desc;
	}
}
