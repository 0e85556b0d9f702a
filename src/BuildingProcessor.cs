/*
 * Base for building processors: it holds the building's tile and offers checks that subclasses run
 * while building a menu's option list. Each check reads the active session through
 * Profile.getInstance(). On failure a check appends a disabled, text-only option saying why and
 * returns false, so a subclass adds its action option only when the check returns true. Subclasses
 * implement BuildingInteractor using the nested option types.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingProcessor
{
  public const int QUEST_ICON = 0;
  public const int EXIT_ICON = 0;

  /// <summary>
  /// Subclasses read this and cast it to their own tile struct type where they need extra fields.
  /// </summary>
  protected IslandTileStruct tile;

  public BuildingProcessor(IslandTileStruct _buildingTile)
  {
    tile = _buildingTile;
  }

  public bool craftingValidityPassed(BuildingOptionList options, string resourceName, ShipData.SHIP_ADDON addon)
  {
    // Wraps the single addon so the gathering checks and messages apply unchanged.
    return gatheringValiditypassed(options, resourceName, new ShipData.SHIP_ADDON[] { addon });
  }

  public bool gatheringValiditypassed(BuildingOptionList options, string resourceName, params ShipData.SHIP_ADDON[] addons)
  {
    // Any one of the given addons on the player ship is enough; addons must hold at least one
    // entry, because the missing-module message reads addons[0].
    bool hasAddon = false;
    for (int i = 0; i < addons.Length; i++)
    {
      hasAddon |= Profile.getInstance().activeSession.getPlayerShip().hasAddon(addons[i]);
    }
    if (!hasAddon)
    {
      options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, string.Format(TranslationHandler.Translate("module_missing"), TranslationHandler.Translate(ShipData.MODULE_PURCHASE_REQUIREMENTS[addons[0]].name)), null, null, true));
      return false;
    }
    // Checks run in the order module, daily action, storage space, and only the first failure adds
    // its message.
    if (Profile.getInstance().activeSession.dailyActionTaken)
    {
      options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("come_back_tomorrow"), null, null, true));
      return false;
    }
    // Needs room for one unit of resourceName under its maximum stack size.
    if (!Profile.getInstance().activeSession.getPlayerShip().mainShipContainer.CanAddItem(resourceName, 1, ResourceLoader.GetMaxStackSize(resourceName)))
    {
      options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("storage_full"), null, null, true));
      return false;
    }
    return true;
  }

  public bool scoutingValidityPassed(BuildingOptionList options, ResourceContainer scoutedItemContainer)
  {
    // The item key is drawn before any check, so the storage test covers that one randomly picked
    // item.
    string itemKey = scoutedItemContainer.GetItemAt(scoutedItemContainer.GetRandomItemIndex()).key;
    // When the tile carries flag 111 the check fails silently and adds no option, unlike the other
    // failures.
    if (tile.buildingFlags.Contains(111))
    {
      return false;
    }
    if (Profile.getInstance().activeSession.dailyActionTaken)
    {
      options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.QUEST, TranslationHandler.Translate("come_back_tomorrow"), null, null, true));
      return false;
    }
    if (!Profile.getInstance().activeSession.getPlayerShip().mainShipContainer.CanAddItem(itemKey, 1, ResourceLoader.GetMaxStackSize(itemKey)))
    {
      options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.QUEST, TranslationHandler.Translate("storage_full"), null, null, true));
      return false;
    }
    return true;
  }

  public bool canScout()
  {
    return !tile.buildingFlags.Contains(111);
  }

  public void StartExplorationGathering(ResourceContainer scoutedItemContainer)
  {
    // The menu closes first, and the daily action is read again inside the callback, so gathering
    // starts only if none was taken by then.
    BuildingInteractionMenu.activeMenu.CloseMenu(new MenuManager.OnActionCallback(() =>
    {
      if (!Profile.getInstance().activeSession.dailyActionTaken)
      {
        LocalMapScene.instance.GatherResourcesExploreIsland(tile.tileId, 0, scoutedItemContainer);
      }
    }));
  }

  public void ExplainAction(string title, string text)
  {
    Transform menuTransform = BuildingInteractionMenu.activeMenu.menuContainer.transform;
    EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.errorHintPrefab, menuTransform as RectTransform, (Vector2)menuTransform.position, title, text, true, new Vector2(0f, 0.5f), menuTransform as RectTransform, new Vector2(0.5f, 0f), false);
  }

  protected bool canHaveQuest(QuestGenerator.Quest proposedQuest, DuplicateQuestTracker questTracker)
  {
    // Allows a new quest unless the tracker's last proposal, still uncompleted, was made on this
    // same island in this same session.
    return proposedQuest == null
      || proposedQuest.wasCompleted()
      || questTracker.lastProposedIslandId != Profile.getInstance().activeSession.islandId
      || questTracker.lastSession != Profile.getInstance().activeSession;
  }

  /// <summary>
  /// The constructor allocates options; a default-constructed value leaves it null, so build
  /// through the constructor before adding.
  /// </summary>
  public struct BuildingOptionList
  {
    public string welcomeMessage;
    public List<BuildingOption> options;
    public IslandTileStruct tile;

    public BuildingOptionList(string _welcomeMsg, IslandTileStruct _tile)
    {
      tile = _tile;
      welcomeMessage = _welcomeMsg;
      options = new List<BuildingOption>();
    }
  }

  public struct BuildingOption
  {
    public bool blankText;
    public ICON_TYPE icon;
    public string name;
    public Callback clickCallback;
    public HoverCallback hoverCallback;

    /// <summary>
    /// Options built with null callbacks and blankText true serve as informational lines in the
    /// processors here.
    /// </summary>
    public BuildingOption(ICON_TYPE _icon, string _name, Callback _clickCallback, HoverCallback _hoverCallback = null, bool _blankText = false)
    {
      name = _name;
      icon = _icon;
      clickCallback = _clickCallback;
      hoverCallback = _hoverCallback;
      blankText = _blankText;
    }

    public delegate void Callback();

    public delegate void HoverCallback();

    public enum ICON_TYPE
    {
      QUEST = 0,
      TRADE = 1,
      REFUEL = 2,
      CHOP = 3,
      CUT = 4,
      STORE = 5,
      CANCEL = 6,
      POWER = 7,
      RECRUIT = 8,
      MINE = 9,
    }
  }

  public interface BuildingInteractor
  {
    BuildingOptionList getBuildingOptions();
    GameObject getDescriptor();
  }
}
