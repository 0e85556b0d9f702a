/*
 * Tests the path from boot to the main menu and the loading indicator's timing. The boot scene
 * waits for a key press before it opens the main menu, and by then every profile session has been
 * built. The indicator appears at once. A hide that comes soon after a limited show is deferred,
 * and a later show cancels that deferred hide.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootSceneGivenOneKeyPressReachesTheMainMenuWithTheProfileSessionsMade()
    {
        TestHost.Fresh();
        Host.LoadBootScene();
        Assert.True(EngineLoop.RunUntil(() => Host.bootScene.anyButtonPanel.activeInHierarchy, 60));
        // Without a key press the main menu stays closed through 120 frames.
        Assert.False(EngineLoop.RunUntil(Host.MainMenuOpen, 120));

        EngineLoop.PressReturn();
        Assert.True(EngineLoop.RunUntil(Host.MainMenuOpen, 600));

        Assert.Equal("MainMenuScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Profile profile = Profile.getInstance();
        Assert.Equal(profile.MAX_SESSIONS, profile.sessions.Length);
        // Every session's map has at least one island, so all sessions were generated during boot.
        Assert.All(profile.sessions, s => Assert.NotEmpty(s.currentMap.islands));
    }

    [Fact]
    public void TheLoadingIndicatorShowsAtOnceAndALimitedShowingEndsASecondAfterItsLatestShow()
    {
        TestHost.Fresh();
        GameObject canvas = Host.UI("Canvas", null);
        GameObject o = Host.Inactive("LoadingIndicator", canvas);
        LoadingIndicator indicator = o.AddComponent<LoadingIndicator>();
        indicator.parentCanvas = canvas.AddComponent<Canvas>();
        indicator.loadingIcon = Host.UI("Icon", o);
        indicator.loadingText = Host.UI("Text", o).AddComponent<TextMeshProUGUI>();
        o.SetActive(true);

        // The true flag asks for the limited showing, whose hide can be deferred.
        LoadingIndicator.Show("Loading...", true);
        Assert.True(indicator.loadingIcon.activeInHierarchy);
        LoadingIndicator.Hide();
        EngineLoop.RunFrames(30);
        // Shown again before the deferred hide: that hide no longer applies.
        LoadingIndicator.Show("Loading...", true);
        EngineLoop.RunFrames(90);
        // 90 frames after the second show the icon is still visible, so the deferred hide from the
        // first showing was dropped.
        Assert.True(indicator.loadingIcon.activeInHierarchy);
        // More than a second after the show, a hide is immediate.
        LoadingIndicator.Hide();
        Assert.False(indicator.loadingIcon.activeInHierarchy);
    }
}
