using UnityEngine;

public class ShipShopProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	private static DuplicateQuestTracker questTracker = new DuplicateQuestTracker();
	public static QuestGenerator.Quest proposedQuest = null;

	public ShipShopProcessor(IslandTileStruct relatedStruct)
		: base(relatedStruct)
	{
		if (shipShopDescPrefab == null)
		{
			shipShopDescPrefab = (GameObject)Resources.Load("buildinginfo/shipShop", typeof(GameObject));
		}

		if (canHaveQuest(proposedQuest, questTracker))
		{
			GameMap map = Profile.getInstance().activeSession.currentMap;
			questTracker.lastProposedIslandId = Profile.getInstance().activeSession.islandId;
			questTracker.lastSession = Profile.getInstance().activeSession;
			if (map.factions.availableFactions.ContainsKey(tile.getFactionKey()))
			{
				FactionRelationship.Faction f = map.factions.availableFactions[tile.getFactionKey()];

				if (f.relationshipLevel == 0)
				{
					proposedQuest = QuestGenerator.GenerateFetchQuest(tile.islandId, tile.tileId, tile.islandId, tile.tileId, QuestGenerator.COMPLEXITY.BASIC, new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem(ResourceLoader.RES_WOOD, 30) });
				}
				else if (f.relationshipLevel == 1)
				{
					proposedQuest = QuestGenerator.GenerateFetchQuest(tile.islandId, tile.tileId, tile.islandId, tile.tileId, QuestGenerator.COMPLEXITY.BASIC, new ResourceContainer.StoredItem[] { new ResourceContainer.StoredItem(ResourceLoader.RES_LUMBER, 50) });
				}
				else
				{
					proposedQuest = null;
				}
			}
		}
	}

	public BuildingOptionList getBuildingOptions()
	{
        BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("ixnenex_shipshop"), tile);

		IslandMapStruct islandStruct = Profile.getInstance().activeSession.currentMap.islands[tile.islandId];


		options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.STORE, TranslationHandler.Translate("start_ship_purchase"), () =>
		{
			StartPurchase();
		}));

		if (proposedQuest != null)
		{
			if(!Profile.getInstance().activeSession.HasQuest(tile.islandId,tile.tileId) && Profile.getInstance().activeSession.CanAddQuest())
			{
				options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("resource_delivery_order"), () =>
				{
					OfferQuest();
				}));
			}
			else
			{
				options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("complete_quest_first"), null,null, true));
			}
		}

		return options;
	}

	private void StartPurchase()
	{
		BuildingInteractionMenu.activeMenu.CloseMenu(new MenuManager.OnActionCallback(() =>
		{
			LocalMapScene.instance.OpenShipStore(tile.tileId);
		}));
	}

	public GameObject getDescriptor()
	{
		GameObject desc = IxnenexPoolManager.Create(shipShopDescPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_shipshop");
		return desc;
	}

	public void OfferQuest()
	{
		BuildingInteractionMenu.activeMenu.CloseMenu(new MenuManager.OnActionCallback(() =>
		{
			LocalMapScene.instance.questWindow.Show(proposedQuest);
		}));
	}

	public static GameObject shipShopDescPrefab = null;
}
