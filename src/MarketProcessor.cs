using UnityEngine;

public class MarketProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public MarketProcessor(IslandTileStruct relatedStruct)
		: base(relatedStruct)
	{
		if (marketDescriptorPrefab == null)
		{
			marketDescriptorPrefab = (GameObject)Resources.Load("buildinginfo/market", typeof(GameObject));
		}
	}

	private void StartTrade()
	{
		BuildingInteractionMenu.activeMenu.CloseMenu(new MenuManager.OnActionCallback(() =>
		{
			if (!(ResourceGatheringSceneControls.instance.sceneFlags.ContainsKey(TRADE_FLAG)))
				LocalMapScene.instance.OpenTrade(tile.tileId, 0);
		}));
	}

	public BuildingOptionList getBuildingOptions()
	{
		BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("market_welcome_header"), tile);

		if (!ResourceGatheringSceneControls.instance.sceneFlags.ContainsKey(TRADE_FLAG))
		{
			options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("start_selling_items"), () =>
			{
				StartTrade();
			}));
		}
		return options;
	}

	public GameObject getDescriptor()
	{
		GameObject desc = IxnenexPoolManager.Create(marketDescriptorPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponent<MarketInfoDisplay>().Init(tile as MarketTileStruct);
		return desc;
	}

	public static GameObject marketDescriptorPrefab = null;

	public const string TRADE_FLAG = "TRADING";
}
