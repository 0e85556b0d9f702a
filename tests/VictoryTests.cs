// Reaching the goal opens the victory menu, which leads back to the main menu
// (defeat: tests/GameTimeTests.cs).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class VictoryTests
{
    /// <summary>
    /// Reads the private static achievements set of SteamUserStats by reflection. The tests clear
    /// it after the new game, so it then holds only what the test unlocks.
    /// </summary>
    private static HashSet<string> SteamAchievements() => (HashSet<string>)typeof(Steamworks.SteamUserStats)
        .GetField("achievements", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    /// <summary>
    /// The victory menu counts as shown once it is interactable.
    /// </summary>
    private static bool VictoryShown() => Object.FindObjectOfType<MajorGameEvents>().victoryMenu.interactable;

    [Fact]
    public void GoldReachingTheGoalOpensTheVictoryMenuWhoseReturnEndsTheGoalAtTheMainMenu()
    {
        TestHost.Fresh();
        GameSession s = WorldMapScene.NewGame(new GatherGoldWincondition(1000));
        SteamAchievements().Clear();
        IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        Wincondition goal = s.currentMap.gamemodeSettings.wincondition;
        // Progress starts at 150, and adding 900 gold raises it at once to 1050, past the target
        // of 1000.
        Assert.Equal(150, goal.progress);

        s.resources.ChangeMoneyBy(900);
        Assert.Equal(1050, goal.progress);
        EngineLoop.RunFrames(60);
        // The menu is not up 60 frames after the goal is reached but is up within 120 more, so it
        // appears between 60 and 180 frames after.
        Assert.False(VictoryShown());
        Assert.True(EngineLoop.RunUntil(() => VictoryShown(), 120));
        Assert.Contains("achievement_got_rich", SteamAchievements());

        VictoryMenu victory = Object.FindObjectOfType<VictoryMenu>();
        victory.BackToMenu();
        // triggered is still false when BackToMenu returns and is set only by the time the main
        // menu scene is active.
        Assert.False(goal.triggered);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenuScene", 120));
        Assert.True(goal.triggered);
        // After the profile is forgotten, slot 0's session still has the goal triggered, which
        // shows the flag was saved.
        TestHost.ForgetProfile();
        Assert.True(Profile.getInstance().sessions[0].currentMap.gamemodeSettings.wincondition.triggered);
    }

    [Fact]
    public void EachGoalGivesItsOwnAchievementAndAGoalAlreadyWonOpensNoMenu()
    {
        (Wincondition goal, string achievement)[] cases =
        {
            (new FeedTheMonsterCondition(100), "achievement_fish_god_fed"),
            (new BuildLighthouseWincondition(5), null),
            (new GatherGoldWincondition(1000) { triggered = true }, null),
        };
        // Each case starts from a fresh host and a new game holding that case's goal.
        foreach ((Wincondition goal, string achievement) in cases)
        {
            TestHost.Fresh();
            WorldMapScene.NewGame(goal);
            SteamAchievements().Clear();
            IslandScene.Load(tutorialOver: true);
            EngineLoop.Frame();
            // Progress jumps straight to the target rather than being earned.
            goal.SetProgress(goal.targetProgress);
            EngineLoop.RunFrames(180);
            // triggered is only set on the way to the main menu, so here it keeps its starting
            // value. The menu opens for the two fresh goals and stays closed for the one already
            // won.
            Assert.Equal(!goal.triggered, VictoryShown());
            // The whole set is compared: only the case's own achievement, so none for the
            // lighthouse or for a goal already won.
            Assert.Equal(achievement == null ? new string[0] : new[] { achievement }, SteamAchievements());
        }
    }
}
