// Scouting and gathering at forests, mines, sand pits and apple gardens.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Addon = ShipData.SHIP_ADDON;

public class GatheringTests
{
    /// <summary>
    /// A tile whose buildingFlags contains this value counts as scouted. Adding it skips scouting,
    /// so the site's work or module label is offered instead.
    /// </summary>
    private const int SCOUTED = 111;

    private static string T(string key) => TranslationHandler.Translate(key);

    /// <summary>
    /// The expected label for a missing module: the translated template filled with the translated
    /// name from that addon's purchase requirement entry.
    /// </summary>
    private static string ModuleMissing(Addon addon) => string.Format(T("module_missing"), T(ShipData.MODULE_PURCHASE_REQUIREMENTS[addon].name));

    /// <summary>The building menu's plain labels (options that cannot be pressed).</summary>
    private static string[] Labels() => BuildingInteractionMenu.activeMenu.menuContainer.GetComponentsInChildren<TextMeshProUGUI>()
        .Where(t => t.transform.parent.GetComponent<BuildingOptionUI>() == null).Select(t => t.text).ToArray();

    /// <summary>The island scene at the first island of that type, docked, its purchase tip already seen.</summary>
    private static IslandScene Visit(IslandMapStruct.IslandType type)
    {
        TestHost.Fresh();
        IslandScene.Session().islandId = IslandScene.Island(i => i.islandType == type).islandId;
        Profile.getInstance().islandPurchaseTipShown = true;
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        return scene;
    }

    /// <summary>
    /// Looked up through the active session on every call, so it follows the session that
    /// TestHost.Fresh created.
    /// </summary>
    private static ResourceContainer Hold() => Profile.getInstance().activeSession.getPlayerShip().mainShipContainer;

    [Fact]
    public void ScoutingIsFreeOnceAndTheCrewCarriesTheScoutedWoodToTheHoldFacingTheWayItLastWalkedWhileStill()
    {
        IslandScene scene = Visit(IslandMapStruct.IslandType.Forest);
        GameSession s = Profile.getInstance().activeSession;
        // The test relies on tile 0 of the visited island being the forest it scouts.
        IslandTileStruct forest = s.currentMap.islands[s.islandId].tiles[0];

        scene.OpenMenu("ixnenex_forest");
        // Scouting uses up the day's action and flags the tile. The crew then walks, so the player
        // cannot leave, and the hold is still empty until the wood is carried in.
        scene.Press(T("scout_gather_resources"));
        Assert.True(IslandScene.MenusClosed());
        Assert.True(s.dailyActionTaken);
        Assert.Contains(SCOUTED, forest.buildingFlags);
        Assert.False(scene.local.canLeave);
        Assert.Equal(0, Hold().CountAmount("res_wood"));

        // A crew member standing still (the same x for two frames) keeps the facing it had.
        Dictionary<Human, (float before, float x, float facing)> seen = new Dictionary<Human, (float, float, float)>();
        int stillFrames = 0;
        Assert.True(EngineLoop.RunUntil(() =>
        {
            foreach (Human h in Object.FindObjectsOfType<Human>())
            {
                float x = h.transform.position.x;
                // Counts as still when the current x equals both earlier samples. A newly seen
                // member has NaN as its earlier x, so it cannot match on its first two frames.
                if (seen.TryGetValue(h, out var last) && last.before == x && last.x == x)
                {
                    stillFrames++;
                    Assert.Equal(last.facing, h.transform.localScale.x);
                }
                // Shifts the samples: the previous last x becomes "before", and NaN is used for a
                // member seen for the first time.
                seen[h] = (seen.TryGetValue(h, out last) ? last.x : float.NaN, x, h.transform.localScale.x);
            }
            // The loop stops once the crew has finished and leaving is allowed again, after at
            // most 3000 frames.
            return scene.local.canLeave;
        }, 3000));
        // Proves the facing check ran at least once and did not pass for lack of still frames.
        Assert.True(stillFrames > 0);
        Assert.InRange(Hold().CountAmount("res_wood"), 2, 5);
        // Scouting gives the captain 50 experience, compared to 3 decimal places.
        Assert.Equal(50, s.captain.captainExp.getExp(), 3);

        // Scouted once: the next day the forest asks for axes.
        s.dailyActionTaken = false;
        scene.OpenMenu("ixnenex_forest");
        Assert.Equal(new[] { T("cancel_interaction") }, scene.Options());
        // Once the forest is scouted, it wants axes, so without them only cancel and the
        // missing-module label remain.
        Assert.Equal(new[] { ModuleMissing(Addon.AXES) }, Labels());
    }

    [Fact]
    public void ChoppingWearsTheAxesOncePerDayAndWornOutAxesBreakAndAreRemoved()
    {
        IslandScene scene = Visit(IslandMapStruct.IslandType.Forest);
        GameSession s = Profile.getInstance().activeSession;
        s.currentMap.islands[s.islandId].tiles[0].buildingFlags.Add(SCOUTED);
        ShipData ship = s.getPlayerShip();
        // Slot 0 holds axes at durability 0.5.
        ship.addonSlots[0] = new ShipData.ShipAddonSlot(Addon.AXES, 0.5f);

        scene.OpenMenu("ixnenex_forest");
        scene.Press(T("start_lumberjacking"));
        Assert.True(IslandScene.MenusClosed());
        // One day of chopping wears them from 0.5 to 0.16, compared to 4 decimal places, and shows
        // no toast.
        Assert.Equal(0.16f, ship.addonSlots[0].durability, 4);
        Assert.Equal("", IslandScene.Toast());
        Assert.True(EngineLoop.RunUntil(() => scene.local.canLeave, 3000));
        // Four trips of one or two logs each.
        Assert.InRange(Hold().CountAmount("res_wood"), 4, 8);

        scene.OpenMenu("ixnenex_forest");
        Assert.Equal(new[] { T("cancel_interaction") }, scene.Options());
        // Once the day's action is spent, only the come-back-tomorrow label is left.
        Assert.Equal(new[] { T("come_back_tomorrow") }, Labels());
        scene.Press(T("cancel_interaction"));
        Assert.True(IslandScene.MenusClosed());

        s.dailyActionTaken = false;
        scene.OpenMenu("ixnenex_forest");
        scene.Press(T("start_lumberjacking"));
        Assert.True(IslandScene.MenusClosed());
        // The next day's wear breaks the 0.16 axes. A toast names them and they leave the slot,
        // but the crew still chops that day.
        Assert.Equal(string.Format(T("module_broke"), T("addon_axes")), IslandScene.Toast());
        Assert.False(ship.hasAddon(Addon.AXES));
        Assert.True(EngineLoop.RunUntil(() => scene.local.canLeave, 3000));
        // The total over both days, counting the first day's 4 to 8 logs.
        Assert.InRange(Hold().CountAmount("res_wood"), 8, 16);
    }

    [Fact]
    public void EachSiteNamesItsFirstModuleAndOffersItsWorkWithAnyModuleItTakes()
    {
        TestHost.Fresh();
        ShipData ship = IslandScene.Session().getPlayerShip();
        (string type, string work, Addon first, Addon other)[] sites =
        {
            ("ixnenex_forest", "start_lumberjacking", Addon.AXES, Addon.AXES),
            ("ixnenex_apples", "start_gathering_apples", Addon.BASKETS, Addon.BASKETS),
            ("ixnenex_sandpit", "start_digging", Addon.SHOVELS, Addon.SHOVELS),
            ("ixnenex_stone", "start_mining_stone", Addon.IRON_PICKAXES, Addon.STURDY_PICKAXES),
            ("ixnenex_iron", "start_mining_iron", Addon.IRON_PICKAXES, Addon.STEEL_PICKAXES),
            ("ixnenex_gems", "start_mining_gems", Addon.STEEL_PICKAXES, Addon.STURDY_PICKAXES),
        };
        // Without a module the label names the site's first one; mines take any of their pickaxes.
        foreach (var site in sites)
        {
            // Each site is a fresh tile flagged as scouted, so its processor reports module
            // requirements rather than scouting.
            IslandTileStruct tile = new IslandTileStruct(site.type, 0, 0, 0);
            tile.buildingFlags.Add(SCOUTED);
            BuildingProcessor.BuildingInteractor processor = BuildingProcessorFactory.GetTileProcessor(tile);
            // An empty slot 0 gives the missing-module label naming the first module. A
            // full-durability alternative module gives the work option.
            ship.addonSlots[0] = new ShipData.ShipAddonSlot(Addon.NONE, 0);
            Assert.Equal(new[] { "label " + ModuleMissing(site.first) }, Describe(processor));
            ship.addonSlots[0] = new ShipData.ShipAddonSlot(site.other, 1);
            Assert.Equal(new[] { T(site.work) }, Describe(processor));
        }
    }

    [Fact]
    public void ScoutingAndGatheringWaitForTheNextDayAndForRoomInTheHold()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        s.getPlayerShip().addonSlots[0] = new ShipData.ShipAddonSlot(Addon.SHOVELS, 1);
        IslandTileStruct scouted = new IslandTileStruct("ixnenex_sandpit", 0, 0, 0);
        scouted.buildingFlags.Add(SCOUTED);
        // The unflagged tile still needs scouting, while the flagged one offers digging with the
        // shovels fitted.
        BuildingProcessor.BuildingInteractor scout = BuildingProcessorFactory.GetTileProcessor(new IslandTileStruct("ixnenex_sandpit", 0, 0, 0));
        BuildingProcessor.BuildingInteractor dig = BuildingProcessorFactory.GetTileProcessor(scouted);
        Assert.Equal(new[] { T("scout_gather_resources") }, Describe(scout));

        // Once the day's action is taken, both the scout and the dig processors show only the
        // come-back-tomorrow label.
        s.dailyActionTaken = true;
        Assert.Equal(new[] { "label " + T("come_back_tomorrow") }, Describe(scout));
        Assert.Equal(new[] { "label " + T("come_back_tomorrow") }, Describe(dig));

        s.dailyActionTaken = false;
        ResourceContainer hold = s.getPlayerShip().mainShipContainer;
        while (hold.CanAddItemAmount("res_sand", 1, ResourceLoader.GetMaxStackSize("res_sand")) > 0) hold.Add("res_stone", 1, 1);
        Assert.Equal(new[] { "label " + T("storage_full") }, Describe(scout));
        Assert.Equal(new[] { "label " + T("storage_full") }, Describe(dig));
    }

    /// <summary>
    /// The "label " prefix marks options that cannot be pressed, so labels and actions are compared
    /// in one string array.
    /// </summary>
    private static string[] Describe(BuildingProcessor.BuildingInteractor processor) =>
        processor.getBuildingOptions().options.Select(o => (o.blankText ? "label " : "") + o.name).ToArray();
}
