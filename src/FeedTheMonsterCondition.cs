/*
 * Tracks feeding the monster. Progress counts food delivered toward targetProgress. getProgress
 * reads the first island that has the monster building and shows a direction from the capital
 * until that island is visited, then a fed/target count, and a done text once triggered.
 * GetTargetIslandId returns that island's id, or -1.
 */
using System.Collections.Generic;

/// <summary>
/// Objective to feed the monster on its island.
/// </summary>
public class FeedTheMonsterCondition : Wincondition
{
    public const string FEED_CHANNEL = "monster";
    public const string FEED_MESSAGE_KEY = "apples";

    public const int APPLE_AMOUNT = 0; //For progress

    public FeedTheMonsterCondition(int targetAmount) : base(ConditionType.FEED_THE_MONSTER, targetAmount)
    {
    }

    /// <summary>
    /// Passes the length table to the base, which stores it in conditionTypes and leaves
    /// targetProgress at 0. The amounts double at each step: 100, 200, 400, 800.
    /// </summary>
    public FeedTheMonsterCondition() : base(ConditionType.FEED_THE_MONSTER, new List<KeyValuePair<ConditionLength, int>> {
        new KeyValuePair<ConditionLength, int>(ConditionLength.SHORT, 100), new KeyValuePair<ConditionLength, int>(ConditionLength.MEDIUM, 200),
        new KeyValuePair<ConditionLength, int>(ConditionLength.LONG, 400), new KeyValuePair<ConditionLength, int>(ConditionLength.VERY_LONG, 800) })
    {
    }

    public override string getProgress(GameSession session)
    {
        List<IslandMapStruct> islandsWithMonster = session.currentMap.getIslandsWithBuilding("ixnenex_hugefish");
        if (islandsWithMonster.Count > 0)
        {
            if (triggered)
            {
                return TranslationHandler.Translate("fish_goal_progress_done");
            }

            // Unlike the lighthouse text, this visited form shows only the counts and no island
            // name.
            if (islandsWithMonster[0].visited)
                return string.Format(TranslationHandler.Translate("fish_goal_progress"), progress, targetProgress);
            else
                return string.Format(TranslationHandler.Translate("find_god_island_progress"), session.currentMap.capitalIsland.RelativePositionOfOtherCoordinatesAgainstThisIsle(
                    islandsWithMonster[0].mapPos.x, islandsWithMonster[0].mapPos.y));
        }
        else
        {
            return "Not found";
        }
    }

    public override int GetTargetIslandId(GameSession session)
    {
        List<IslandMapStruct> islandsWithMonster = session.currentMap.getIslandsWithBuilding("ixnenex_hugefish");
        if (islandsWithMonster != null && islandsWithMonster.Count > 0)
        {
            return islandsWithMonster[0].islandId;
        }
        // Returned when the map has no monster island.
        return -1;
    }
}
