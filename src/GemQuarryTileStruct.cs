using UnityEngine;

/// <summary>
/// Produces gem
/// </summary>
public class GemQuarryTileStruct : IslandTileStruct
{
    public GemQuarryTileStruct() : base() { }

    /// <summary>
    /// Creates a gem quarry tilke
    /// </summary>
    /// <param name="_buildingType"></param>
    /// <param name="_buildingLevel"></param>
    /// <param name="_islandId"></param>
    public GemQuarryTileStruct(string _buildingType, int _buildingLevel, int _islandId) : base(_buildingType, _buildingLevel, _islandId, 4)
    {
    }

    /// <summary>
    /// Produce the resources
    /// </summary>
    /// <param name="dayNum"></param>
    public override void NewDay(int dayNum)
    {
        // Yield is level + 1, plus 1 on a successful mine supervisor roll: a level 1 quarry makes
        // 2 or 3 gems.
        if (canOperate())
        {
            int extra = 0;
            if (Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.MINE_SUPERVISOR_SKILL_ID].level > 0 &&
                Random.Range(0.0f, 1.0f) < Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.MINE_SUPERVISOR_SKILL_ID].getPercentageBasedOnLevelEffects())
            {
                extra = 1;
            }
            ProduceResource("res_gem", buildingLevel + 1 + extra, true);
        }
    }
}
