/*
 * Xunit tests that drive the island scene frame by frame through EngineLoop after TestHost.Fresh()
 * resets shared state. They cover four things: a ship's arrival and the trade post it discovers,
 * mouse edge scrolling, the autocharger's refuel, and a drifting cloud's wrap-around. Most tests
 * take the GameSession from IslandScene.Session() and change it before IslandScene.Load, so the
 * scene starts from those values.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class IslandVisitTests
{
    [Fact]
    public void ArrivingShipDocksAfterItsFlightAndANewTradePostIsAnnounced()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        // Clearing docked before the scene loads makes the visit open with the ship still in
        // flight. The asserts below expect it to stay undocked for 60 frames and to dock within
        // 300.
        s.getPlayerShip().docked = false;
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        IslandMapStruct island = s.currentMap.islands[s.islandId];

        // Each rendered building's interaction icon holds its island tile, in the same order as
        // island.tiles, so islandList indexes line up with tile indexes.
        Assert.Equal(island.tiles, scene.renderer.islandList.Select(b => b.GetComponentInChildren<BuildingInteractionIcon>().islandTile));
        EngineLoop.RunFrames(60);
        Assert.False(s.getPlayerShip().docked);
        // Discovery waits for docking, so nothing is discovered while the ship is still flying.
        Assert.Empty(s.priceDiscovery.discoveredTowns);

        Assert.True(EngineLoop.RunUntil(() => s.getPlayerShip().docked, 300));
        // Docking adds exactly one entry, the visited island's id, and the new-trade-post toast
        // goes with it.
        Assert.Equal(new[] { island.islandId }, s.priceDiscovery.discoveredTowns);
        Assert.Equal(TranslationHandler.Translate("new_trade_post_discovered"), IslandScene.Toast());
        Assert.Equal(scene.renderer.rightBorder, scene.controls.rightBorder);
    }

    [Fact]
    public void WithMouseAndKeyboardTheViewScrollsOnlyWhileThePointerIsInAnEdgeStrip()
    {
        TestHost.Fresh();
        IslandScene.Load(tutorialOver: true);
        // Player 0 is switched to mouse and keyboard, and one frame is run before the camera is
        // placed.
        SingletonTemplate<ControllerEngine>.instance.AssignNewControlType(0, ControllerEngine.CONTROL_TYPE.MOUSE_AND_KEYBOARD);
        EngineLoop.Frame();
        Camera.main.transform.position = new Vector3(100, 0, 0);
        // With the pointer where it starts, 120 frames leave the camera exactly at x = 100.
        EngineLoop.RunFrames(120);
        Assert.Equal(100f, Camera.main.transform.position.x);

        // One pixel inside the right screen edge, at half height, is inside the right edge strip,
        // so the view must move right.
        EngineLoop.PointAt(new Vector3(Screen.width - 1, Screen.height / 2f));
        EngineLoop.RunFrames(30);
        Assert.True(Camera.main.transform.position.x > 100f);
    }

    [Fact]
    public void TradePostDiscoveryIsSilentBeforeTheMarketStepAndOnLaterVisits()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        // This makes IslandScene.current follow later scene loads, which the NotSame check after
        // MapScene depends on.
        IslandScene.FollowSceneLoads();
        // A tutorial step before the market step still discovers the island but shows an empty
        // toast.
        s.tutorialStep = GameSession.TUTORIAL_STEP.GET_GUILD_TASK_WAIT;
        IslandScene first = IslandScene.Load();
        EngineLoop.Frame();
        Assert.Contains(s.islandId, s.priceDiscovery.discoveredTowns);
        Assert.Equal("", IslandScene.Toast());

        // Even with the tutorial over, the second visit shows no toast, because the island is
        // already in discoveredTowns.
        s.tutorialStep = GameSession.TUTORIAL_STEP.TUTORIAL_OVER_COMPLETELY;
        SceneManager.LoadScene("MapScene");
        EngineLoop.RunFrames(2);
        Assert.NotSame(first, IslandScene.current);
        Assert.Equal("", IslandScene.Toast());
    }

    [Fact]
    public void AutochargerRefuelsWhatTheGoldPaysForAndChargesExactlyThat()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene.FollowSceneLoads();
        IslandMapStruct capital = s.currentMap.capitalIsland;
        // The capital's trade post is discovered beforehand, so the only toast expected on this
        // visit is the refuel one.
        s.priceDiscovery.Discover(capital.GetFirstTileWithType("ixnenex_tradepost") as TradePostTileStruct);
        ((FuelDepotTileStruct)capital.GetFirstTileWithType("ixnenex_fueldepot")).costPerFuel = 3;
        ShipData ship = s.getPlayerShip();
        ship.addonSlots[0] = new ShipData.ShipAddonSlot(ShipData.SHIP_ADDON.AUTOCHARGER, 1);
        ship.currentFuel = 0;
        IslandScene.SetGold(10);
        IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        // At 3 gold per fuel, 10 gold buys 10 / 3 = 3 whole fuel for 9 gold, which leaves 1 gold.
        // The toast reports the 9 spent.
        Assert.Equal(3f, ship.currentFuel);
        Assert.Equal(1, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
        Assert.Equal(string.Format(TranslationHandler.Translate("refueled_your_ship"), 9), IslandScene.Toast());

        IslandScene.SetGold(100);
        SceneManager.LoadScene("MapScene");
        EngineLoop.RunFrames(2);
        Assert.Equal(ship.maxFuel, ship.currentFuel);
        // The second visit fills the tank to maxFuel and charges 6, i.e. two fuel at 3 gold each,
        // the gap the assertions leave after the first visit's 3.
        Assert.Equal(100 - 3 * 2, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
    }

    [Fact]
    public void AFastRisingCloudThatDriftsOutRightComesBackFromTheBottomLeftAndDriftsOn()
    {
        TestHost.Fresh();
        GameObject o = new GameObject("Cloud");
        o.AddComponent<SpriteRenderer>();
        FloatingElement cloud = o.AddComponent<FloatingElement>();
        // Fixed speeds with no random sign make the drift the same on every run: 30 along x and 6
        // along y.
        cloud.randomSign = false;
        cloud.minDx = cloud.maxDx = 30f;
        cloud.minDy = cloud.maxDy = 6f;
        cloud.GenerateNew(null, new Vector2(0f, 100f), new Vector2(200f, 0f));
        // The cloud starts one unit short of x = 200, so it drifts out to the right within the
        // first frames.
        o.transform.position = new Vector3(199f, 50f);
        EngineLoop.RunFrames(60);
        // After 60 frames the cloud sits at 25–30 on x and 4–6 on y. That is almost a full run of
        // dx and dy from the bottom-left, which only re-entering there explains.
        Assert.InRange(o.transform.position.x, 25f, 30f);
        Assert.InRange(o.transform.position.y, 4f, 6f);
    }
}
