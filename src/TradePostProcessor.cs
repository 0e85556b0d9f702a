/*
 * Builds the trade post's menu. getBuildingOptions offers trading and, while discountLevel is
 * below 2, a tax reduction whose hint text and cost both come from the tile's discountLevel.
 * ReduceTaxRate checks the cost against the session resources and the main ship container. If
 * affordable, it pays the cost and raises discountLevel, then closes the menu. The descriptor
 * prefab is loaded once and kept in a static field shared by every instance.
 */
using UnityEngine;


public class TradePostProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor {
	public static GameObject tradePostDescPrefab = null;
	public TradePostProcessor(IslandTileStruct relatedStruct) : base(relatedStruct) {
		if ( tradePostDescPrefab == null ) {
			tradePostDescPrefab = (GameObject)Resources.Load( "buildinginfo/tradePost", typeof(GameObject));
		}
	}


	public BuildingOptionList getBuildingOptions() {
		BuildingOptionList optionList = new BuildingOptionList(TranslationHandler.Translate("trade_post_welcome_header"),tile);
		TradePostTileStruct tps = (TradePostTileStruct)tile;
		optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.STORE,TranslationHandler.Translate("start_item_purchase"),StartTrade,null,false));
		// Only levels 0 and 1 show the option, so the tax can be reduced at most twice from this
		// menu.
		if (tps.discountLevel < 2)
			optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.STORE,TranslationHandler.Translate("reduce_trade_post_tax"),ReduceTaxRate,this.ReduceTaxRateHint,false));
		return optionList;
	}

	public GameObject getDescriptor() {
		GameObject ret = IxnenexPoolManager.Create (tradePostDescPrefab,Vector3.zero,Quaternion.identity);
		ret.GetComponent<TradePostInfoDisplay> ().Init (((TradePostTileStruct)tile),Profile.getInstance().activeSession.priceDiscovery);
		return ret;
	}

	void StartTrade() {
		// The exchange opens only after the menu has finished closing, through the close callback.
		BuildingInteractionMenu.activeMenu.CloseMenu(()=>{
			LocalMapScene.instance.OpenExchange(tile.tileId,0);
		});
	}

	public void ReduceTaxRate() {
		if (ResourceCostHint.CanAfford(getUpgradeCost(),Profile.getInstance().activeSession.resources,Profile.getInstance().activeSession.getPlayerShip().mainShipContainer)) {
			MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.purchaseDoneSound,1f,1f,0.5f);
			ResourceCostHint.Purchase(getUpgradeCost(),Profile.getInstance().activeSession.resources,Profile.getInstance().activeSession.getPlayerShip().mainShipContainer);
			((TradePostTileStruct)tile).discountLevel++;
		} else {
			// When the player can't afford the cost, only this toast is shown and discountLevel
			// stays the same; the menu closes either way.
			ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("cant_afford_trade_post_upgrade"),false,false);
		}
		BuildingInteractionMenu.activeMenu.CloseMenuNoCallback();
	}

	public void ReduceTaxRateHint() {
		// The hint describes the next level and a reduction of 15 times that level; for example,
		// at discountLevel 1 it shows level 2 and 30.
		GameObject hint = EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.resourceCostHintPrefab,
			BuildingInteractionMenu.activeMenu.menuContainer.transform as RectTransform,BuildingInteractionMenu.activeMenu.menuContainer.transform.position,
			string.Format(TranslationHandler.Translate("tax_hint"),((TradePostTileStruct)tile).discountLevel+1),
			string.Format(TranslationHandler.Translate("reduce_tax_by"),(15*(((TradePostTileStruct)tile).discountLevel+1))), true, new Vector2 (0.0f, 0.5f),
			BuildingInteractionMenu.activeMenu.menuContainer.transform as RectTransform, new Vector2 (0.5f, 0.0f), false);
		BuildLighthouseWincondition lighthouseGoal = Profile.getInstance().activeSession.GetMajorGoal(Wincondition.ConditionType.BUILD_A_LIGHTHOUSE) as BuildLighthouseWincondition;
		hint.GetComponent<ResourceCostHint>().Init(string.Format(TranslationHandler.Translate("tax_hint"),((TradePostTileStruct)tile).discountLevel+1),
			string.Format(TranslationHandler.Translate("reduce_tax_by"),(15*(((TradePostTileStruct)tile).discountLevel+1))),
			getUpgradeCost(),Profile.getInstance().activeSession.resources,Profile.getInstance().activeSession.getPlayerShip().mainShipContainer);
	}

	/// <summary>
	/// The cost is 3 guild_ticket for each step of the next level: 3 at discountLevel 0 and 6 at
	/// discountLevel 1.
	/// </summary>
	public ResourceCostHint.ResourceCostRecord[] getUpgradeCost() {
		return new ResourceCostHint.ResourceCostRecord[] {
			new ResourceCostHint.ResourceCostRecord((3*(((TradePostTileStruct)tile).discountLevel+1)),ResourceCostHint.ResourceCostRecord.resType.resource,"guild_ticket")
		};
	}

}
