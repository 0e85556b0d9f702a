/*
 * A gold accumulation goal. The base class compares progress with targetProgress, and getProgress
 * shows either the reached target or the current and target amounts.
 */
using System.Collections.Generic;

/// <summary>
/// Simple accumulation to targed.
/// </summary>
public class GatherGoldWincondition : Wincondition
{
    public GatherGoldWincondition(int targetAmount) : base(ConditionType.GET_RICH, targetAmount)
    {
    }

    /// <summary>
    /// The length table runs 2500, 5000, 10000, 20000, each double the last. This constructor does
    /// not set targetProgress.
    /// </summary>
    public GatherGoldWincondition() : base(ConditionType.GET_RICH, new List<KeyValuePair<ConditionLength, int>> {
        new KeyValuePair<ConditionLength, int>(ConditionLength.SHORT, 2500), new KeyValuePair<ConditionLength, int>(ConditionLength.MEDIUM, 5000),
        new KeyValuePair<ConditionLength, int>(ConditionLength.LONG, 10000), new KeyValuePair<ConditionLength, int>(ConditionLength.VERY_LONG, 20000) })
    {
    }

    public override string getProgress(GameSession session)
    {
        if (triggered)
        {
            return string.Format(TranslationHandler.Translate("gold_goal_progress_done"), targetProgress);
        }
        return string.Format(TranslationHandler.Translate("gold_goal_progress"), progress, targetProgress);
    }
}
