/// <summary>
/// Simple accumulation to targed.
/// </summary>
public class GatherGoldWincondition : Wincondition
{
    public GatherGoldWincondition(int targetAmount) : base(ConditionType.GET_RICH, targetAmount)
    {
    }

    public override string getProgress(GameSession session)
    {
        if (triggered)
        {
            // The done text shows the target, not the actual amount gathered.
            return string.Format(TranslationHandler.Translate("gold_goal_progress_done"), targetProgress);
        }
        return string.Format(TranslationHandler.Translate("gold_goal_progress"), progress, targetProgress);
    }
}
