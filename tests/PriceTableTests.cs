// The price table: a row per discovered town and a column per discovered good, each
// cell the price as the player perceives it (src/PriceComparer.cs, src/PriceDiscovery.cs).
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TradeScene;
using Sale = TradePostTileStruct.ItemSaleRecord;

public class PriceTableTests
{
    /// <summary>
    /// Five price sprites indexed by perceived price index 0 to 4, so the table's cells can be
    /// compared by reference.
    /// </summary>
    private static readonly Sprite[] Prices = Enumerable.Range(0, 5).Select(i => new Sprite(16, 16)).ToArray();
    private static readonly Sprite NotSold = new Sprite(16, 16);

    private static TradePostTileStruct Post(IslandMapStruct island, params Sale[] sales)
    {
        // Overwrites the stock of the island's first trade post, so each test decides exactly what
        // is sold there.
        TradePostTileStruct post = (TradePostTileStruct)island.GetFirstTileWithType("ixnenex_tradepost");
        post.tradeableItems = sales;
        return post;
    }

    private static Sale Sells(string key, int priceIndex) => new Sale { key = key, priceIndex = priceIndex };

    /// <summary>The price table the bottom bar's button opens, with its cell prefabs kept in the scene's prefab holder.</summary>
    private static PriceComparer BuildPriceTable(IslandScene scene)
    {
        GameObject o = Ui("PriceComparer", scene.canvas);
        // Unity runs Awake and OnEnable of a component added to an inactive object only when the
        // object is activated, so every reference below is set before the table first runs.
        o.SetActive(false);
        PriceComparer table = o.AddComponent<PriceComparer>();
        table.menu = Ui<GamepadMultiRowMenu>("Menu", o);
        table.overlay = Ui("Overlay", table.menu.gameObject).transform as RectTransform;
        table.menu.selectionIndicator = Ui("SelectionIndicator", table.menu.gameObject).transform as RectTransform;
        table.rightPanel = Ui("RightPanel", o).transform as RectTransform;
        table.bottomPanel = Ui("BottomPanel", o).transform as RectTransform;
        table.cityNamePrefab = Ui<TextMeshProUGUI>("CityName", scene.prefabs).gameObject;
        table.priceInfoPrefab = Ui<Image>("Price", scene.prefabs).gameObject;
        table.dayInfoPrefab = Ui<Image>("Day", scene.prefabs).gameObject;
        table.resourceIconPrefab = Ui<Image>("Good", scene.prefabs).gameObject;
        Ui<Image>("Icon", table.resourceIconPrefab);
        table.missingResourceIconPrefab = Ui("NoGood", scene.prefabs);
        table.activeCityMarkerPrefab = Ui("Here", scene.prefabs);
        table.daySprites = Enumerable.Range(0, 5).Select(i => new Sprite(16, 16)).ToArray();
        table.priceSprites = Prices;
        table.itemNotAvailableSprite = NotSold;
        o.SetActive(true);
        // Registering the table with the bottom bar's controls lets OpenPriceComparer open it.
        return scene.controls.priceComparer = table;
    }

    /// <summary>
    /// Picks the overlay's direct children by object name, so each kind of cell is found by its
    /// prefab name, and returns their component of type T in child order.
    /// </summary>
    private static T[] Cells<T>(PriceComparer table, string name) =>
        Enumerable.Range(0, table.overlay.childCount).Select(i => table.overlay.GetChild(i).gameObject)
            .Where(g => g.name == name).Select(g => g.GetComponent<T>()).ToArray();

    [Fact]
    public void PriceTableShowsEachDiscoveredTownsPerceivedPriceOfEachDiscoveredGood()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandMapStruct capital = s.currentMap.capitalIsland;
        IslandMapStruct other = IslandScene.Island(i => i != capital && i.HasTile("ixnenex_tradepost"));
        s.priceDiscovery.Discover(Post(other, Sells("res_wood", 4), Sells("res_sand", 2)));
        // The capital's post is set but never passed to Discover, yet its row still appears and
        // carries the single Here marker.
        Post(capital, Sells("res_wood", 0));
        IslandScene scene = TradeScene.Load();
        PriceComparer table = BuildPriceTable(scene);

        scene.controls.OpenPriceComparer();
        Assert.True(EngineLoop.RunUntil(() => table.menu.interactable, 60));
        Assert.Equal(new[] { other.name, capital.name }, Cells<TextMeshProUGUI>(table, "CityName").Select(t => t.text));
        Assert.Single(Cells<RectTransform>(table, "Here"));
        Assert.Equal(2, Cells<Image>(table, "Good").Length);
        // Only wood and sand get columns, and every other possible resource id gets a NoGood
        // placeholder. The Price cells that follow run row by row: the other town's wood and sand,
        // then the capital's wood and its missing sand.
        Assert.Equal(TradePostTileStruct.possible_resource_ids.Length - 2, Cells<RectTransform>(table, "NoGood").Length);
        // Wood seen at ratios 0 and 4 fills the top two of five places; sand seen once, the top one.
        Assert.Equal(new[] { Prices[4], Prices[4], Prices[3], NotSold }, Cells<Image>(table, "Price").Select(i => i.sprite));
    }

    [Fact]
    public void PerceivedPriceIsNormalForAnUnseenGoodDearestForItsOnlySeenRatioAndTrueOnceAllAreSeen()
    {
        PriceDiscovery known = new PriceDiscovery();
        TradePostTileStruct post = new TradePostTileStruct { tradeableItems = new[] { Sells("res_wood", 1) } };
        // A good that has never been discovered reads as the middle index, 2, whatever its true
        // ratio is.
        Assert.Equal(2, known.GetPerceivedPriceIndex("res_wood", 1));
        Assert.True(known.Discover(post));
        // With one ratio seen, 1, that ratio reads as the dearest index, 4.
        Assert.Equal(4, known.GetPerceivedPriceIndex("res_wood", 1));
        for (int ratio = 0; ratio < 5; ratio++)
        {
            post.tradeableItems = new[] { Sells("res_wood", ratio) };
            // The same post returns false from here on, yet each new ratio is still recorded, as
            // the final check shows.
            Assert.False(known.Discover(post));
        }
        // Once all five ratios have been seen, each perceived index equals the true ratio.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Enumerable.Range(0, 5).Select(r => known.GetPerceivedPriceIndex("res_wood", r)));
    }
}
