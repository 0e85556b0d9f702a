/*
 * Runs the house tile, where the player hires crew and may accept a travel quest. The hiring cost
 * is the tile's hire price reduced by the recruiter skill, and the menu and both hire actions each
 * recompute it the same way. The proposed quest and its duplicate tracker are static, so all house
 * processors share one quest. A constructor generates a new quest only when canHaveQuest allows,
 * and both the menu and OfferQuest read it. Hiring charges gold, adds crew and sends walkers from
 * the house tile to the docked ship.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using System.Collections.Generic;

public class HouseProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public static GameObject houseDescPrefab=null;
	/// <summary>
	/// Shared by all houses; stays null until a constructor generates a quest.
	/// </summary>
	public static QuestGenerator.Quest proposedQuest = null;
	private static DuplicateQuestTracker questTracker = new DuplicateQuestTracker();

	public HouseProcessor (IslandTileStruct relatedStruct) : base (relatedStruct)
	{
		if (houseDescPrefab == null) {
			houseDescPrefab = (GameObject)Resources.Load ("buildinginfo/house", typeof(GameObject));
		}
		if (canHaveQuest (proposedQuest, questTracker)) {
			GameMap map = Profile.getInstance ().activeSession.currentMap;
			// The tracker records the current island and session before the quest is generated,
			// and both are passed to later canHaveQuest checks.
			questTracker.lastProposedIslandId = Profile.getInstance ().activeSession.islandId;
			questTracker.lastSession = Profile.getInstance ().activeSession;
			proposedQuest = QuestGenerator.GenerateTravelQuest (relatedStruct.islandId, relatedStruct.tileId, Profile.getInstance().activeSession);
		}
	}

	public BuildingOptionList getBuildingOptions ()
	{
		BuildingOptionList boList = new BuildingOptionList (TranslationHandler.Translate ("house_welcome_header"), tile);
		ShipData ship = Profile.getInstance ().activeSession.getPlayerShip ();
		// The discount is applied as a float and the cast to byte drops the fraction, e.g. a hire
		// price of 10 with a 0.25 effect gives 7.5 and costs 7.
		byte cost = (byte)(((tile as HouseTileStruct).costToHire) * (1- Profile.getInstance ().activeSession.captain.gameSkills.availableSkills [GameSkills.RECRUITER_SKILL_ID].getPercentageBasedOnLevelEffects ()));
		int emptySlots = ship.maxCrew - ship.crew;
		int playerGold = Profile.getInstance ().activeSession.resources.GetValue (ResourceHolder.RESOURCE_TYPE.GOLD);
		// Hiring options appear only when there is a free slot and gold for at least one hire.
		// Otherwise the option says whether gold or room is lacking, and gold is checked first.
		if (emptySlots > 0 && cost <= playerGold) {
			if (cost * emptySlots <= playerGold) {
				boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.RECRUIT, string.Format(TranslationHandler.Translate ("action_hire_all"), emptySlots,cost*emptySlots ),HireAllYouCan,ExplainHumans));
			} else {
				// Integer division gives the affordable count, e.g. 20 gold at 7 each hires 2 for
				// 14.
				int amountToHire = playerGold / cost;
				boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.RECRUIT, string.Format(TranslationHandler.Translate ("action_hire_all"), amountToHire,cost*amountToHire ),HireAllYouCan,ExplainHumans));
			}
			
			boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.RECRUIT, string.Format(TranslationHandler.Translate ("action_hire_one"), cost ),Hire,ExplainHumans));
		} else if (cost > Profile.getInstance ().activeSession.resources.GetValue (ResourceHolder.RESOURCE_TYPE.GOLD)) {
			boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.RECRUIT, TranslationHandler.Translate ("no_gold"),null,null,true));
		} else {
			boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.RECRUIT, TranslationHandler.Translate ("no_place_for_crew"),null,null,true));
		}
		if (proposedQuest != null) {
			// The quest is offered only when the session holds no quest from this tile and has
			// room for another.
			if (!Profile.getInstance().activeSession.HasQuest(tile.islandId, tile.tileId) && Profile.getInstance().activeSession.CanAddQuest()) {
				boList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("take_tourist_onboard"), OfferQuest));
			} else {
				boList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("complete_quest_first"), null, null, true));
			}
		}
		return boList;
	}

	/// <summary>
	/// Charges one recruit's cost, adds one crew and plays the purchase sound. Unlike
	/// HireAllYouCan, it keeps the menu open and refreshes it with rebuilt options, so counts and
	/// prices update.
	/// </summary>
	public void Hire(){
		byte cost = (byte)(((tile as HouseTileStruct).costToHire) * (1- Profile.getInstance ().activeSession.captain.gameSkills.availableSkills [GameSkills.RECRUITER_SKILL_ID].getPercentageBasedOnLevelEffects ()));
		ShipData ship = Profile.getInstance ().activeSession.getPlayerShip ();
		MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.purchaseDoneSound, 1,1,1,true);
		Profile.getInstance ().activeSession.resources.ChangeMoneyBy (-cost);
		ship.AddCrew (1);
		
		GameObject houseTilevis = LocalMapScene.instance.islandRenderer.getTileWithType ("ixnenex_house");
		// The walker path runs from the house tile to the docked ship; the walker starts at the
		// first waypoint, and its callback returns it to the pool.
		List<Waypoint> path = LocalMapScene.instance.islandRenderer.waypointConnector.GetPathTo (houseTilevis, LocalMapScene.instance.dockingShip.gameObject, false);
		LocalMapScene.instance.crewRenderer.CreateCustomer (path, path[0].transform.position, delegate(GameObject obj) {
			IxnenexPoolManager.Return(obj);
		});
		BuildingInteractionMenu.activeMenu.Refresh (getBuildingOptions (),true);
	}

	/// <summary>
	/// Uses the same split as the menu: it fills every empty slot when gold covers them all, and
	/// otherwise hires as many as gold pays for.
	/// </summary>
	public void HireAllYouCan(){
		byte cost = (byte)(((tile as HouseTileStruct).costToHire) * (1- Profile.getInstance ().activeSession.captain.gameSkills.availableSkills [GameSkills.RECRUITER_SKILL_ID].getPercentageBasedOnLevelEffects ()));
		ShipData ship = Profile.getInstance ().activeSession.getPlayerShip ();
		int emptySlots = ship.maxCrew - ship.crew;
		int playerGold = Profile.getInstance ().activeSession.resources.GetValue (ResourceHolder.RESOURCE_TYPE.GOLD);
		int toCreate = 0;
		if (cost * emptySlots <= playerGold) {
			Profile.getInstance ().activeSession.resources.ChangeMoneyBy (-(cost*emptySlots));
			ship.AddCrew (emptySlots);
			toCreate = emptySlots;
		} else {
			int amountToHire = playerGold / cost;
			Profile.getInstance ().activeSession.resources.ChangeMoneyBy (-(cost*amountToHire));
			ship.AddCrew (amountToHire);
			toCreate = amountToHire;
		}

		// Walkers are queued 0.2 s apart, so 3 hires spawn at 0.2, 0.4 and 0.6 s, and each
		// callback captures its own path.
		Sequence createSeq = DOTween.Sequence ();
		for (int i = 0; i < toCreate; i++) {
			GameObject houseTilevis = LocalMapScene.instance.islandRenderer.getTileWithType ("ixnenex_house");
			List<Waypoint> path = LocalMapScene.instance.islandRenderer.waypointConnector.GetPathTo (houseTilevis, LocalMapScene.instance.dockingShip.gameObject, false);
			createSeq.AppendInterval (0.2f).AppendCallback (()=>{
				LocalMapScene.instance.crewRenderer.CreateCustomer (path, path[0].transform.position, delegate(GameObject obj) {
					IxnenexPoolManager.Return(obj);
				});
			});
		}
		MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.purchaseDoneSound, 1,1,1,true);
		// The menu closes at once while the queued walkers keep spawning.
		BuildingInteractionMenu.activeMenu.CloseMenuNoCallback ();
	}

	public GameObject getDescriptor ()
	{
		GameObject desc = IxnenexPoolManager.Create (houseDescPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TextMeshProUGUI>().text= TranslationHandler.Translate ("ixnenex_house");
		return desc;
	}
	public void ExplainHumans(){
	
		ExplainAction(TranslationHandler.Translate("crew_hint_header"),TranslationHandler.Translate("crew_hint_desc"));
	}
		

	/// <summary>
	/// The quest window opens with the shared proposed quest only after the menu has closed.
	/// </summary>
	public void OfferQuest(){
		BuildingInteractionMenu.activeMenu.CloseMenu (()=>{
			LocalMapScene.instance.questWindow.Show (proposedQuest);
		});
	}


}
