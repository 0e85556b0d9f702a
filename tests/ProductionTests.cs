/*
 * Tests daily production on a player island built by IslandScene.Own. Lumberjack output depends on
 * its staff, the lumbermill converts stored wood while it is switched on, and the baker skill
 * raises the oven's output. Each test connects the map with ConnectToTimeEvents and then advances
 * the session timer day by day.
 */
using UnityEngine;
using Xunit;

public class ProductionTests
{
    /// <summary>A day passes on the world map, whose map listens to the day timer and to production.</summary>
    private static void NextDay(GameSession s) => s.timer.Advance(InGameTimer.SECONDS_IN_A_DAY + 0.01f);

    private static ResourceContainer Storage(IslandMapStruct island) =>
        ((StorageTileStruct)island.GetFirstTileWithType("ixnenex_storage")).inventory;

    [Fact]
    public void AStaffedLumberjackStoresItsDailyWoodOnItsIsland()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandMapStruct island = IslandScene.Own(IslandMapStruct.IslandType.Forest, "ixnenex_storage", "ixnenex_lumberjack");
        s.currentMap.ConnectToTimeEvents();
        island.tiles[2].peopleAssigned = 1;
        // NextDay advances 0.01 seconds beyond a full day, so the day boundary is passed rather
        // than merely reached.
        NextDay(s);
        // With one worker the lumberjack stores no wood, and with two it stores one wood a day.
        Assert.Equal(0, Storage(island).CountAmount("res_wood"));

        island.tiles[2].peopleAssigned = 2;
        NextDay(s);
        Assert.Equal(1, Storage(island).CountAmount("res_wood"));
    }

    [Fact]
    public void ALumbermillSwitchedOnInItsMenuTurnsStoredWoodIntoLumberDaily()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandMapStruct island = IslandScene.Own(IslandMapStruct.IslandType.Forest, "ixnenex_storage", "ixnenex_lumberjack", "ixnenex_lumbermill");
        island.tiles[3].peopleAssigned = 2;
        Storage(island).Add("res_wood", 3, 20);
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        s.currentMap.ConnectToTimeEvents();
        string status = TranslationHandler.Translate("lumber_production_status");

        scene.OpenMenu("ixnenex_lumbermill");
        // The button text shows the current state, so pressing the one that reads on switches the
        // mill off and the day converts nothing.
        scene.Press(string.Format(status, TranslationHandler.Translate("on")));
        NextDay(s);
        Assert.Equal((3, 0), (Storage(island).CountAmount("res_wood"), Storage(island).CountAmount("res_lumber")));

        scene.Press(string.Format(status, TranslationHandler.Translate("off")));
        NextDay(s);
        // Switched on, the mill turns one wood into two lumber, so 3 wood and 0 lumber become 2
        // and 2.
        Assert.Equal((2, 2), (Storage(island).CountAmount("res_wood"), Storage(island).CountAmount("res_lumber")));
    }

    [Fact]
    public void TheBakersBonusAddsBreadAndNeverWheat()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandMapStruct island = IslandScene.Own(IslandMapStruct.IslandType.Forest, "ixnenex_storage", "ixnenex_oven");
        island.tiles[2].peopleAssigned = 2;
        s.captain.gameSkills.availableSkills[GameSkills.BAKER_SKILL_ID].level = 1;
        s.currentMap.ConnectToTimeEvents();
        ResourceContainer storage = Storage(island);
        bool bonusSeen = false;
        for (int day = 0; day < 30; day++)
        {
            int bread = storage.CountAmount("res_bread");
            storage.Add("res_wheat", 5, 30);
            NextDay(s);
            // All five wheat added each day are gone by the next day. Each day bakes 2 bread, or 4
            // when the bonus fires, and 30 days are run so that at least one bonus is seen.
            Assert.Equal(0, storage.CountAmount("res_wheat"));
            int baked = storage.CountAmount("res_bread") - bread;
            Assert.Contains(baked, new[] { 2, 4 });
            bonusSeen |= baked == 4;
        }
        Assert.True(bonusSeen);
    }
}
