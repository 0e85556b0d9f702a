using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AchievementTests
{
    /// <summary>What Steam holds as unlocked (the stand-in keeps it to itself, as Steam's servers do).</summary>
    private static HashSet<string> SteamAchievements() => (HashSet<string>)typeof(Steamworks.SteamUserStats)
        .GetField("achievements", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    [Fact]
    public void CompletingAnAchievementUnlocksItsSteamAchievementAndWithoutSteamDoesNothing()
    {
        TestHost.Fresh();
        Host.LoadResourceTable(Host.Inactive("ResourceLoader")).gameObject.SetActive(true);
        // The set is static, so it is emptied here before anything is unlocked.
        SteamAchievements().Clear();
        Profile p = Profile.getInstance();
        Assert.NotNull(p.steamWrapper);

        AchievementWrapper.Complete(AchievementWrapper.AType.INVESTED_INTO_BANK);
        Assert.Equal(new[] { "achievement_bank_invested" }, SteamAchievements());

        p.steamWrapper = null;
        AchievementWrapper.Complete(AchievementWrapper.AType.GET_RICH);
        Assert.Equal(new[] { "achievement_bank_invested" }, SteamAchievements());
    }
}
