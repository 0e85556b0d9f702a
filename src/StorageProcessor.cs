/*
 * Lets the player use a storage tile's item exchange: the menu's one trade option closes the
 * interaction menu and then opens storage for this tile. Its descriptor is a pooled copy of a
 * shared prefab whose StorageInfoDisplay is initialised with the tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorageProcessor:BuildingProcessor,BuildingProcessor.BuildingInteractor
{
	public static GameObject storageDescPrefab = null;

	public StorageProcessor(IslandTileStruct relatedStruct):base(relatedStruct)
	{
		if(storageDescPrefab == null)
		{
			storageDescPrefab = (GameObject)Resources.Load("buildinginfo/storage",typeof(GameObject));
		}
	}

	public BuildingProcessor.BuildingOptionList getBuildingOptions()
	{
		BuildingProcessor.BuildingOptionList optionList = new BuildingProcessor.BuildingOptionList(TranslationHandler.Translate("storage_welcome_header"),tile);
		IslandMapStruct currentIslandInfo = Profile.getInstance().activeSession.currentMap.islands[tile.islandId];

			optionList.options.Add(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("start_item_exchange"), StartExchange, null));

		return optionList;
	}

	public  GameObject getDescriptor()
	{
		GameObject pooledAsset = IxnenexPoolManager.Create(storageDescPrefab,Vector3.zero, Quaternion.identity);
		// The tile is cast with as, so a tile that is not a StorageTileStruct reaches Init as
		// null.
		pooledAsset.GetComponent<StorageInfoDisplay>().Init(this.tile as StorageTileStruct);

		return pooledAsset;
	}

	void StartExchange()
	{
		// Storage opens inside the CloseMenu callback, only once the menu has been told to close.
		BuildingInteractionMenu.activeMenu.CloseMenu(delegate()
			{
				LocalMapScene.instance.OpenStorage(tile.tileId, 0);
			}
		);
	}

}
