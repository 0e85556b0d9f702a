/*
 * Runs the fuel depot tile: it builds the refuel menu from the first ship's fuel need and the
 * player's gold, and its menu actions charge gold, top up the ship and then close the menu. Each
 * action recomputes its price from the same tile price per fuel and fuel need that the menu used,
 * so the amount shown matches the amount charged. The descriptor prefab is a static cache that the
 * first constructor loads and every depot then shares. PlayRechargeAnim is static and uses no
 * instance state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class FuelDepotProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	/// <summary>
	/// Loaded from Resources by the first constructor call that finds it null; later instances
	/// reuse it.
	/// </summary>
	public static GameObject fuelDepotDesc = null;
	/// <summary>
	/// Particle count for a full refill; the partial refills pass 3.
	/// </summary>
	private const int FUEL_PARTICLE_AMOUNT = 6;

	public FuelDepotProcessor (IslandTileStruct relatedStruct) : base (relatedStruct)
	{
		if (fuelDepotDesc == null) {
			fuelDepotDesc = (GameObject)Resources.Load ("buildinginfo/fuelDepot", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions ()
	{
		BuildingOptionList boList = new BuildingOptionList (TranslationHandler.Translate ("fuel_depot_welcome_header"), tile);
		ShipData ship = Profile.getInstance ().activeSession.ships [0];
		// Price of a full tank is the tile price per unit times the units missing, e.g. 3 gold per
		// fuel with 4 missing gives 12, and halfCost below becomes 6.
		int fullCost = (tile as FuelDepotTileStruct).costPerFuel * ship.getFuelNeeded ();
		int halfCost = (int)Mathf.Round (fullCost / 2f);

		// There are three cases when fuel is needed. An empty tank with gold under one unit's
		// price offers only bankruptcy. Gold at or below half the full price offers a partial buy.
		// Otherwise it offers a full refill and, when the half price rounds above zero, a half
		// refill.
		if (ship.needsFuel ()) {
			if (!ship.hasFuel () && Profile.getInstance ().activeSession.resources.GetValue (ResourceHolder.RESOURCE_TYPE.GOLD) < (tile as FuelDepotTileStruct).costPerFuel) {
				// The bankruptcy label is formatted with halfCost.
				boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.POWER, string.Format (TranslationHandler.Translate ("action_declare_bankrupcy"), halfCost), DeclareBankrupcy));
			} else if (Profile.getInstance ().activeSession.resources.GetValue (ResourceHolder.RESOURCE_TYPE.GOLD) <= halfCost) {
				boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.POWER, string.Format (TranslationHandler.Translate ("action_refuel_all_you_can")), RefuelAllYouCan));
			} else {
				boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.POWER, string.Format (TranslationHandler.Translate ("action_refuel"), fullCost), Refuel));
				if (halfCost > 0) {
					boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.POWER, string.Format (TranslationHandler.Translate ("action_refuel_half"), halfCost), RefuelHalf));
				}
			}
		} else {
			// A full tank yields a single option with no action attached.
			boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.POWER, TranslationHandler.Translate ("already_full_fuel"), null, null, true));
		}
		return boList;
	}

	public GameObject getDescriptor ()
	{
		// Takes a pooled copy of the cached prefab and writes the translated depot text into its
		// first TextMeshPro child.
		GameObject desc = IxnenexPoolManager.Create (fuelDepotDesc, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TextMeshProUGUI>().text= TranslationHandler.Translate ("ixnenex_fueldepot");
		return desc;
	}

	public void Refuel ()
	{
		ShipData ship = Profile.getInstance ().activeSession.ships [0];
		int cost = (tile as FuelDepotTileStruct).costPerFuel * ship.getFuelNeeded ();
		// Gold is checked again when the action runs; if it falls short nothing is charged, but
		// the menu still closes below.
		if (cost <= Profile.getInstance ().activeSession.resources.GetValue (ResourceHolder.RESOURCE_TYPE.GOLD)) {
			AchievementWrapper.Complete (AchievementWrapper.AType.FUELED_A_SHIP);
			Profile.getInstance ().activeSession.resources.ChangeMoneyBy (-cost);
			ship.TotalRefill ();
			PlayRechargeAnim (FUEL_PARTICLE_AMOUNT);
		}
		BuildingInteractionMenu.activeMenu.CloseMenuNoCallback ();
	}

	/// <summary>
	/// The menu offers this only when gold is at or below half the full price, and the same test is
	/// repeated here before buying.
	/// </summary>
	public void RefuelAllYouCan ()
	{
		ShipData ship = Profile.getInstance ().activeSession.ships [0];
		int halfCost = (int)Mathf.Round ((tile as FuelDepotTileStruct).costPerFuel * ship.getFuelNeeded () / 2f);
		if (halfCost >= Profile.getInstance ().activeSession.resources.GetValue (ResourceHolder.RESOURCE_TYPE.GOLD)) {
			AchievementWrapper.Complete (AchievementWrapper.AType.FUELED_A_SHIP);
			// Integer division before the float conversion, so 10 gold at 3 per fuel buys 3 fuel
			// for 9 gold and the leftover gold is kept.
			float fuelAmount = Profile.getInstance ().activeSession.resources.GetValue (ResourceHolder.RESOURCE_TYPE.GOLD) / (tile as FuelDepotTileStruct).costPerFuel;
			Profile.getInstance ().activeSession.resources.ChangeMoneyBy (-(int)fuelAmount * (tile as FuelDepotTileStruct).costPerFuel);
			// The fuel added is the count of whole units paid for, converted to float.
			ship.AddFuel (fuelAmount, false);
			PlayRechargeAnim (3);
		}
		BuildingInteractionMenu.activeMenu.CloseMenuNoCallback ();
	}

	public void RefuelHalf ()
	{
		ShipData ship = Profile.getInstance ().activeSession.ships [0];
		int halfCost = (int)Mathf.Round ((tile as FuelDepotTileStruct).costPerFuel * ship.getFuelNeeded () / 2f);
		if (halfCost <= Profile.getInstance ().activeSession.resources.GetValue (ResourceHolder.RESOURCE_TYPE.GOLD)) {
			AchievementWrapper.Complete (AchievementWrapper.AType.FUELED_A_SHIP);
			Profile.getInstance ().activeSession.resources.ChangeMoneyBy (-halfCost);
			// Adds half the missing fuel, which may be fractional, e.g. 5 missing adds 2.5, while
			// the charge was rounded to whole gold.
			ship.AddFuel (ship.getFuelNeeded () / 2f, false);
			PlayRechargeAnim (3);
		}
		BuildingInteractionMenu.activeMenu.CloseMenuNoCallback ();
	}

	/// <summary>
	/// The defeat message is sent from the close callback, after the menu has shut.
	/// </summary>
	public void DeclareBankrupcy ()
	{
		BuildingInteractionMenu.activeMenu.CloseMenu (() => {
			SingletonTemplate<ObserverEngine>.instance.SendGameMessage ("GAME_STATE", new ObserverEngine.ObserverMessage ("GAME_DEFEAT"));
		});
	}

	/// <summary>
	/// Plays the charge sound, then flies particleAmount pooled images from the depot tile's screen
	/// position to the fuel panel; if no depot tile is found, only the sound plays.
	/// </summary>
	public static void PlayRechargeAnim (int particleAmount)
	{
		MusicHandler.currentHandler.PlayAudio (MusicHolder.instance.chargeUpSound, 0.95f, 1.05f, 0.25f, true);
		GameObject depotTilevis = LocalMapScene.instance.islandRenderer.getTileWithType ("ixnenex_fueldepot");
		for (int i = 0; i < particleAmount; i++) {
			if (depotTilevis != null) {
				GameObject particle = IxnenexPoolManager.Create (EffectDirector.activeDirector.flyingFuelPrefab, Vector2.zero, Quaternion.identity);
				particle.transform.SetParent (EffectDirector.activeDirector.uiEffectHolder.transform);
				particle.transform.position = Camera.main.WorldToScreenPoint (depotTilevis.transform.position);
				particle.transform.localScale = Vector3.one;
				Image img = particle.GetComponent<Image> ();
				// A particle returned earlier was faded to zero alpha, so its color is reset
				// before reuse.
				img.color = Color.white;
				Sequence moveSeq = EffectDirector.SmoothMoveCanvas (particle, EffectDirector.activeDirector.uiFuelPanel.transform.position.x, EffectDirector.activeDirector.uiFuelPanel.transform.position.y, 0.5f);
				// Each particle waits a third of a second plus 0.05 s per index, so 6 particles
				// start between about 0.33 s and 0.58 s. On arrival a burst plays on the panel and
				// the image fades over 0.1 s. Only after the fade does the impact sound play and
				// the particle go back to the pool.
				DOTween.Sequence ().AppendInterval (0.33333334f + i * 0.05f).Append (moveSeq).OnComplete (() => {
					EffectDirector.activeDirector.CreateBurstUI (0.5f, 5, EffectDirector.activeDirector.uiFuelPanel.transform, new Color (0.282353f, 0.6f, 0.6745098f, 1f), false, Vector2.zero, 40f);
					img.DOFade (0f, 0.1f).OnComplete (() => {
						MusicHandler.currentHandler.PlayAudio (MusicHolder.instance.chargeUpParticleCollisionSound, 0.95f, 1.05f, 0.25f, true);
						IxnenexPoolManager.Return (particle);
					});
				});
			}
		}
	}
}
