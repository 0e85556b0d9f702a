/*
 * Checks that the pause menu stops time as soon as it is shown and ignores Continue while it
 * slides in. Time scale returns to 1 only after the menu has closed, and Quit loads the main menu
 * with time running again.
 */
using UnityEngine;
using Xunit;

public class PauseTests
{
    [Fact]
    public void PauseStopsTimeAtOnceAndContinueRestartsItOnceTheMenuHasClosed()
    {
        TestHost.Fresh();
        PauseMenu pause = MenuScenes.PauseMenu();
        pause.Show();
        Assert.Equal(0f, Time.timeScale);

        // Ignored while the menu slides in.
        pause.Continue();
        Assert.True(EngineLoop.RunUntil(() => MenuScenes.IsOpen(pause.menu), 60));
        Assert.Equal(0f, Time.timeScale);

        // Continue is now accepted, yet time stays stopped until the menu finishes closing.
        pause.Continue();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(EngineLoop.RunUntil(() => Time.timeScale == 1f, 60));
        Assert.False(MenuManager.currentManager.hasMenuOpen());
        Assert.False(pause.gameObject.activeInHierarchy);
    }

    [Fact]
    public void QuitFromPauseRestoresTimeAndLoadsTheMainMenu()
    {
        TestHost.Fresh();
        PauseMenu pause = MenuScenes.PauseMenu();
        pause.Show();
        Assert.True(EngineLoop.RunUntil(() => MenuScenes.IsOpen(pause.menu), 60));

        pause.Quit();
        Assert.True(EngineLoop.RunUntil(() => MenuScenes.SceneIs("MainMenuScene"), 120));
        Assert.Equal(1f, Time.timeScale);
    }
}
