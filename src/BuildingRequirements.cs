/*
 * Holds the catalog of buildings a player can construct and the rules for placing them.
 * POSSIBLE_BUILDINGS maps each building key to its requirements: an island type, a prerequisite
 * building, a quest flag, whether only one may exist per island, base costs and a maximum level.
 * Check tests these placement rules against the active session's current island and reports the
 * first one that fails. getUpgradeCost scales the base costs for a given level and discount.
 */
using System.Collections.Generic;

public class BuildingRequirements
{
  public const string LUMBERMILL_QUEST_FLAG = "lumbermill_unlocked";

  /// <summary>
  /// IslandType.None turns off the island-type check, so the building can go on any island.
  /// </summary>
  public readonly IslandMapStruct.IslandType requiredIslandType;
  /// <summary>
  /// required_building and required_flag use string.Empty to mean no requirement; Check skips them
  /// only when they equal string.Empty.
  /// </summary>
  public readonly string required_building;
  public readonly string required_flag;
  public readonly string building_key;
  /// <summary>
  /// When true, Check rejects the building if the current island already has a tile with
  /// building_key.
  /// </summary>
  public readonly bool unique;
  public readonly ResourceCostHint.ResourceCostRecord[] costs;
  /// <summary>
  /// Unlike the other fields this one is writable; the fuel depot entry sets it to 0.
  /// </summary>
  public int maxLevel;

  /// <summary>
  /// Each key equals its entry's building_key. In this table gold is the only resType.resource cost
  /// and the rest are items. ixnenex_storage and ixnenex_fueldepot have no prerequisite,
  /// ixnenex_lumbermill needs ixnenex_lumberjack, and every other entry needs ixnenex_storage.
  /// Lumbermill, oven and forge are the non-unique entries, and no entry sets a quest flag.
  /// </summary>
  public static readonly Dictionary<string, BuildingRequirements> POSSIBLE_BUILDINGS = new Dictionary<string, BuildingRequirements>
  {
    { "ixnenex_storage", new BuildingRequirements("ixnenex_storage", IslandMapStruct.IslandType.None, string.Empty, string.Empty, true, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(50, ResourceCostHint.ResourceCostRecord.resType.resource, "gold"), new ResourceCostHint.ResourceCostRecord(2, ResourceCostHint.ResourceCostRecord.resType.item, "res_wood") }, 6) },
    { "ixnenex_lumberjack", new BuildingRequirements("ixnenex_lumberjack", IslandMapStruct.IslandType.Forest, "ixnenex_storage", string.Empty, true, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(5, ResourceCostHint.ResourceCostRecord.resType.item, "res_wood"), new ResourceCostHint.ResourceCostRecord(2, ResourceCostHint.ResourceCostRecord.resType.item, "res_stone") }, 4) },
    { "ixnenex_sand_digging", new BuildingRequirements("ixnenex_sand_digging", IslandMapStruct.IslandType.Sand, "ixnenex_storage", string.Empty, true, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(200, ResourceCostHint.ResourceCostRecord.resType.resource, "gold"), new ResourceCostHint.ResourceCostRecord(3, ResourceCostHint.ResourceCostRecord.resType.item, "res_wood"), new ResourceCostHint.ResourceCostRecord(3, ResourceCostHint.ResourceCostRecord.resType.item, "res_stone") }, 4) },
    { "ixnenex_stone_quarry", new BuildingRequirements("ixnenex_stone_quarry", IslandMapStruct.IslandType.StoneMine, "ixnenex_storage", string.Empty, true, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(75, ResourceCostHint.ResourceCostRecord.resType.resource, "gold"), new ResourceCostHint.ResourceCostRecord(3, ResourceCostHint.ResourceCostRecord.resType.item, "res_wood") }, 4) },
    { "ixnenex_apple_garden", new BuildingRequirements("ixnenex_apple_garden", IslandMapStruct.IslandType.Apples, "ixnenex_storage", string.Empty, true, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(150, ResourceCostHint.ResourceCostRecord.resType.resource, "gold"), new ResourceCostHint.ResourceCostRecord(5, ResourceCostHint.ResourceCostRecord.resType.item, "res_wood") }, 4) },
    { "ixnenex_gem_quarry", new BuildingRequirements("ixnenex_gem_quarry", IslandMapStruct.IslandType.GemMine, "ixnenex_storage", string.Empty, true, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(700, ResourceCostHint.ResourceCostRecord.resType.resource, "gold"), new ResourceCostHint.ResourceCostRecord(5, ResourceCostHint.ResourceCostRecord.resType.item, "res_brick"), new ResourceCostHint.ResourceCostRecord(5, ResourceCostHint.ResourceCostRecord.resType.item, "res_iron") }, 4) },
    { "ixnenex_iron_quarry", new BuildingRequirements("ixnenex_iron_quarry", IslandMapStruct.IslandType.IronMine, "ixnenex_storage", string.Empty, true, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(350, ResourceCostHint.ResourceCostRecord.resType.resource, "gold"), new ResourceCostHint.ResourceCostRecord(3, ResourceCostHint.ResourceCostRecord.resType.item, "res_brick"), new ResourceCostHint.ResourceCostRecord(3, ResourceCostHint.ResourceCostRecord.resType.item, "res_lumber") }, 4) },
    { "ixnenex_lumbermill", new BuildingRequirements("ixnenex_lumbermill", IslandMapStruct.IslandType.Forest, "ixnenex_lumberjack", string.Empty, false, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(10, ResourceCostHint.ResourceCostRecord.resType.item, "res_wood"), new ResourceCostHint.ResourceCostRecord(5, ResourceCostHint.ResourceCostRecord.resType.item, "res_stone") }, 4) },
    { "ixnenex_oven", new BuildingRequirements("ixnenex_oven", IslandMapStruct.IslandType.None, "ixnenex_storage", string.Empty, false, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(5, ResourceCostHint.ResourceCostRecord.resType.item, "res_wood"), new ResourceCostHint.ResourceCostRecord(5, ResourceCostHint.ResourceCostRecord.resType.item, "res_stone") }, 4) },
    { "ixnenex_forge", new BuildingRequirements("ixnenex_forge", IslandMapStruct.IslandType.None, "ixnenex_storage", string.Empty, false, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(5, ResourceCostHint.ResourceCostRecord.resType.item, "res_brick"), new ResourceCostHint.ResourceCostRecord(3, ResourceCostHint.ResourceCostRecord.resType.item, "res_iron") }, 4) },
    { "ixnenex_fueldepot", new BuildingRequirements("ixnenex_fueldepot", IslandMapStruct.IslandType.None, string.Empty, string.Empty, true, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(200, ResourceCostHint.ResourceCostRecord.resType.resource, "gold"), new ResourceCostHint.ResourceCostRecord(3, ResourceCostHint.ResourceCostRecord.resType.item, "res_iron_ingot") }, 0) },
    { "ixnenex_tool_workshop", new BuildingRequirements("ixnenex_tool_workshop", IslandMapStruct.IslandType.None, "ixnenex_storage", string.Empty, true, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(10, ResourceCostHint.ResourceCostRecord.resType.item, "res_brick"), new ResourceCostHint.ResourceCostRecord(20, ResourceCostHint.ResourceCostRecord.resType.item, "res_lumber"), new ResourceCostHint.ResourceCostRecord(5, ResourceCostHint.ResourceCostRecord.resType.item, "res_iron_ingot") }, 4) },
    { "ixnenex_alchemist", new BuildingRequirements("ixnenex_alchemist", IslandMapStruct.IslandType.None, "ixnenex_storage", string.Empty, true, new ResourceCostHint.ResourceCostRecord[] { new ResourceCostHint.ResourceCostRecord(16, ResourceCostHint.ResourceCostRecord.resType.item, "res_glass"), new ResourceCostHint.ResourceCostRecord(5, ResourceCostHint.ResourceCostRecord.resType.item, "res_brick"), new ResourceCostHint.ResourceCostRecord(5, ResourceCostHint.ResourceCostRecord.resType.item, "res_lumber") }, 4) },
  };

  public BuildingRequirements(string _building_key, IslandMapStruct.IslandType _requiredIslandType, string _required_building, string _required_flag, bool _unique, ResourceCostHint.ResourceCostRecord[] _costs, int _maxLevel)
  {
    unique = _unique;
    building_key = _building_key;
    required_flag = _required_flag;
    required_building = _required_building;
    requiredIslandType = _requiredIslandType;
    costs = _costs;
    maxLevel = _maxLevel;
  }

  /// <summary>
  /// Scales each base cost by level + 1 and by 1 - discount and keeps its type and id; for the
  /// storage's 50 gold, level 1 with discount 0.25 gives 50 * 2 * 0.75 = 75.
  /// </summary>
  public ResourceCostHint.ResourceCostRecord[] getUpgradeCost(int level, float discount)
  {
    ResourceCostHint.ResourceCostRecord[] upgradeCosts = new ResourceCostHint.ResourceCostRecord[costs.Length];
    for (int i = 0; i < upgradeCosts.Length; i++)
    {
      // The int cast truncates toward zero: 3 wood at level 1 with discount 0.1 gives 3 * 2 * 0.9
      // = 5.4, stored as 5. A discount of 1 makes every amount 0. New records are written into a
      // new array, so costs itself is left as it was.
      upgradeCosts[i] = new ResourceCostHint.ResourceCostRecord((int)(costs[i].amount * (level + 1) * (1f - discount)), costs[i].rType, costs[i].id);
    }
    return upgradeCosts;
  }

  public CheckResult Check(Profile p)
  {
    // Reads the island the active session is on; islandId indexes currentMap.islands directly.
    IslandMapStruct island = p.activeSession.currentMap.islands[p.activeSession.islandId];
    CheckResult result = new CheckResult();
    // Starts as OK and each later test runs only while the result is still OK, so the reported
    // reason is the first failure in the order island type, duplicate, prerequisite, flag.
    result.reason = CheckResult.reasonType.OK;
    if (requiredIslandType != IslandMapStruct.IslandType.None && island.islandType != requiredIslandType)
    {
      result.reason = CheckResult.reasonType.WRONG_ISLAND_TYPE;
    }
    // For a unique building, for example a second ixnenex_storage on the same island, this yields
    // ALREADY_PRESENT.
    if (result.reason == CheckResult.reasonType.OK && unique && island.HasTile(building_key))
    {
      result.reason = CheckResult.reasonType.ALREADY_PRESENT;
    }
    if (result.reason == CheckResult.reasonType.OK && required_building != string.Empty && !island.HasTile(required_building))
    {
      result.reason = CheckResult.reasonType.REQUIRED_BUILDING_MISSING;
      // Only this reason fills message, with the missing building's key; for the others message
      // stays null.
      result.message = required_building;
    }
    // The flag test checks the session-wide flagList, not the island.
    if (result.reason == CheckResult.reasonType.OK && required_flag != string.Empty && !p.activeSession.flagList.Contains(required_flag))
    {
      result.reason = CheckResult.reasonType.QUEST_FLAG_MISSING;
    }
    return result;
  }

  /// <summary>
  /// Result of Check; callers read reason first and message only for REQUIRED_BUILDING_MISSING.
  /// </summary>
  public struct CheckResult
  {
    public string message;
    public reasonType reason;

    public enum reasonType
    {
      OK = 0,
      WRONG_ISLAND_TYPE = 1,
      REQUIRED_BUILDING_MISSING = 2,
      QUEST_FLAG_MISSING = 3,
      ALREADY_PRESENT = 4,
      LOW_RESOURCES = 5,
    }
  }
}
