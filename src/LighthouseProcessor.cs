using UnityEngine;

public class LighthouseProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public LighthouseProcessor(IslandTileStruct relatedStruct)
		: base(relatedStruct)
	{
		if (lighthouseDescPrefab == null)
		{
			lighthouseDescPrefab = (GameObject)Resources.Load("buildinginfo/lighthouse", typeof(GameObject));
		}
	}

	public BuildingOptionList getBuildingOptions()
	{
		BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("ixnenex_lighthouse"), tile);

		var condition = Profile.getInstance().activeSession.GetMajorGoal(Wincondition.ConditionType.BUILD_A_LIGHTHOUSE) as BuildLighthouseWincondition;
		if (condition != null)
		{
			options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.CANCEL, condition.getProgress(Profile.getInstance().activeSession), null, null,true));
			if(condition.getRemainingProgress() > 0)
			{
				options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("rebuild_lighthouse"), UpgradeLighthouse, ShowLighthouseCostTooltip));
			}
		}

		return options;
	}

	public GameObject getDescriptor()
	{
		GameObject desc = IxnenexPoolManager.Create(lighthouseDescPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_lighthouse");
		return desc;
	}

	public void Upgrade()
	{
		BuildingInteractionMenu.activeMenu.CloseMenu(new MenuManager.OnActionCallback(() =>
		{

		}));
	}

	public ResourceCostHint.ResourceCostRecord[] getStepCosts(int step)
	{
		switch(step)//since its 0 based this
		{//is in fact not the lvl being built but the one being entered
			case 0:
				return new ResourceCostHint.ResourceCostRecord[]
				{
					new ResourceCostHint.ResourceCostRecord(15,ResourceCostHint.ResourceCostRecord.resType.item, ResourceLoader.RES_WOOD),
					new ResourceCostHint.ResourceCostRecord(30,ResourceCostHint.ResourceCostRecord.resType.item, ResourceLoader.RES_SAND)
				};
			case 1:
				return new ResourceCostHint.ResourceCostRecord[]
				{
					new ResourceCostHint.ResourceCostRecord(20,ResourceCostHint.ResourceCostRecord.resType.item, ResourceLoader.RES_STONE)
				};
			case 2:
				return new ResourceCostHint.ResourceCostRecord[]
				{
					new ResourceCostHint.ResourceCostRecord(10,ResourceCostHint.ResourceCostRecord.resType.item, ResourceLoader.RES_BRICK),
					new ResourceCostHint.ResourceCostRecord(30,ResourceCostHint.ResourceCostRecord.resType.item, ResourceLoader.RES_LUMBER)
				};
			case 3:
				return new ResourceCostHint.ResourceCostRecord[]
				{
					new ResourceCostHint.ResourceCostRecord(25,ResourceCostHint.ResourceCostRecord.resType.item, ResourceLoader.RES_BRICK),
					new ResourceCostHint.ResourceCostRecord(25,ResourceCostHint.ResourceCostRecord.resType.item, ResourceLoader.RES_GLASS)
				};
			case 4:
				return new ResourceCostHint.ResourceCostRecord[]
				{
					new ResourceCostHint.ResourceCostRecord(10,ResourceCostHint.ResourceCostRecord.resType.item, ResourceLoader.RES_DYES),
					new ResourceCostHint.ResourceCostRecord(20,ResourceCostHint.ResourceCostRecord.resType.item, ResourceLoader.RES_GEAR),
					new ResourceCostHint.ResourceCostRecord(10,ResourceCostHint.ResourceCostRecord.resType.item, ResourceLoader.RES_GEM)
				};
		}
		return null;
	}

	public void UpgradeLighthouse()
	{
		BuildingInteractionMenu.activeMenu.CloseMenu(new MenuManager.OnActionCallback(() =>
		{
			var condition = Profile.getInstance().activeSession.GetMajorGoal(Wincondition.ConditionType.BUILD_A_LIGHTHOUSE) as BuildLighthouseWincondition;
			if (condition != null)
			{

				Profile profile = Profile.getInstance();
				ResourceCostHint.ResourceCostRecord[] costs = getStepCosts(condition.progress);
				if (ResourceCostHint.CanAfford(costs, profile.activeSession.resources, profile.activeSession.getPlayerShip().mainShipContainer))
				{
					ResourceCostHint.Purchase(costs, profile.activeSession.resources, profile.activeSession.getPlayerShip().mainShipContainer);

					ObserverEngine.ObserverMessage m = new ObserverEngine.ObserverMessage("buildprogress");
					m.data[0] = condition.progress + 1;
					SingletonTemplate<ObserverEngine>.instance.SendGameMessage("lighthouse", m);
				}
				else
				{
					ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("cant_afford_lighthouse_rebuilding"), false, false);
				}
			}
		}));
	}


	public void ShowLighthouseCostTooltip()
	{
		GameObject costHint = EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.resourceCostHintPrefab,
			BuildingInteractionMenu.activeMenu.menuContainer.transform as RectTransform, BuildingInteractionMenu.activeMenu.menuContainer.transform.position, TranslationHandler.Translate(tile.buildingType), string.Empty, true,
			new Vector2(0, 0.5f), BuildingInteractionMenu.activeMenu.menuContainer.transform as RectTransform, new Vector2(0.5f, 0));

		var condition = Profile.getInstance().activeSession.GetMajorGoal(Wincondition.ConditionType.BUILD_A_LIGHTHOUSE) as BuildLighthouseWincondition;
		costHint.GetComponent<ResourceCostHint>().Init(TranslationHandler.Translate(tile.buildingType), string.Format(TranslationHandler.Translate("upgrade_to_level"), TranslationHandler.Translate(tile.buildingType),
				(condition.progress + 1)), getStepCosts(condition.progress),
			Profile.getInstance().activeSession.resources, Profile.getInstance().activeSession.getPlayerShip().mainShipContainer);
	}

	public static GameObject lighthouseDescPrefab = null;
}
