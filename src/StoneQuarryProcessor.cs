/*
 * Handles a stone quarry tile. Its interaction menu carries only the translated header and no
 * options, and its descriptor is a pooled copy of a prefab that the first instance loads into a
 * shared static field.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoneQuarryProcessor:BuildingProcessor,BuildingProcessor.BuildingInteractor
{
	public static GameObject stoneQuarryDescPrefab = null;

	public StoneQuarryProcessor(IslandTileStruct relatedStruct):base(relatedStruct)
	{
		if(stoneQuarryDescPrefab == null)
		{
			stoneQuarryDescPrefab = (GameObject)Resources.Load("buildinginfo/stoneQuarry",typeof(GameObject));
		}
	}

	public BuildingProcessor.BuildingOptionList getBuildingOptions()
	{
		// No options are added, so the menu shows only the header.
		BuildingProcessor.BuildingOptionList optionList = new BuildingProcessor.BuildingOptionList(TranslationHandler.Translate("ixnenex_stone_quarry"),tile);

		return optionList;
	}

	public  GameObject getDescriptor()
	{


		GameObject pooledAsset = IxnenexPoolManager.Create(stoneQuarryDescPrefab,Vector3.zero, Quaternion.identity);

		pooledAsset.GetComponentInChildren<TMPro.TextMeshProUGUI> ().text = TranslationHandler.Translate ("ixnenex_stone_quarry");

		return pooledAsset;
    }

}
