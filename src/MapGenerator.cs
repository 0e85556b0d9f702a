/*
 * Builds the island map for a new game in two passes. GetPreGeneratedTiles first plans a W by H
 * grid: fixed Giants and capital cells, special islands rolled into distinct free cells within set
 * regions, then cities with building lists that fill every remaining cell. Generate then walks
 * every grid cell. For each one it places an island at a jittered pixel position on the fixed-size
 * map, names it from a shuffled pool, creates its building tiles from the plan and registers
 * factions. GetPredefinedTile is the lookup by grid coordinates that both passes share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MapGenerator
{
    /// <summary>
    /// One grid cell of the plan holds its coordinates, island type and ownership, and the
    /// buildings to create for it. postfixTiles are buildings that Generate appends after the
    /// shuffled ones.
    /// </summary>
    public class PredefinedTile
    {
        public int x;
        public int y;
        public IslandMapStruct.IslandType tileType;
        public IslandMapStruct.Ownership ownership;
        public List<string> preDefinedTiles;
        public List<string> postfixTiles;
        public PredefinedTile(int _x, int _y, IslandMapStruct.IslandType _tileType, IslandMapStruct.Ownership _ownership)
        {
            this.x = _x;
            this.y = _y;
            this.tileType = _tileType;
            this.ownership = _ownership;
            this.preDefinedTiles = new List<string>();
            this.postfixTiles = new List<string>();
        }
    }

    /// <summary>
    /// The grid size used when a tile must be placed outside a rectangle instead of inside it.
    /// </summary>
    public class InverseSettings
    {
        public int W;
        public int H;
        public InverseSettings(int _w, int _h)
        {
            this.W = _w;
            this.H = _h;
        }
    }

    /// <summary>
    /// 17 prefixes and 20 postfixes give 340 combined names, so a grid with more than 340 cells
    /// runs out of names in Generate.
    /// </summary>
    private static readonly string[] NAME_PREFIX_LIST = new string[] { "Gold", "White", "Red", "Green", "Blue", "Sea", "Sky", "Land", "Raven", "South", "North", "Silver", "Copper", "Iron", "Mist", "Light", "Cloud" };
    private static readonly string[] NAME_POSTFIX_LIST = new string[] { "shire", "mount", "tree", "isle", "pole", "ham", "place", "hold", "bury", "burgh", "ford", "worth", "ville", "dale", "view", "port", "kirk", "field", "burn", "haven" };

    private const float BORDER_X = 50f;
    private const float BORDER_Y = 50f;

    private const float ZIGZAG_EFFECT_Y = 0.4f;

    /// <summary>
    /// The pixel size of the map, which Generate divides among the grid cells.
    /// </summary>
    public const int MAP_W = 620;
    public const int MAP_H = 500;

    /// <summary>
    /// Turns every cell in the range that has no plan entry into an AI city and hands out buildings
    /// among those new cities only. Cells already planned, the capital included, get none of these.
    /// Each building type has its own shuffle, so one city can receive several.
    /// </summary>
    public static void FillRemainingTilesWithCities(GameMap.MapSettings settings, ref List<PredefinedTile> preDefinedTiles, int xMin, int xMaxNotIncluded, int yMin, int yMaxNotIncluded)
    {
        // Only the cities created here enter this list, and all building assignment below indexes
        // into it.
        List<PredefinedTile> cityWIPlist = new List<PredefinedTile>();
        for (int x = xMin; x < xMaxNotIncluded; x++)
        {
            for (int y = yMin; y < yMaxNotIncluded; y++)
            {
                PredefinedTile t = GetPredefinedTile(preDefinedTiles, x, y);
                if (t == null)
                {
                    t = new PredefinedTile(x, y, IslandMapStruct.IslandType.City, IslandMapStruct.Ownership.ByAiNonPurchasable);
                    preDefinedTiles.Add(t);
                    cityWIPlist.Add(t);
                }
            }
        }

        List<int> availableIndexes = Util.FillIndexList(cityWIPlist.Count);
        Util.ShuffleList<int>(ref availableIndexes);
        // Each count is an integer fraction of the new city count: with 70 cities, 56 get a trade
        // post, 42 a trade guild, 35 a house and 14 a ship workshop.
        for (int i = 0; i < availableIndexes.Count * 4 / 5; i++)
        {
            cityWIPlist[availableIndexes[i]].preDefinedTiles.Add("ixnenex_tradepost");
        }

        Util.ShuffleList<int>(ref availableIndexes);
        for (int i = 0; i < availableIndexes.Count * 3 / 5; i++)
        {
            cityWIPlist[availableIndexes[i]].preDefinedTiles.Add("ixnenex_tradeguild");
        }

        Util.ShuffleList<int>(ref availableIndexes);
        for (int i = 0; i < availableIndexes.Count / 2; i++)
        {
            cityWIPlist[availableIndexes[i]].preDefinedTiles.Add("ixnenex_house");
        }

        Util.ShuffleList<int>(ref availableIndexes);
        for (int i = 0; i < availableIndexes.Count / 5; i++)
        {
            cityWIPlist[availableIndexes[i]].preDefinedTiles.Add("ixnenex_ship_workshop");
        }

        // Cities left with no building still get one. Random.Range(0, 3) returns 0, 1 or 2, which
        // gives a trade post two times in three and a trade guild otherwise.
        for (int i = 0; i < cityWIPlist.Count; i++)
        {
            if (cityWIPlist[i].preDefinedTiles.Count == 0)
            {
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                    case 1:
                        cityWIPlist[i].preDefinedTiles.Add("ixnenex_tradepost");
                        break;
                    case 2: cityWIPlist[i].preDefinedTiles.Add("ixnenex_tradeguild");
                        break;
                }
            }
        }

        // Shipshops
        Util.ShuffleList<int>(ref availableIndexes);
        // The first three shuffled indexes are distinct, so three different new cities get a ship
        // shop. This needs at least three new cities.
        for (int i = 0; i < 3; i++)
        {
            cityWIPlist[availableIndexes[i]].postfixTiles.Add("ixnenex_shipshop");
        }

        // EXTERNAL PRE-DEFINED TILES
        if (settings.wincondition != null && settings.wincondition.conditionType == Wincondition.ConditionType.BUILD_A_LIGHTHOUSE)
        {
            // The lighthouse goes to any new city, including one that already holds other
            // buildings.
            cityWIPlist[UnityEngine.Random.Range(0, cityWIPlist.Count)].preDefinedTiles.Add("ixnenex_lighthouse");
        }
    }


    /// <summary>
    /// Rolls cells until it finds one with no plan entry, then adds a tile there. Without inverse
    /// the cell is drawn from the half-open range. With inverse it is drawn from the whole W by H
    /// grid and rerolled while it falls inside that range. If no free cell qualifies, the loop
    /// never ends.
    /// </summary>
    public static void AddPredefinedTileToUniqueRandomCoordinates(ref List<PredefinedTile> preDefinedTiles, int xMin, int xMaxNonIncluded, int yMin, int yMaxNonIncluded, IslandMapStruct.IslandType islandType, IslandMapStruct.Ownership islandOwnership, InverseSettings inverse = null)
    {
        int xIndex;
        int yIndex;
        PredefinedTile tile = null;
        do
        {
            if (inverse != null)
            {
                do
                {
                    xIndex = UnityEngine.Random.Range(0, inverse.W);
                    yIndex = UnityEngine.Random.Range(0, inverse.H);
                }
                while (xIndex >= xMin && xIndex < xMaxNonIncluded && yIndex >= yMin && yIndex < yMaxNonIncluded);
            }
            else
            {
                xIndex = UnityEngine.Random.Range(xMin, xMaxNonIncluded);
                yIndex = UnityEngine.Random.Range(yMin, yMaxNonIncluded);
            }
            // A free cell ends the outer loop, and an occupied one triggers a new roll of both
            // coordinates.
            tile = GetPredefinedTile(preDefinedTiles, xIndex, yIndex);
        } while (tile != null);

        if (islandType == IslandMapStruct.IslandType.Bank || islandType == IslandMapStruct.IslandType.Giants || islandType == IslandMapStruct.IslandType.GiantHands)
        {
            UnityEngine.Debug.Log("Added pre-generated tile with island type " + islandType + " to coordinates " + xIndex + ":" + yIndex);
        }

        preDefinedTiles.Add(new PredefinedTile(xIndex, yIndex, islandType, islandOwnership));
    }


    public static List<PredefinedTile> GetPreGeneratedTiles(int W, int H, GameMap.MapSettings settings)
    {
        List<PredefinedTile> preDefinedTiles = new List<PredefinedTile>();

        // MANDATORY NON-RANDOMIZABLE

        preDefinedTiles.Add(new PredefinedTile(0, 0, IslandMapStruct.IslandType.Giants, IslandMapStruct.Ownership.ByAiNonPurchasable));

        // The capital sits at the grid centre and Giants at (0, 0) above. Both are in the list
        // before any random placement, so no roll can take those cells.
        PredefinedTile startingTile = new PredefinedTile(W / 2, H / 2, IslandMapStruct.IslandType.City, IslandMapStruct.Ownership.ByAiNonPurchasable);
        preDefinedTiles.Add(startingTile);
        // These two buildings are the capital's whole list, because FillRemainingTilesWithCities
        // skips cells that are already planned.
        startingTile.preDefinedTiles.Add("ixnenex_tradepost");
        startingTile.preDefinedTiles.Add("ixnenex_tradeguild");


        // Calls here and below pass (xMin, xMax, yMin, yMax) in that order. In this call they bound
        // the 3x3 block around the capital, which the fish island avoids.
        if (settings.wincondition != null && settings.wincondition.conditionType == Wincondition.ConditionType.FEED_THE_MONSTER)
        {
            // With W = 9 and H = 9 the excluded block is x 3 to 5 and y 3 to 5, around the capital
            // at (4, 4).
            AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, W / 2 - 1, W / 2 + 2, H / 2 - 1, H / 2 + 2, IslandMapStruct.IslandType.HugeFish, IslandMapStruct.Ownership.ByAiNonPurchasable, new InverseSettings(W, H));
            AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.Apples, IslandMapStruct.Ownership.Purchasable);
            AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.Apples, IslandMapStruct.Ownership.Purchasable);
        }
        // Regions are half-open: the trade hub takes x from 0 to W/3 - 1 and y from H/2 to H - 1.
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W / 3, H / 2, H, IslandMapStruct.IslandType.TradeHub, IslandMapStruct.Ownership.ByAiNonPurchasable);
        // The +1 makes the middle band include 2W/3, so with W = 9 the forest, stone mine and
        // carrot take x from 3 to 6.
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, W / 3, (W * 2 / 3) + 1, H / 3, (H * 2 / 3) + 1, IslandMapStruct.IslandType.Forest, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, W / 3, (W * 2 / 3) + 1, H / 3, (H * 2 / 3) + 1, IslandMapStruct.IslandType.StoneMine, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, W / 3, (W * 2 / 3) + 1, H / 3, (H * 2 / 3) + 1, IslandMapStruct.IslandType.Carrot, IslandMapStruct.Ownership.ByAiNonPurchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, W / 2, W, 0, H, IslandMapStruct.IslandType.GiantHands, IslandMapStruct.Ownership.ByAiNonPurchasable);
        // There is one market per quadrant, except the quadrant with x below W/2 and y below H/2.
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, W / 2, W, 0, H / 2, IslandMapStruct.IslandType.Market, IslandMapStruct.Ownership.ByAiNonPurchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W / 2, H / 2, H, IslandMapStruct.IslandType.Market, IslandMapStruct.Ownership.ByAiNonPurchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, W / 2, W, H / 2, H, IslandMapStruct.IslandType.Market, IslandMapStruct.Ownership.ByAiNonPurchasable);

        // These may land on any cell that is still free. Order matters, because each roll avoids
        // every cell placed before it.
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.GemMine, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.StoneMine, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.StoneMine, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.Forest, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.Forest, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.IronMine, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.IronMine, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.Apples, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.Apples, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.Sand, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.Sand, IslandMapStruct.Ownership.Purchasable);
        AddPredefinedTileToUniqueRandomCoordinates(ref preDefinedTiles, 0, W, 0, H, IslandMapStruct.IslandType.Bank, IslandMapStruct.Ownership.ByAiNonPurchasable);

        // Runs last so that every unplanned cell becomes a city, leaving no cell of the W by H
        // grid without a plan entry.
        FillRemainingTilesWithCities(settings, ref preDefinedTiles, 0, W, 0, H);

        return preDefinedTiles;
    }

    /// <summary>
    /// Pairs every prefix with every postfix and shuffles the result, so the name order is random
    /// on each call.
    /// </summary>
    private static List<string> GeneratePossibleIslandNameList()
    {
        List<string> possibleNames = new List<string>();
        for (int i = 0; i < NAME_PREFIX_LIST.Length; i++)
        {
            for (int j = 0; j < NAME_POSTFIX_LIST.Length; j++)
            {
                possibleNames.Add(NAME_PREFIX_LIST[i] + NAME_POSTFIX_LIST[j]);
            }
        }
        Util.ShuffleList<string>(ref possibleNames);
        return possibleNames;
    }

    /// <summary>
    /// width and height count grid cells, not pixels, and the map itself is always MAP_W by MAP_H.
    /// </summary>
    public static GameMap Generate(int width, int height, GameMap.MapSettings gameSettings)
    {
        int W = width;
        int H = height;

        UnityEngine.Debug.Log("Generating map with W:" + W + " and H:" + H);

        int nameIndex = 0;

        List<string> possibleNames = GeneratePossibleIslandNameList();

        UnityEngine.Debug.Log("Adding pre-generated tiles");
        List<PredefinedTile> preDefinedTiles = GetPreGeneratedTiles(W, H, gameSettings);
        UnityEngine.Debug.Log("Done");
        GameMap m = new GameMap(MAP_W, MAP_H, gameSettings);

        // The integer division happens before the float conversion. W = 8 gives 620 / 8 = 77, not
        // 77.5, so cells are whole pixels and a strip at the right edge can stay unused.
        float wSize = MAP_W / W;
        float hSize = MAP_H / H;

        int halfW = W / 2;
        int halfH = H / 2;

        int shipShopIndex = 0;

        // The trade guild and ship shop factions are registered on every map, before any island is
        // built.
        m.factions.availableFactions.Add("ixnenex_tradeguild", new FactionRelationship.Faction("ixnenex_tradeguild", String.Format(TranslationHandler.Translate("guild_faction_name")), new List<FactionRelationship.Faction.RelationshipLevel>{
                new FactionRelationship.Faction.RelationshipLevel("trade_guild_rank_apprentice", "trade_guild_rank_apprentice_desc", 358),
                new FactionRelationship.Faction.RelationshipLevel("trade_guild_rank_journeyman", "trade_guild_rank_journeyman_desc", 600),
                new FactionRelationship.Faction.RelationshipLevel("trade_guild_rank_master", "trade_guild_rank_master_desc", 1000)
            }));

        m.factions.availableFactions.Add("ixnenex_shipshop", new FactionRelationship.Faction("ixnenex_shipshop", String.Format(TranslationHandler.Translate("ship_faction_name")), new List<FactionRelationship.Faction.RelationshipLevel>{
                new FactionRelationship.Faction.RelationshipLevel("shipwright_rank_0", "shipwright_rank_0_desc", 120),
                new FactionRelationship.Faction.RelationshipLevel("shipwright_rank_1", "shipwright_rank_1_desc", 120)
            }));

        for (int x = 0; x < W; x++)
        {
            for (int y = 0; y < H; y++)
            {
                // Odd columns are shifted in y by 0.4 of a cell: with hSize = 50 the offset is
                // -0.2 for even x and -0.2 + 20 = 19.8 for odd x.
                float localZigZagOffsetY = -(ZIGZAG_EFFECT_Y / 2) + x % 2 * ZIGZAG_EFFECT_Y * hSize;
                // After the border, x jitters by 10 to 50 percent of the cell width and y by 30 to
                // 50 percent of its height.
                Vector2 mapPos = new Vector2(BORDER_X + wSize * x + UnityEngine.Random.Range(wSize * 0.1f, wSize * 0.5f), BORDER_Y + localZigZagOffsetY + hSize * y + UnityEngine.Random.Range(hSize * 0.3f, hSize * 0.5f));

                IslandMapStruct.IslandType islandType;
                IslandMapStruct.Ownership ownership;

                List<IslandTileStruct> tiles = new List<IslandTileStruct>();

                IslandMapStruct island;

                // Both stay null only for a cell with no plan entry.
                List<string> preDefinedTilesForThisIsland = null;
                List<string> tilesToBeAddedLastLikeShipShopForExample = null;


                // Handle Pre-Generated Tiles
                if (x == halfW && y == halfH && m.capitalIsland == null)
                {
                    mapPos = new Vector2(BORDER_X + wSize * (x + 0.5f), BORDER_Y + hSize * (y + 0.5f));

                    // Main Player Island
                    islandType = IslandMapStruct.IslandType.City;
                    ownership = IslandMapStruct.Ownership.ByAiNonPurchasable;

                    island = new IslandMapStruct(mapPos, m.islands.Count, islandType, ownership);
                    m.capitalIsland = island;
                    island.visited = true;

                    // The plan always holds the centre cell, so the capital's building and postfix
                    // lists come from GetPreGeneratedTiles.
                    PredefinedTile pregeneratedTile = GetPredefinedTile(preDefinedTiles, x, y);
                    if (pregeneratedTile != null)
                    {
                        preDefinedTilesForThisIsland = pregeneratedTile.preDefinedTiles;
                        tilesToBeAddedLastLikeShipShopForExample = pregeneratedTile.postfixTiles;
                    }
                }
                else
                {
                    PredefinedTile pregeneratedTile = GetPredefinedTile(preDefinedTiles, x, y);
                    // FillRemainingTilesWithCities covers the whole grid, so every cell finds an
                    // entry. This branch sets a missing one to an AI city.
                    if (pregeneratedTile == null)
                    {
                        islandType = IslandMapStruct.IslandType.City;
                        ownership = IslandMapStruct.Ownership.ByAiNonPurchasable;
                    }
                    else
                    {
                        islandType = pregeneratedTile.tileType;
                        ownership = pregeneratedTile.ownership;

                        preDefinedTilesForThisIsland = pregeneratedTile.preDefinedTiles;
                        tilesToBeAddedLastLikeShipShopForExample = pregeneratedTile.postfixTiles;
                    }

                    island = new IslandMapStruct(mapPos, m.islands.Count, islandType, ownership);
                }

                // Takes the next shuffled name. Special islands below overwrite it with a
                // translated name but still use up one.
                island.name = possibleNames[nameIndex++];

                // PREGENERATION DEFINED BUILDINGS
                IslandTileStruct its;

                

                if (islandType == IslandMapStruct.IslandType.Market)
                {
                    // Each non-city type gets one building of its own kind, and several of them
                    // replace the random name with a translated one.
                    its = new MarketTileStruct("ixnenex_market", 0, island.islandId);
                    tiles.Add(its);
                }

                else if (islandType == IslandMapStruct.IslandType.City)
                {
                    // The fuel depot's byte is 1 plus the Manhattan grid distance from the centre,
                    // capped at 5. The capital gets 1, and a cell two columns and one row away
                    // gets 4.
                    its = new FuelDepotTileStruct("ixnenex_fueldepot", 0, island.islandId, (byte)Mathf.Min(5, 1 + Mathf.Abs(y - H / 2) + Mathf.Abs(x - W / 2)));
                    tiles.Add(its);

                    // Buildings are added in plan order. The shuffle below reorders them, fuel
                    // depot included.
                    for (int i = 0; i < preDefinedTilesForThisIsland.Count; i++)
                    {
                        switch (preDefinedTilesForThisIsland[i])
                        {
                            case "ixnenex_tradeguild":
                                 its = new IslandTileStruct("ixnenex_tradeguild", 0, island.islandId, 0);
                                tiles.Add(its);
                                break;

                            case "ixnenex_tradepost":
                                // The last argument is true only for the capital's trade post.
                                its = new TradePostTileStruct("ixnenex_tradepost", 0, island.islandId, new ResourceContainer(TradePostTileStruct.CONTAINER_SIZE), UnityEngine.Random.Range(0, 5), (m.capitalIsland == island));
                                tiles.Add(its);
                                break;

                            case "ixnenex_house":
                                // Euclidean grid distance from the centre, truncated: a cell 3
                                // columns and 4 rows away gives 5, so its house gets 10.
                                byte distance = (byte)(Mathf.Sqrt(Mathf.Abs((halfW - x)) * Mathf.Abs((halfW - x)) + Mathf.Abs((halfH - y)) * Mathf.Abs((halfH - y))));
                                its = new HouseTileStruct("ixnenex_house", 0, island.islandId, (byte)(5 + distance), UnityEngine.Random.Range(0, 5));
                                tiles.Add(its);
                                break;

                            case "ixnenex_lighthouse":
                                tiles.Add(new IslandTileStruct("ixnenex_lighthouse", 0, island.islandId, 0));
                                break;

                            case "ixnenex_ship_workshop":
                                tiles.Add(new IslandTileStruct("ixnenex_ship_workshop", 0, island.islandId, 0));
                                break;
                        }
                    }
                }

                else if (islandType == IslandMapStruct.IslandType.HugeFish)
                {
                    its = new IslandTileStruct("ixnenex_hugefish", 0, island.islandId, 0);
                    tiles.Add(its);
                    island.name = TranslationHandler.Translate("ixnenex_hugefish");
                }

                else if (islandType == IslandMapStruct.IslandType.Carrot)
                {
                    // The plan holds exactly one Carrot cell, so this faction is registered once
                    // per map, when that cell is built.
                    m.factions.availableFactions.Add("ixnenex_carrot", new FactionRelationship.Faction("ixnenex_carrot", String.Format(TranslationHandler.Translate("carrot_faction_name")), new List<FactionRelationship.Faction.RelationshipLevel>{
                new FactionRelationship.Faction.RelationshipLevel("carrot_friend_acuaintance", "carrot_friend_acuaintance_desc", 45),
                new FactionRelationship.Faction.RelationshipLevel("carrot_friend_friend", "carrot_friend_friend_desc", 60)
            }));
                    its = new CarrotTileStruct("ixnenex_carrot", 0, island.islandId);
                    tiles.Add(its);
                    island.name = TranslationHandler.Translate("ixnenex_carrot");
                }
                else if (islandType == IslandMapStruct.IslandType.GiantHands)
                {
                    its = new GiantHandsTileStruct("ixnenex_hands", 0, island.islandId);
                    tiles.Add(its);
                    island.name = TranslationHandler.Translate("ixnenex_hands");

                    Debug.Log("Hand Coordinates?" + island.mapPos.x + ":" + island.mapPos.y);
                }
                else if (islandType == IslandMapStruct.IslandType.TradeHub)
                {                    
                    its = new IslandTileStruct("ixnenex_special_workshop", 0, island.islandId, 0);
                    tiles.Add(its);
                    island.name = TranslationHandler.Translate("trade_hub_island");

                    // The hub statue goes into the plan's postfix list, so it is appended after
                    // the shuffle and placed last.
                    tilesToBeAddedLastLikeShipShopForExample.Add("ixnenex_hub_statue");

                    Debug.Log("Trade Hub Coordinates?" + island.mapPos.x + ":" + island.mapPos.y);
                }
                else if (islandType == IslandMapStruct.IslandType.GemMine)
                {
                    its = new IslandTileStruct("ixnenex_gems", 0, island.islandId, 0);
                    tiles.Add(its);
                }
                else if (islandType == IslandMapStruct.IslandType.StoneMine)
                {
                    its = new IslandTileStruct("ixnenex_stone", 0, island.islandId, 0);
                    tiles.Add(its);
                }
                else if (islandType == IslandMapStruct.IslandType.Lake)
                {
                    its = new IslandTileStruct("ixnenex_lake_island", 0, island.islandId, 0);
                    tiles.Add(its);
                }
                else if (islandType == IslandMapStruct.IslandType.IronMine)
                {
                    its = new IslandTileStruct("ixnenex_iron", 0, island.islandId, 0);
                    tiles.Add(its);
                }
                else if (islandType == IslandMapStruct.IslandType.Forest)
                {
                    its = new IslandTileStruct("ixnenex_forest", 0, island.islandId, 0);
                    tiles.Add(its);
                }
                else if (islandType == IslandMapStruct.IslandType.Sand)
                {
                    its = new IslandTileStruct("ixnenex_sandpit", 0, island.islandId, 0);
                    tiles.Add(its);
                }
                else if (islandType == IslandMapStruct.IslandType.Apples)
                {
                    its = new IslandTileStruct("ixnenex_apples", 0, island.islandId, 0);
                    tiles.Add(its);
                }
                else if (islandType == IslandMapStruct.IslandType.Giants)
                {
                    its = new IslandTileStruct("ixnenex_giants", 0, island.islandId, 0);
                    tiles.Add(its);
                    island.name = TranslationHandler.Translate("ixnenex_giants");
                }
                else if (islandType == IslandMapStruct.IslandType.Bank)
                {
                    // The BankTileStruct constructor rolls its first interest rate here, without
                    // the banking skill bonus.
                    its = new BankTileStruct("ixnenex_bank", 0, island.islandId);
                    tiles.Add(its);
                }


                
                // Randomises the order of the planned buildings before AddTile. Postfix tiles are
                // appended after this shuffle, so they always come last.
                Util.ShuffleList<IslandTileStruct>(ref tiles);

                if (tilesToBeAddedLastLikeShipShopForExample != null)
                {
                    for (int i = 0; i < tilesToBeAddedLastLikeShipShopForExample.Count; i++)
                    {
                        switch (tilesToBeAddedLastLikeShipShopForExample[i])
                        {
                            case "ixnenex_shipshop":
                                // The counter is raised before use, so the first ship shop stocks
                                // 2 ships, the second 3 and the third 4.
                                shipShopIndex++;
                                tiles.Add(new ShipVendorTileStruct("ixnenex_shipshop", 0, island.islandId, ShipGenerator.GenerateShipsForSale(shipShopIndex + 1)));
                                break;

                            case "ixnenex_hub_statue":
                                tiles.Add(new IslandTileStruct("ixnenex_hub_statue", 0, island.islandId, 0));
                                break;

                        }
                    }
                }

                // Tiles are added in the final list order, and then the island joins the map.
                for (int i = 0; i < tiles.Count; i++)
                {
                    island.AddTile(tiles[i]);
                }

                m.AddIsland(island);
            }
        }

        return m;
    }

    /// <summary>
    /// A linear scan that returns the first entry at the coordinates, or null when there is none.
    /// </summary>
    private static PredefinedTile GetPredefinedTile(List<PredefinedTile> preGeneratedTiles, int x, int y)
    {
        for (int i = 0; i < preGeneratedTiles.Count; i++)
        {
            if (preGeneratedTiles[i].x == x && preGeneratedTiles[i].y == y)
            {
                return preGeneratedTiles[i];
            }
        }
        return null;
    }

}
