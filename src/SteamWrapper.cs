/*
 * Wraps Steam user stats and achievements. The constructor registers a callback and requests the
 * current stats. When Steam answers, the callback reads each named integer stat into a local
 * table. UnlockAchievement translates a game achievement type into its Steam name, sets it and
 * stores the change.
 */
using System.Collections.Generic;
using UnityEngine;

using Steamworks;

public class SteamWrapper
{
    protected Callback<UserStatsReceived_t> m_UserStatReceived;
    private bool m_bRequestedStats;
    private bool m_bUserStatsReceived;

    private Dictionary<string, int> INT_STAT_VALUES = new Dictionary<string, int>()
    {
        { "stat_systems", 0 },
        { "stat_bosses_destroyed", 0 },
        { "stat_candy", 0 },
        { "stat_meteors_crushed", 0 },
    };

    private float tLastStatUpdate;
    private const float STAT_UPDATE_INTERVAL = 60F;

    private static readonly Dictionary<AchievementWrapper.AType, string> UNLOCKABLE_STEAM_ACHIEVEMENTS = new Dictionary<AchievementWrapper.AType, string>()
    {
        { AchievementWrapper.AType.FEED_FISH_GOD, "achievement_fish_god_fed" },
        { AchievementWrapper.AType.GET_RICH, "achievement_got_rich" },
        { AchievementWrapper.AType.FIND_GIANT_ISLAND, "achievement_giants_found" },
        { AchievementWrapper.AType.BOUGHT_AN_ISLAND, "achievement_island_bought" },
        { AchievementWrapper.AType.INVESTED_INTO_BANK, "achievement_bank_invested" },
        { AchievementWrapper.AType.BOUGHT_A_SHIP, "achievement_ship_bought" },
        { AchievementWrapper.AType.FUELED_A_SHIP, "achievement_ship_fueled" },
        { AchievementWrapper.AType.COMPLETED_A_QUEST, "achievement_quest_completed" },
        { AchievementWrapper.AType.TOO_BIG_TO_FAIL, "achievement_too_big_to_fail" },
    };

    public SteamWrapper()
    {
        m_bUserStatsReceived = false;
        // The handle is kept in a field so the registration lasts as long as the wrapper does.
        m_UserStatReceived = Callback<UserStatsReceived_t>.Create(OnStatReceived);
        m_bRequestedStats = SteamUserStats.RequestCurrentStats();
    }

    private void OnStatReceived(UserStatsReceived_t pCallback)
    {
        m_bUserStatsReceived = true;

        // The keys are copied first, because writing dictionary values while enumerating its Keys
        // would invalidate the enumeration.
        List<string> statKeys = new List<string>();
        foreach (string key in INT_STAT_VALUES.Keys)
        {
            statKeys.Add(key);
        }

        foreach (string key in statKeys)
        {
            int value = 0;
            if (SteamUserStats.GetStat(key, out value))
            {
                // The fetched value is added onto the entry, which starts at 0. A stat whose
                // GetStat fails keeps its previous value.
                INT_STAT_VALUES[key] += value;
            }
        }
    }

    public void UnlockAchievement(AchievementWrapper.AType unlockedAchievement)
    {
        // Achievement types with no Steam name are ignored.
        if (UNLOCKABLE_STEAM_ACHIEVEMENTS.ContainsKey(unlockedAchievement))
        {
            if (SteamUserStats.SetAchievement(UNLOCKABLE_STEAM_ACHIEVEMENTS[unlockedAchievement]))
            {
                // Stats are stored only after SetAchievement succeeds, which sends the newly set
                // achievement to Steam.
                SteamUserStats.StoreStats();
            }
        }
    }
}
