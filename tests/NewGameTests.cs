/*
 * Drives the new-game flow from the menus to the world map. Selecting a session on a fresh main
 * menu starts slot 0 with the tutorial and the lighthouse goal. The mode setup menu for a slot
 * cycles goal types, lengths and the tutorial flag, and StartGame then builds that slot's session.
 * Each run waits up to 180 frames for MapScene to load.
 */
using System;
using UnityEngine;
using Xunit;

public class NewGameTests
{
    [Fact]
    public void FirstGameStartsSlotZeroWithTheLighthouseGoalAndTheTutorial()
    {
        TestHost.Fresh();
        MainMenuScene scene = MenuScenes.OpenMainMenu();
        Assert.False(Profile.getInstance().startedFirstGame);

        scene.SelectSession();
        Assert.True(EngineLoop.RunUntil(() => MenuScenes.SceneIs("MapScene"), 180));

        Profile p = Profile.getInstance();
        Assert.True(p.startedFirstGame);
        Assert.Same(p.sessions[0], p.activeSession);
        Assert.True(p.activeSession.gameStarted);
        Assert.Equal(GameSession.TUTORIAL_STEP.START_SHOW_INTRO, p.activeSession.tutorialStep);
        Wincondition goal = p.activeSession.currentMap.gamemodeSettings.wincondition;
        Assert.Equal(Wincondition.ConditionType.BUILD_A_LIGHTHOUSE, goal.conditionType);
        // The lighthouse goal has a target of 5, and a lighthouse building is already placed on
        // some island of the new map.
        Assert.Equal(5, goal.targetProgress);
        Assert.NotEmpty(p.activeSession.currentMap.getIslandsWithBuilding("ixnenex_lighthouse"));
    }

    private static string T(string key) => TranslationHandler.Translate(key);

    [Fact]
    public void ModeSetupShowsEachModeAndItsLengthsAndCyclesBothWaysOnEachRow()
    {
        TestHost.Fresh();
        ModeSetupMenu m = MenuScenes.OpenModeSetup(1);
        Assert.Equal(1, m.activeGameIndex);
        // Checks three texts together: the mode name, its length ("-" for the lighthouse, which
        // offers no length choice) and the description, which is formatted with the length where
        // the mode has one.
        void Shows(string type, string length, string description)
        {
            Assert.Equal(T(type), m.modeTypeText.text);
            Assert.Equal(length, m.modeLengthText.text);
            Assert.Equal(description, m.modeDescription.text);
        }
        Shows("objective_lighthouse_name", "-", T("objective_lighthouse"));
        // The lighthouse has no lengths, so swapping the length leaves every text as it was.
        m.SwapLength();
        Shows("objective_lighthouse_name", "-", T("objective_lighthouse"));

        // Row 0: the mode, wrapping both ways.
        m.OnRight();
        Shows("objective_fish_name", "100", string.Format(T("objective_fish"), 100));
        m.OnRight();
        Shows("objective_gold_name", "2500", string.Format(T("objective_gold"), 2500));
        m.OnRight();
        Shows("objective_none", T("length_infinite"), T("sandbox_mode_description"));
        m.OnRight();
        Shows("objective_lighthouse_name", "-", T("objective_lighthouse"));
        // Left from the lighthouse wraps back to sandbox, and the next left lands on gold, whose
        // lengths the row below cycles.
        m.OnLeft();
        Shows("objective_none", T("length_infinite"), T("sandbox_mode_description"));
        m.OnLeft();

        // Row 1: the length, wrapping both ways.
        m.menu.GoDown();
        // Gold's lengths wrap as well: left from the first length, 2500, reaches the last, 20000.
        m.OnLeft();
        Assert.Equal("20000", m.modeLengthText.text);
        m.OnRight();
        Assert.Equal("2500", m.modeLengthText.text);
        m.OnRight();
        Shows("objective_gold_name", "5000", string.Format(T("objective_gold"), 5000));

        // Row 2: the tutorial, off unless chosen.
        m.menu.GoDown();
        Assert.Equal(string.Format(T("game_replay_tutorial"), T("no")), m.tutorialText.text);
        m.OnRight();
        Assert.Equal(string.Format(T("game_replay_tutorial"), T("yes")), m.tutorialText.text);
        m.OnLeft();
        Assert.Equal(string.Format(T("game_replay_tutorial"), T("no")), m.tutorialText.text);
    }

    [Fact]
    public void StartGameMakesTheChosenSlotsSessionWithTheModeLengthAndTutorialChosenThenLoadsTheIsland()
    {
        (Action<ModeSetupMenu> choose, Wincondition.ConditionType type, int target, bool tutorial)[] cases =
        {
            // The lighthouse ignores the length still chosen from another mode.
            (m => { m.SwapMode(); m.SwapLength(); m.SwapLength(); m.SwapModeBack(); m.SwapTutorial(); }, Wincondition.ConditionType.BUILD_A_LIGHTHOUSE, 5, true),
            (m => { m.SwapMode(); m.SwapLength(); }, Wincondition.ConditionType.FEED_THE_MONSTER, 200, false),
            (m => { m.SwapModeBack(); m.SwapModeBack(); m.ReduceLength(); m.SwapTutorial(); }, Wincondition.ConditionType.GET_RICH, 20000, true),
            (m => m.SwapModeBack(), Wincondition.ConditionType.NONE, 0, false),
        };
        // Each case builds a fresh host and slot 2's menu. Case one goes to fish, steps the length
        // twice, returns to the lighthouse and turns the tutorial on, so the target stays 5. Case
        // two takes fish's second length, 200. Case three goes back twice to gold and reduces its
        // first length to wrap to 20000. Case four goes back once to sandbox, whose target is 0.
        foreach (var c in cases)
        {
            TestHost.Fresh();
            ModeSetupMenu menu = MenuScenes.OpenModeSetup(2);
            c.choose(menu);
            menu.StartGame();
            Assert.True(EngineLoop.RunUntil(() => MenuScenes.SceneIs("MapScene"), 180));

            GameSession session = Profile.getInstance().activeSession;
            Assert.Same(Profile.getInstance().sessions[2], session);
            Assert.True(session.gameStarted);
            Assert.Equal(c.type, session.currentMap.gamemodeSettings.wincondition.conditionType);
            Assert.Equal(c.target, session.currentMap.gamemodeSettings.wincondition.targetProgress);
            // A session started without the tutorial goes straight to its final tutorial step.
            Assert.Equal(c.tutorial ? GameSession.TUTORIAL_STEP.START_SHOW_INTRO : GameSession.TUTORIAL_STEP.TUTORIAL_OVER_COMPLETELY, session.tutorialStep);
        }
    }
}
