/*
 * Tests of MapGenerator.Generate on a 6×6 grid with a chosen win condition. They check ids, names
 * and the capital's cell, position and buildings, the count of each island type, purchasable
 * ownership and factions, and in fish mode the fish's distance from the capital over many random
 * maps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using T = IslandMapStruct.IslandType;

/// <summary>Map generation, as a new game calls it (MapGenerator.Generate(6, 6, settings)).</summary>
public class MapGeneratorTests
{
    private static GameMap Generate(Wincondition goal)
    {
        GameMap.MapSettings settings = new GameMap.MapSettings();
        settings.wincondition = goal;
        return MapGenerator.Generate(6, 6, settings);
    }

    private static int Count(GameMap m, T type) => m.islands.Count(i => i.islandType == type);

    private static int CountWith(GameMap m, string building) => m.getIslandsWithBuilding(building).Count;

    [Fact]
    public void ASixBySixMapHasTheCapitalAtTheCentreAndEachIslandTheGeneratorMustPlace()
    {
        TestHost.Fresh();
        // The resource loader is woken before generating, as the generator reads from it.
        WorldMapScene.AwakeResourceLoader();
        GameMap m = Generate(new BuildLighthouseWincondition(5));

        // A 6×6 grid gives 36 islands, one per cell.
        Assert.Equal(36, m.islands.Count);
        // Each island's id equals its list index, and each tile carries its island's id.
        Assert.All(m.islands, i => Assert.Equal(m.islands.IndexOf(i), i.islandId));
        Assert.All(m.islands, i => Assert.All(i.tiles, t => Assert.Equal(i.islandId, t.islandId)));
        Assert.Equal(36, m.islands.Select(i => i.name).Distinct().Count());

        // Islands are laid out column by column: the centre cell (3, 3) is index 3 * 6 + 3.
        IslandMapStruct capital = m.capitalIsland;
        Assert.Same(m.islands[21], capital);
        // Centre cell 3 gives 50 + 103 × 3.5 = 410.5 on x and 50 + 83 × 3.5 = 340.5 on y.
        Assert.Equal(new Vector2(50 + 103 * 3.5f, 50 + 83 * 3.5f), capital.mapPos);
        Assert.Equal(T.City, capital.islandType);
        // Only the capital starts visited.
        Assert.Equal(new[] { capital }, m.islands.Where(i => i.visited));
        Assert.Equal(new[] { "ixnenex_fueldepot", "ixnenex_tradeguild", "ixnenex_tradepost" }, capital.tiles.Select(t => t.buildingType).OrderBy(b => b));
        Assert.Equal(1, ((FuelDepotTileStruct)capital.tiles.First(t => t.buildingType == "ixnenex_fueldepot")).costPerFuel);

        Assert.Equal(T.Giants, m.islands[0].islandType);
        // In lighthouse mode these counts add up to all 36 islands: 21 special ones plus 15
        // cities.
        Dictionary<T, int> expected = new Dictionary<T, int>
        {
            { T.Giants, 1 }, { T.TradeHub, 1 }, { T.Forest, 3 }, { T.StoneMine, 3 }, { T.Carrot, 1 }, { T.GiantHands, 1 },
            { T.Market, 3 }, { T.GemMine, 1 }, { T.IronMine, 2 }, { T.Apples, 2 }, { T.Sand, 2 }, { T.Bank, 1 }, { T.City, 15 },
        };
        Assert.All(expected, e => Assert.Equal(e.Value, Count(m, e.Key)));
        Assert.All(m.islands.Where(i => i.islandType == T.City), i => Assert.True(i.HasTile("ixnenex_fueldepot")));
        Assert.Equal(3, CountWith(m, "ixnenex_shipshop"));
        Assert.Equal(1, CountWith(m, "ixnenex_lighthouse"));
        Assert.Equal("ixnenex_hub_statue", m.islands.Single(i => i.islandType == T.TradeHub).tiles.Last().buildingType);
        Assert.All(m.islands.Where(i => i.ownership == IslandMapStruct.Ownership.Purchasable),
            i => Assert.Contains(i.islandType, new[] { T.Forest, T.StoneMine, T.GemMine, T.IronMine, T.Apples, T.Sand }));
        Assert.Equal(new[] { "ixnenex_carrot", "ixnenex_shipshop", "ixnenex_tradeguild" }, m.factions.availableFactions.Keys.OrderBy(k => k));
    }

    [Fact]
    public void FishModeAddsTheHugeFishAndTwoAppleIslandsAndNeverPutsTheFishNextToTheCapital()
    {
        TestHost.Fresh();
        WorldMapScene.AwakeResourceLoader();
        // Placement is random, so 40 maps are generated to exercise the fish rule.
        for (int n = 0; n < 40; n++)
        {
            GameMap m = Generate(new FeedTheMonsterCondition(100));
            Assert.Equal(1, Count(m, T.HugeFish));
            // Fish mode has 4 apple islands against 2 in the lighthouse map.
            Assert.Equal(4, Count(m, T.Apples));
            Assert.Equal(0, CountWith(m, "ixnenex_lighthouse"));
            int fish = m.islands.FindIndex(i => i.islandType == T.HugeFish);
            // index / 6 is the column and index % 6 the row, so the fish must be outside the 3×3
            // block around cell (3, 3). For example, index 20 = (3, 2) fails and index 9 = (1, 3)
            // passes.
            Assert.True(Mathf.Abs(fish / 6 - 3) > 1 || Mathf.Abs(fish % 6 - 3) > 1, "fish island at cell " + fish / 6 + ":" + fish % 6);
        }
    }
}
