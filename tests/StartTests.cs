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
        Assert.False(EngineLoop.RunUntil(Host.MainMenuOpen, 120));

        EngineLoop.PressReturn();
        Assert.True(EngineLoop.RunUntil(Host.MainMenuOpen, 600));

        Assert.Equal("MainMenuScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Profile profile = Profile.getInstance();
        Assert.Equal(profile.MAX_SESSIONS, profile.sessions.Length);
        Assert.All(profile.sessions, s => Assert.NotEmpty(s.currentMap.islands));
    }
}
