/*
 * Sets up a trade guild tile and the quest it offers. When canHaveQuest allows it, the constructor
 * picks a destination guild on another island, records the island and session in a tracker shared
 * by all guild processors, and stores one generated quest in a static field. The faction's
 * relationship level decides whether that is a letter quest or a basic, intermediate or advanced
 * fetch quest. The menu offers the quest only while this tile has no active quest and the session
 * can take one, and OfferQuest shows it once the menu closes. Each fetch generator rolls item
 * types and amounts, caps them at stack size, and passes them to
 * QuestGenerator.GenerateFetchQuest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class TradeGuildProcessor:BuildingProcessor,BuildingProcessor.BuildingInteractor
{
	public static GameObject tradeGuildDescriptorPrefab = null;
	static DuplicateQuestTracker questTracker = new DuplicateQuestTracker();
	/// <summary>
	/// Static, so every guild processor offers the same quest until a later construction replaces
	/// it.
	/// </summary>
	public static QuestGenerator.Quest proposedQuest = null;
    public int QUEST_FLAG_INDEX = 0;

    static MenuManager.OnActionCallback ge;

    public TradeGuildProcessor(IslandTileStruct relatedStruct):base(relatedStruct)
	{
		// When canHaveQuest declines, the earlier proposedQuest stays in place.
		if(canHaveQuest(proposedQuest,questTracker))
		{

			GameMap theMap = Profile.getInstance().activeSession.currentMap;

			// These values are the tracker state that the next canHaveQuest call receives.
			questTracker.lastProposedIslandId = Profile.getInstance().activeSession.islandId;
			questTracker.lastSession = Profile.getInstance().activeSession;

			// Starts equal to the source island, so the loop below runs at least once and repeats
			// until another island is chosen.
			int destinationIslandId = relatedStruct.islandId;

			List<IslandMapStruct> islandsWithSpecificBuilding = theMap.getUnvisitedIslandsWithBuilding("ixnenex_tradeguild");

			// With fewer than two unvisited guild islands, the search widens to every island with
			// a guild, visited or not.
			if(islandsWithSpecificBuilding.Count<2)
			{
				Debug.Log(" No relevant unvisited islands found ");
				islandsWithSpecificBuilding = theMap.getIslandsWithBuilding("ixnenex_tradeguild");
			}

			Profile theProfile = Profile.getInstance();

			while(destinationIslandId == relatedStruct.islandId)
			{
				// Until the tutorial is completely over, the destination must have a trade post
				// that lists wood.
				if ((int)theProfile.activeSession.tutorialStep < (int)GameSession.TUTORIAL_STEP.TUTORIAL_OVER_COMPLETELY)
				{
					bool noIslandFound = true;

					for (int i = 0; i < islandsWithSpecificBuilding.Count; i++)
					{
						if (islandsWithSpecificBuilding[i].HasTile("ixnenex_tradepost"))
						{
							IslandTileStruct candidateTP = islandsWithSpecificBuilding[i].GetFirstTileWithType("ixnenex_tradepost");
							TradePostTileStruct concreteCandidateTP = candidateTP as TradePostTileStruct;

							// If several islands qualify, the last one in list order wins, because
							// later matches overwrite destinationIslandId.
							for (int j = 0; j < concreteCandidateTP.tradeableItems.Length; j++)
							{
								if (concreteCandidateTP.tradeableItems[j].key == ResourceLoader.RES_WOOD)
								{
									if(islandsWithSpecificBuilding[i].islandId != relatedStruct.islandId)
									{
										destinationIslandId = islandsWithSpecificBuilding[i].islandId;
										noIslandFound = false;
									}
									

								}
							}
						}
					}

					// With no qualifying island, one is drawn at random among other guild islands
					// that have a trade post, and a wood entry with priceIndex 2 is appended to
					// that trade post so the tutorial requirement holds.
					if (noIslandFound)
					{
						Debug.LogWarning("ISLAND WITH NECESSARY CRITERIA NOT FOUND");

						destinationIslandId = relatedStruct.islandId;

						while(destinationIslandId == relatedStruct.islandId || !theProfile.activeSession.currentMap.islands[destinationIslandId].HasTile("ixnenex_tradepost"))
						{
							int randomIndex = UnityEngine.Random.Range(0, islandsWithSpecificBuilding.Count);

							destinationIslandId = islandsWithSpecificBuilding[randomIndex].islandId;
						}

						IslandTileStruct candidateTP = theProfile.activeSession.currentMap.islands[destinationIslandId].GetFirstTileWithType("ixnenex_tradepost");
						TradePostTileStruct concreteCandidateTP = candidateTP as TradePostTileStruct;
						// Array.Resize puts the items into an array one longer, and the new last
						// slot is then filled with the wood record.
						System.Array.Resize<TradePostTileStruct.ItemSaleRecord>(ref concreteCandidateTP.tradeableItems, concreteCandidateTP.tradeableItems.Length + 1);

						concreteCandidateTP.tradeableItems[concreteCandidateTP.tradeableItems.Length - 1] = new TradePostTileStruct.ItemSaleRecord();

						concreteCandidateTP.tradeableItems[concreteCandidateTP.tradeableItems.Length-1].key = ResourceLoader.RES_WOOD;
						concreteCandidateTP.tradeableItems[concreteCandidateTP.tradeableItems.Length - 1].priceIndex = 2;
					}
				}
				else
				{
					// After the tutorial, any guild island can be drawn; integer Random.Range
					// excludes its upper bound, so every list index is reachable, and the outer
					// loop repeats while the draw hits this island.
					int randomIndex = UnityEngine.Random.Range(0, islandsWithSpecificBuilding.Count);

					destinationIslandId = islandsWithSpecificBuilding[randomIndex].islandId;
				}

			}

			// The quest targets the first guild tile on the destination island.
			IslandTileStruct targetGuildTile = theMap.GetIslandWithId(destinationIslandId).GetFirstTileWithType("ixnenex_tradeguild");

			int specificDestinationTile = targetGuildTile.tileId;

			UnityEngine.Debug.Log("Selected island " + theMap.GetIslandWithId(destinationIslandId).name + " for quest; "+ theMap.GetIslandWithId(destinationIslandId).islandType+ " id:"+ destinationIslandId+ "Tiles:");
			for (int y = 0; y < theMap.GetIslandWithId(destinationIslandId).tiles.Count; y++)
			{
				UnityEngine.Debug.Log(y+":"+ theMap.GetIslandWithId(destinationIslandId).tiles[y].buildingType);
			}

            // The relationship level picks the quest kind; a level outside 0 to 3 leaves
            // proposedQuest as it was.
            int factionReputation = theMap.factions.availableFactions[tile.getFactionKey()].relationshipLevel;

            if (factionReputation == 0)
            {
                proposedQuest = QuestGenerator.GenerateLetterQuest(relatedStruct.islandId, relatedStruct.tileId, destinationIslandId, specificDestinationTile);
            }
            else if (factionReputation == 1)
            {
                // Range(0, 2) yields 0 or 1, so the fetch quest is equally likely to target this
                // guild or the destination guild.
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    proposedQuest = GenerateBasicFetchQuest(tile.islandId, tile.tileId);
                }
                else
                {
                    proposedQuest = GenerateBasicFetchQuest(destinationIslandId, specificDestinationTile);
                }
            }
            else if (factionReputation == 2)
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    proposedQuest = GenerateIntermediateFetchQuest(tile.islandId, tile.tileId);
                }
                else
                {
                    proposedQuest = GenerateIntermediateFetchQuest(destinationIslandId, specificDestinationTile);
                }
            }
            else if (factionReputation == 3)
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    proposedQuest = GenerateAdvancedFetchQuest(tile.islandId, tile.tileId);
                }
                else
                {
                    proposedQuest = GenerateAdvancedFetchQuest(destinationIslandId, specificDestinationTile);
                }
            }

        }

		if(tradeGuildDescriptorPrefab == null)
		{
			tradeGuildDescriptorPrefab = (GameObject)Resources.Load("buildinginfo/tradeguild",typeof(GameObject));
		}
	}

	public BuildingProcessor.BuildingOptionList getBuildingOptions()
	{
		BuildingProcessor.BuildingOptionList optionList = new BuildingProcessor.BuildingOptionList(TranslationHandler.Translate("guild_welcome_header"),tile);

		// The quest is offered only when this tile has no quest in the session and the session can
		// add one; otherwise an entry with no action and the complete_quest_first text is shown.
		if(!Profile.getInstance().activeSession.HasQuest(tile.islandId,tile.tileId) && Profile.getInstance().activeSession.CanAddQuest())
		{
			optionList.options.Add(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.TRADE,TranslationHandler.Translate("take_guild_task"),OfferQuest,null));
		}
		else
		{
			optionList.options.Add(new BuildingProcessor.BuildingOption(BuildingProcessor.BuildingOption.ICON_TYPE.TRADE,TranslationHandler.Translate("complete_quest_first"),null,null,true));
		}

		return optionList;
	}

	public void OfferQuest()
	{
		BuildingInteractionMenu.activeMenu.CloseMenu(delegate()
			{
				// This shows the static proposedQuest, which may have been generated by another
				// guild's constructor.
				LocalMapScene.instance.questWindow.Show(proposedQuest); 
			}
		);
	}

	public void ShowActiveQuestInfo()
	{
		
	}

	public  GameObject getDescriptor()
	{

		GameObject pooledAsset = IxnenexPoolManager.Create(tradeGuildDescriptorPrefab,Vector3.zero, Quaternion.identity);
		
		pooledAsset.GetComponentInChildren<TMPro.TextMeshProUGUI> ().text = TranslationHandler.Translate ("ixnenex_tradeguild");

		return pooledAsset;
	}

	public QuestGenerator.Quest GenerateBasicFetchQuest(int targetIsland, int targetTile)
	{
		// Range(1, 3) gives one or two items.
		ResourceContainer.StoredItem[] possibleItemsForQuest = new ResourceContainer.StoredItem[UnityEngine.Random.Range(1,3)];

		List<int> chosenTypes = new List<int>();

		for(int i = 0; i < possibleItemsForQuest.Length; i++)
		{
			int roll = UnityEngine.Random.Range(0,4);

			// Rerolls until the type is new, so the two items always differ.
			while (chosenTypes.Contains(roll))
			{
				roll = UnityEngine.Random.Range(0, 4);
			}

			chosenTypes.Add(roll);

			switch(roll)
			{
				// Amount is the base times a multiplier of 1 to 3, divided by the item count in
				// integer arithmetic; for two items with wood at multiplier 1, 5 × 1 / 2 = 2.
				case 0: possibleItemsForQuest[i] = new ResourceContainer.StoredItem(ResourceLoader.RES_WOOD,5*UnityEngine.Random.Range(1,4)/possibleItemsForQuest.Length); break;
			    case 1: possibleItemsForQuest[i] = new ResourceContainer.StoredItem(ResourceLoader.RES_APPLE,8*UnityEngine.Random.Range(1,4)/possibleItemsForQuest.Length); break;
				case 2: possibleItemsForQuest[i] = new ResourceContainer.StoredItem(ResourceLoader.RES_STONE,4*UnityEngine.Random.Range(1,4)/possibleItemsForQuest.Length); break;
				case 3: possibleItemsForQuest[i] = new ResourceContainer.StoredItem(ResourceLoader.RES_SAND,10*UnityEngine.Random.Range(1,4)/possibleItemsForQuest.Length); break;
			}

			int fullStackAmount = ResourceLoader.GetMaxStackSize(possibleItemsForQuest [i].key);

			// Amounts above the stack size are cut down to it.
			if (possibleItemsForQuest[i].amount > fullStackAmount)
			{
				possibleItemsForQuest[i].amount = fullStackAmount;
			}
		}

		return(QuestGenerator.GenerateFetchQuest(tile.islandId,tile.tileId,targetIsland,targetTile,QuestGenerator.COMPLEXITY.BASIC,possibleItemsForQuest));
	}

	public QuestGenerator.Quest GenerateIntermediateFetchQuest(int targetIsland, int targetTile)
	{
		// Same scheme as the basic quest, but with processed goods; brick and glass use
		// multipliers up to 4.
		ResourceContainer.StoredItem[] possibleItemsForQuest = new ResourceContainer.StoredItem[UnityEngine.Random.Range(1,3)];

		List<int> chosenTypes = new List<int>();

		for(int i = 0; i < possibleItemsForQuest.Length; i++)
		{
			int roll = UnityEngine.Random.Range(0,4);

			while (chosenTypes.Contains(roll))
			{
				roll = UnityEngine.Random.Range(0, 4);
			}

			chosenTypes.Add(roll);

			switch(roll)
			{
				case 0: possibleItemsForQuest[i] = new ResourceContainer.StoredItem(ResourceLoader.RES_BRICK,5*UnityEngine.Random.Range(1,5)/possibleItemsForQuest.Length); break;
				case 1: possibleItemsForQuest[i] = new ResourceContainer.StoredItem(ResourceLoader.RES_IRON_INGOT,2*UnityEngine.Random.Range(1,4)/possibleItemsForQuest.Length); break;
				case 2: possibleItemsForQuest[i] = new ResourceContainer.StoredItem(ResourceLoader.RES_GLASS,6*UnityEngine.Random.Range(1,5)/possibleItemsForQuest.Length); break;
				case 3: possibleItemsForQuest[i] = new ResourceContainer.StoredItem(ResourceLoader.RES_BREAD,12*UnityEngine.Random.Range(1,4)/possibleItemsForQuest.Length); break;
			}

			int fullStackAmount = ResourceLoader.GetMaxStackSize(possibleItemsForQuest [i].key);

			if (possibleItemsForQuest[i].amount > fullStackAmount)
			{
				possibleItemsForQuest[i].amount = fullStackAmount;
			}
		}

		return(QuestGenerator.GenerateFetchQuest(tile.islandId,tile.tileId,targetIsland,targetTile,QuestGenerator.COMPLEXITY.MEDIUM,possibleItemsForQuest));
	}

	public QuestGenerator.Quest GenerateAdvancedFetchQuest(int targetIsland, int targetTile)
	{
		// Always a single item, so no reroll is ever needed and the amount is not divided down.
		ResourceContainer.StoredItem[] possibleItemsForQuest = new ResourceContainer.StoredItem[1];

		List<int> chosenTypes = new List<int>();

		for(int i = 0; i < possibleItemsForQuest.Length; i++)
		{
			int roll = UnityEngine.Random.Range(0,2 );

			while (chosenTypes.Contains(roll))
			{
				roll = UnityEngine.Random.Range(0,2 );
			}

			chosenTypes.Add(roll);

			switch(roll)
			{
				// Bottles come in 10, 20 or 30 and gears in 5 to 20 in steps of 5, before the
				// stack cap.
				case 0: possibleItemsForQuest[i] = new ResourceContainer.StoredItem(ResourceLoader.RES_BOTTLE,10*UnityEngine.Random.Range(1,4)/possibleItemsForQuest.Length); break;
				case 1: possibleItemsForQuest[i] = new ResourceContainer.StoredItem(ResourceLoader.RES_GEAR,5*UnityEngine.Random.Range(1,5)/possibleItemsForQuest.Length); break;
			}

			int fullStackAmount = ResourceLoader.GetMaxStackSize(possibleItemsForQuest [i].key);

			if (possibleItemsForQuest[i].amount > fullStackAmount)
			{
				possibleItemsForQuest[i].amount = fullStackAmount;
			}
		}

		return(QuestGenerator.GenerateFetchQuest(tile.islandId,tile.tileId,targetIsland,targetTile,QuestGenerator.COMPLEXITY.ADVANCED,possibleItemsForQuest));
	}

}
