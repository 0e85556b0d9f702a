/// <summary>
/// Turns a tile's building key into the objects that drive it. GetTileProcessor picks the processor
/// class for islandTile.buildingType. CreateTileStruct picks the tile struct class for a building
/// name and falls back to a plain IslandTileStruct. Processors that cast their tile, such as
/// ForgeProcessor and CarrotProcessor, rely on CreateTileStruct having produced the matching struct
/// for the same key.
/// </summary>
public static class BuildingProcessorFactory
{
  /// <summary>
  /// Returns a new processor on every call, so per-instance state such as a forest's scouted items
  /// is created again each time.
  /// </summary>
  public static BuildingProcessor.BuildingInteractor GetTileProcessor(IslandTileStruct islandTile)
  {
    // Keys are matched exactly and case-sensitively; keys such as ixnenex_forest or ixnenex_market
    // have no case in CreateTileStruct, so their processors receive a plain IslandTileStruct.
    switch (islandTile.buildingType)
    {
      case "ixnenex_tradeguild":
        return new TradeGuildProcessor(islandTile);
      case "ixnenex_market":
        return new MarketProcessor(islandTile);
      case "ixnenex_forest":
        return new ForestProcessor(islandTile);
      case "ixnenex_lumbermill":
        return new LumbermillProcessor(islandTile);
      case "ixnenex_tradepost":
        return new TradePostProcessor(islandTile);
      case "ixnenex_giants":
        return new GiantProcessor(islandTile);
      case "ixnenex_house":
        return new HouseProcessor(islandTile);
      case "ixnenex_fueldepot":
        return new FuelDepotProcessor(islandTile);
      case "ixnenex_storage":
        return new StorageProcessor(islandTile);
      case "ixnenex_apples":
        return new AppleGardenProcessor(islandTile);
      case "ixnenex_gems":
        return new GemMineProcessor(islandTile);
      case "ixnenex_stone":
        return new StoneMineProcessor(islandTile);
      case "ixnenex_shipshop":
        return new ShipShopProcessor(islandTile);
      case "ixnenex_lake_island":
        return new LakeIslandProcessor(islandTile);
      case "ixnenex_iron":
        return new IronMineProcessor(islandTile);
      case "ixnenex_ship_workshop":
        return new ShipWorkshopProcessor(islandTile);
      case "ixnenex_hugefish":
        return new HugeFishProcessor(islandTile);
      case "ixnenex_gem_quarry":
        return new GemQuarryProcessor(islandTile);
      case "ixnenex_iron_quarry":
        return new IronQuarryProcessor(islandTile);
      case "ixnenex_stone_quarry":
        return new StoneQuarryProcessor(islandTile);
      // The ixnenex_apple_garden key maps to AppleGathererProcessor, while the separate
      // ixnenex_apples key maps to AppleGardenProcessor.
      case "ixnenex_apple_garden":
        return new AppleGathererProcessor(islandTile);
      case "ixnenex_sand_digging":
        return new SandMineProcessor(islandTile);
      case "ixnenex_sandpit":
        return new SandIslandProcessor(islandTile);
      case "ixnenex_alchemist":
        return new AlchemistProcessor(islandTile);
      case "ixnenex_oven":
        return new OvenProcessor(islandTile);
      case "ixnenex_forge":
        return new ForgeProcessor(islandTile);
      case "ixnenex_lumberjack":
        return new LumberjackProcessor(islandTile);
      case "ixnenex_bank":
        return new BankProcessor(islandTile);
      case "ixnenex_tool_workshop":
        return new ToolWorkshopProcessor(islandTile);
      case "ixnenex_lighthouse":
        return new LighthouseProcessor(islandTile);
      case "ixnenex_carrot":
        return new CarrotProcessor(islandTile);
      case "ixnenex_hands":
        return new GiantHandProcessor(islandTile);
      case "ixnenex_special_workshop":
        return new SpecialShipWorkshopProcessor(islandTile);
      case "ixnenex_hub_statue":
        return new HubStatueProcessor(islandTile);
    }
    // Unrecognized building types yield null, so callers must check the result before using it.
    return null;
  }

  /// <summary>
  /// The level parameter is ignored. Every tile is created at level 0.
  /// </summary>
  public static IslandTileStruct CreateTileStruct(string tileName, int level, int islandId)
  {
    // Each named case builds the struct subclass that the processor for the same key expects;
    // islandId is passed through unchanged.
    switch (tileName)
    {
      case "ixnenex_storage":
        return new StorageTileStruct(tileName, 0, islandId);
      case "ixnenex_lumbermill":
        return new LumberMillTileStruct(tileName, 0, islandId);
      case "ixnenex_lumberjack":
        return new LumberjackTileStruct(tileName, 0, islandId);
      case "ixnenex_gem_quarry":
        return new GemQuarryTileStruct(tileName, 0, islandId);
      case "ixnenex_stone_quarry":
        return new StoneQuarryTileStruct(tileName, 0, islandId);
      case "ixnenex_iron_quarry":
        return new IronQuarryTileStruct(tileName, 0, islandId);
      case "ixnenex_oven":
        return new OvenTileStruct(tileName, 0, islandId);
      case "ixnenex_forge":
        return new ForgeTileStruct(tileName, 0, islandId);
      case "ixnenex_apple_garden":
        return new AppleGathererTileStruct(tileName, 0, islandId);
      case "ixnenex_fueldepot":
        // The fuel depot is the only specialized case given a fourth constructor argument, here 1.
        return new FuelDepotTileStruct(tileName, 0, islandId, 1);
      case "ixnenex_sand_digging":
        return new SandMineTileStruct(tileName, 0, islandId);
      case "ixnenex_bank":
        return new BankTileStruct(tileName, 0, islandId);
      case "ixnenex_tool_workshop":
        return new ToolWorkshopTileStruct(tileName, 0, islandId);
      case "ixnenex_alchemist":
        return new AlchemistTileStruct(tileName, 0, islandId);
      case "ixnenex_carrot":
        return new CarrotTileStruct(tileName, 0, islandId);
      // Any other name, including unrecognized ones, gets a base IslandTileStruct with 0 as its
      // fourth argument instead of failing.
      default:
        return new IslandTileStruct(tileName, 0, islandId, 0);
    }
  }
}
