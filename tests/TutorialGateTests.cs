/*
 * Checks that during the tutorial a tapped island building opens its menu only when the current
 * step points to it, and otherwise shows a translated toast. It also checks that leaving for the
 * world map waits for the quest step and, with an empty tank, for fuel. Click writes the step
 * straight onto the active session, opens the building's menu and runs 30 frames. It then returns
 * "open", or the toast text when no menu opened.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Step = GameSession.TUTORIAL_STEP;

public class TutorialGateTests
{
    /// <summary>Clicks the building at that tutorial step: "open" when its menu opens, else the toast shown.</summary>
    private static string Click(IslandScene scene, Step step, string building)
    {
        Profile.getInstance().activeSession.tutorialStep = step;
        scene.Icon(building).ShowMenu();
        EngineLoop.RunFrames(30);
        // No open menu after 30 frames means the gate refused the click and left a toast.
        if (!MenuManager.currentManager.hasMenuOpen()) return IslandScene.Toast();
        // Closing without the callback and then reporting the menus closed means the next Click
        // starts with no menu open, so each call checks just its own building.
        BuildingInteractionMenu.activeMenu.CloseMenuNoCallback();
        IslandScene.MenusClosed();
        return "open";
    }

    [Fact]
    public void EachTutorialStepOpensOnlyTheBuildingItPointsTo()
    {
        TestHost.Fresh();
        // The scene loads with the tutorial over, and each Click then sets the step it needs.
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        Assert.Equal("open", Click(scene, Step.FUEL_THE_SHIP_WAIT, "ixnenex_fueldepot"));
        Assert.Equal(TranslationHandler.Translate("fuel_the_ship_first"), Click(scene, Step.GET_GUILD_TASK, "ixnenex_tradepost"));
        Assert.Equal("open", Click(scene, Step.GET_GUILD_TASK_WAIT, "ixnenex_tradeguild"));
        // The step that opens the trade guild still refuses the fuel depot.
        Assert.Equal(TranslationHandler.Translate("get_the_guild_task_first"), Click(scene, Step.GET_GUILD_TASK_WAIT, "ixnenex_fueldepot"));
        Assert.Equal("open", Click(scene, Step.GOT_GUILD_TASK, "ixnenex_fueldepot"));
        Assert.Equal("open", Click(scene, Step.VISIT_MARKET, "ixnenex_tradepost"));
        Assert.Equal(TranslationHandler.Translate("purchase_wood_at_the_trade_post"), Click(scene, Step.VISIT_MARKET, "ixnenex_tradeguild"));
        Assert.Equal("open", Click(scene, Step.COMPLETE_QUEST, "ixnenex_tradeguild"));
    }

    [Fact]
    public void LeavingWaitsForTheUnclesTaskAndFuelWhereADepotIs()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        s.tutorialStep = Step.VISIT_MARKET;
        scene.controls.BackToNavigation();
        // Before COMPLETE_QUEST, the request to leave is refused with a toast.
        Assert.Equal(TranslationHandler.Translate("complete_uncles_task_first"), IslandScene.Toast());

        s.tutorialStep = Step.COMPLETE_QUEST;
        s.getPlayerShip().currentFuel = 0;
        scene.controls.BackToNavigation();
        Assert.Equal(TranslationHandler.Translate("refuel_first"), IslandScene.Toast());
        // Sixty frames after the refusal the world map scene has still not loaded.
        EngineLoop.RunFrames(60);
        Assert.NotEqual("NavigationScene", SceneManager.GetActiveScene().name);

        s.getPlayerShip().currentFuel = 1;
        scene.controls.BackToNavigation();
        // With one unit of fuel the same request switches scenes within 120 frames.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "NavigationScene", 120));
    }
}
