/*
 * Tests sailing on the world map built by WorldMapScene. A click or a clicked island marker moves
 * the ship image, spending fuel and game time. An empty tank first takes batteries from the hold,
 * then stops the ship and offers a paid tow. Fast forward changes how game time runs, and touching
 * an island fills the island card, where confirming loads the island scene. Each test starts with
 * TestHost.Fresh, a new game and Load, then drives frames through EngineLoop and reads the ship's
 * place from its image.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Sailing the world map (fog: FogOfWarTests).</summary>
public class WorldMapTests
{
    // Game seconds into the current week (5 days of 10 s).
    private static float WeekSeconds(GameSession s) => s.timer.WeekPercentageComplete() * 50f;

    /// <summary>
    /// The ship image's anchored position, compared directly with island and ship map positions.
    /// </summary>
    private static Vector2 Ship => WorldMapScene.mapWindow.shipImage.rectTransform.anchoredPosition;

    [Fact]
    public void StartOpensTheMapAndAClickSailsTheShipThereBurningFuelAndGameTime()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        MapWindow map = WorldMapScene.Load();
        EngineLoop.Frame();

        Assert.Same(map, MenuManager.currentManager.getCurrentMenu());
        Assert.Equal(s.currentMap.islands.Count, map.mapPointContainer.transform.childCount);
        Assert.Equal(s.currentMap.capitalIsland.mapPos, Ship);
        Assert.Equal(1, map.mapPointOverlayContainer.childCount); // the lighthouse island's objective mark

        // A target 60 units east of the ship, which starts at the capital.
        Vector2 target = Ship + new Vector2(60, 0);
        float fuel = s.getPlayerShip().currentFuel;
        WorldMapScene.ClickMap(target);
        // Travel is given up to 200 frames; the trip takes 2 s.
        Assert.True(EngineLoop.RunUntil(() => Vector2.Distance(Ship, target) < 1, 200));
        EngineLoop.Frame();

        // 60 units at speed 30 take 2 s: 1 fuel at 0.5 a second, 2 s of game time.
        Assert.Equal(fuel - 1f, s.getPlayerShip().currentFuel, 0.05f);
        Assert.Equal(2f, WeekSeconds(s), 0.05f);
        Assert.Equal(Ship, s.getPlayerShip().mapPosition);
        Assert.False(s.getPlayerShip().docked);
        Assert.Equal(2f, map.shipImage.transform.localScale.x); // idle, it still faces the way it sailed
    }

    [Fact]
    public void WithMouseAndKeyboardAClickedIslandMarkerIsWhereTheShipHeads()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        WorldMapScene.Load();
        EngineLoop.Frame();
        // Player 0 is switched to mouse and keyboard before the marker is clicked.
        SingletonTemplate<ControllerEngine>.instance.AssignNewControlType(0, ControllerEngine.CONTROL_TYPE.MOUSE_AND_KEYBOARD);
        // The island nearest the ship other than the capital, where the ship starts.
        IslandMapStruct island = s.currentMap.islands.Where(i => i != s.currentMap.capitalIsland)
            .OrderBy(i => Vector2.Distance(i.mapPos, Ship)).First();
        MapIcon marker = WorldMapScene.Marker(island.islandId);

        // The pointer is placed over the marker before the marker's click is sent.
        EngineLoop.PointAt(marker.transform.position);
        marker.OnClick();
        Assert.True(EngineLoop.RunUntil(() => Vector2.Distance(Ship, island.mapPos) < 1, 2000));
    }

    [Fact]
    public void AnEmptyTankTakesBatteriesFromTheHoldThenOffersAPaidTowToTheNearestVisitedDepot()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        ShipData ship = s.getPlayerShip();
        // A tank of 0.1, with 8 batteries taken from the hold, leaves enough stored batteries for
        // the 2 fuel asserted below.
        ship.currentFuel = 0.1f;
        ship.mainShipContainer.RemoveItem(ShipData.SHIP_BATTERY, 8, true);
        MapWindow map = WorldMapScene.Load();
        EngineLoop.Frame();

        // Heads past the depot nearest the capital, which is not visited.
        IslandMapStruct capital = s.currentMap.capitalIsland;
        IslandMapStruct depot = s.currentMap.islands.Where(i => i != capital && i.HasTile("ixnenex_fueldepot"))
            .OrderBy(i => Vector2.Distance(i.mapPos, capital.mapPos)).First();
        Vector2 way = depot.mapPos - capital.mapPos;
        // The capital-to-depot direction scaled to 300 units. With the depot 120 away, for
        // example, way is multiplied by 2.5, so the target lies 300 units out along that line,
        // beyond the depot.
        WorldMapScene.ClickMap(Ship + way * (300 / Vector2.Distance(depot.mapPos, capital.mapPos)));
        Assert.True(EngineLoop.RunUntil(() => !ship.HasFuelInStorage(), 60));
        Assert.Equal(2f, ship.currentFuel, 0.05f);
        Assert.True(WorldMapScene.toastPanel.gameObject.activeInHierarchy);
        Assert.Equal(string.Format(TranslationHandler.Translate("took_fuel_from_storage"), 2), WorldMapScene.toastPanel.toastText.text);

        // The 2 fuel taken from storage lasts about 4 s at 0.5 a second. After that the ship stops
        // and the tow button shows.
        Assert.True(EngineLoop.RunUntil(() => map.towButton.gameObject.activeInHierarchy, 300));
        Vector2 stop = Ship;
        EngineLoop.RunFrames(30);
        // Once the tow is offered, the ship does not move over 30 more frames.
        Assert.Equal(stop, Ship);
        Assert.Equal(string.Format(TranslationHandler.Translate("button_tow_back"), 25), map.towButtonText.text);

        // Only the capital is visited: the nearer depot is passed by.
        Assert.True(Vector2.Distance(depot.mapPos, stop) < Vector2.Distance(capital.mapPos, stop));
        map.TowToPort();
        // Gold ends at 125 after the tow shown on the button at 25.
        Assert.Equal(125, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
        // The tow ends by loading the island scene at the capital, with the tank still empty.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MapScene", 1000));
        Assert.Equal(capital.islandId, s.islandId);
        Assert.True(ship.currentFuel < 0.001f);
    }

    [Fact]
    public void WithNoVisitedDepotTheTowTakesTheShipToTheCapital()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        IslandMapStruct capital = s.currentMap.capitalIsland;
        // With the capital's depot tiles removed, no visited island has a depot. The ship waits
        // 100 units off with an empty tank, so the tow is offered straight after Start.
        capital.tiles.RemoveAll(t => t.buildingType == "ixnenex_fueldepot");
        s.getPlayerShip().mapPosition = capital.mapPos + new Vector2(100, 0);
        s.getPlayerShip().currentFuel = 0;
        MapWindow map = WorldMapScene.Load();
        EngineLoop.Frame();

        Assert.True(map.towButton.gameObject.activeInHierarchy);
        map.TowToPort();
        Assert.Equal(125, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MapScene", 1000));
        Assert.Equal(capital.islandId, s.islandId);
    }

    [Fact]
    public void ShownASecondTimeTheMapStillSailsToTheClickedIslandMarker()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        MapWindow map = WorldMapScene.Load();
        EngineLoop.Frame();
        // A second Show after the one Start made; marker clicks must still steer the ship.
        map.Show(false, true, true);
        IslandMapStruct island = s.currentMap.islands.Where(i => i != s.currentMap.capitalIsland)
            .OrderBy(i => Vector2.Distance(i.mapPos, Ship)).First();

        WorldMapScene.Marker(island.islandId).OnClick();
        Assert.True(EngineLoop.RunUntil(() => Vector2.Distance(Ship, island.mapPos) < 1, 2000));
    }

    [Fact]
    public void ShownWithTheSlideInTheMapShowsWhatIslandsProduce()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        MapWindow map = WorldMapScene.Load();
        WorldMapScene.controls.enabled = false; // its Start would show the map instantly
        // Shown with the slide-in, given 60 frames before producing.
        map.Show(true, false, true);
        EngineLoop.RunFrames(60);

        // Producing 3 wood on a capital tile puts a "+3" fly-up text at the capital's marker.
        s.currentMap.capitalIsland.tiles[0].ProduceResource("res_wood", 3, false);
        FlyUpText text = EffectDirector.activeDirector.uiEffectHolder.GetComponentInChildren<FlyUpText>();
        Assert.Equal("+3", text.rText.text);
        Assert.Equal(WorldMapScene.Marker(s.currentMap.capitalIsland.islandId).transform.position, text.transform.position);
    }

    [Fact]
    public void FastForwardRunsGameTimeFourTimesFasterOnlyWhileTheShipIsIdle()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        MapWindow map = WorldMapScene.Load();
        EngineLoop.Frame();

        map.FFEnable();
        // Sixty idle frames at four times speed add 4 s of game time.
        EngineLoop.RunFrames(60);
        Assert.Equal(4f, WeekSeconds(s), 0.05f);
        Assert.True(map.ffButton.activeInHierarchy);

        WorldMapScene.ClickMap(Ship + new Vector2(60, 0));
        // While sailing, 60 frames add only 1 s, so the clock is back at normal speed and the
        // button is hidden.
        EngineLoop.RunFrames(60);
        Assert.Equal(5f, WeekSeconds(s), 0.05f);
        Assert.False(map.ffButton.activeInHierarchy);

        // Seventy more frames let the 2 s trip end before fast forward is turned off.
        EngineLoop.RunFrames(70);
        map.FFDisable();
        float t = WeekSeconds(s);
        EngineLoop.RunFrames(60);
        // Idle without fast forward, 60 frames add no game time at all.
        Assert.Equal(t, WeekSeconds(s));
    }

    [Fact]
    public void TouchingAnIslandShowsWhatIsKnownOfItAndConfirmLoadsTheIslandScene()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        MapWindow map = WorldMapScene.Load();
        EngineLoop.Frame();
        IslandDescriptor info = map.islandInfoDisplay;
        IslandMapStruct capital = s.currentMap.capitalIsland;

        // The capital is visited: one building card per tile under the three header children.
        WorldMapScene.ShipTouches(capital.islandId);
        EngineLoop.Frame();
        Assert.True(map.visitButton.gameObject.activeInHierarchy);
        // The visit button names the touched island.
        Assert.Equal(string.Format(TranslationHandler.Translate("visit_island"), capital.name), map.visitText.text);
        Assert.Equal(capital.name, info.islandName.text);
        Assert.False(info.notVisitedYet.activeInHierarchy);
        // Three header children plus one card per capital tile.
        Assert.Equal(3 + capital.tiles.Count, info.transform.childCount);
        Assert.NotNull(info.GetComponentInChildren<TradePostInfoDisplay>());

        // An unvisited island without a spyglass shows only its name.
        IslandMapStruct other = s.currentMap.islands.First(i => !i.visited);
        // The ship leaves the capital's trigger before it enters the other island's.
        WorldMapScene.ShipTouches(capital.islandId, false);
        WorldMapScene.ShipTouches(other.islandId);
        EngineLoop.Frame();
        Assert.Equal(other.name, info.islandName.text);
        Assert.True(info.notVisitedYet.activeInHierarchy);
        Assert.Equal(3, info.transform.childCount);

        // Return confirms the visit to the island touched last, loads its island scene and marks
        // it visited.
        EngineLoop.PressReturn();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MapScene", 200));
        Assert.Equal(other.islandId, s.islandId);
        Assert.True(other.visited);
        Assert.True(System.IO.File.Exists(Profile.GetFileSavePath())); // the world map saves as it closes
    }

    [Fact]
    public void ANewDayRedrawingTheCardWhileATowHidesItKeepsTheIslandNameVisible()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame();
        MapWindow map = WorldMapScene.Load();
        EngineLoop.Frame();
        // Touching the capital and waiting 60 frames shows its card.
        WorldMapScene.ShipTouches(s.currentMap.capitalIsland.islandId);
        EngineLoop.RunFrames(60);

        map.TowToPort();
        // A day message arrives after the tow has started hiding the card, and the card is
        // redrawn.
        map.Receive(new ObserverEngine.ObserverMessage(InGameTimer.TIMER_DAY_MESSAGE_KEY));
        EngineLoop.RunFrames(50);
        // Fifty frames later the island name is still fully opaque.
        Assert.Equal(1f, map.islandInfoDisplay.islandName.color.a);
    }
}
