/*
 * Forwards an achievement unlock to the profile's Steam wrapper when one exists, and turns any
 * exception into a log line so gameplay continues.
 */
using UnityEngine;
using System;

public class AchievementWrapper {
    public enum AType {
        FEED_FISH_GOD,
        GET_RICH,
        FIND_GIANT_ISLAND,
        BOUGHT_AN_ISLAND,
        INVESTED_INTO_BANK,
        BOUGHT_A_SHIP,
        FUELED_A_SHIP,
        COMPLETED_A_QUEST,
        TOO_BIG_TO_FAIL
    }


    public static void Complete(AType aType) {
        // Without a Steam wrapper the call does nothing.
        try {
            if (Profile.getInstance().steamWrapper != null)
                Profile.getInstance().steamWrapper.UnlockAchievement(aType);
            
        }
        catch (Exception e) {
            Debug.Log("Could not complete achievement "+aType+ "due to error:"+e.Message);
        }
    }
}
