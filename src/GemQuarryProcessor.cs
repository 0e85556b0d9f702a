/*
 * Gives the gem quarry tile a menu that has only a header and no options, plus a pooled descriptor
 * whose text is the translated quarry name. The prefab is a static cache loaded on first
 * construction.
 */
using UnityEngine;
using TMPro;

public class GemQuarryProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{

	public static GameObject gemQuarryDescPrefab=null;

	public GemQuarryProcessor (IslandTileStruct relatedStruct) : base (relatedStruct)
	{
		if (gemQuarryDescPrefab == null) {
			gemQuarryDescPrefab = (GameObject)Resources.Load ("buildinginfo/gemQuarry", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions ()
	{
		BuildingOptionList boList = new BuildingOptionList (TranslationHandler.Translate ("ixnenex_gem_quarry"), tile);


		return boList;
	}

	public GameObject getDescriptor ()
	{
		GameObject desc = IxnenexPoolManager.Create (gemQuarryDescPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TextMeshProUGUI>().text= TranslationHandler.Translate ("ixnenex_gem_quarry");
		return desc;
	}
}
