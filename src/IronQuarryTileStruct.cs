/*
 * An iron quarry tile. On each new day it can operate, it produces iron equal to its level plus
 * one, with a chance of one more.
 */
using UnityEngine;

/// <summary>
/// Produces iron.
/// </summary>
public class IronQuarryTileStruct : IslandTileStruct
{
    public IronQuarryTileStruct() : base() { }

    /// <summary>
    /// Constructor for new tiles
    /// </summary>
    /// <param name="_buildingType">type</param>
    /// <param name="_buildingLevel">level</param>
    /// <param name="_islandId">island id</param>
    public IronQuarryTileStruct(string _buildingType, int _buildingLevel, int _islandId) : base(_buildingType, _buildingLevel, _islandId, 3)
    {
    }

    public override void NewDay(int dayNum)
    {
        if (canOperate())
        {
            int extra = 0;
            // The bonus needs the mine supervisor skill above level zero and a random roll between
            // 0 and 1 below its level-based percentage. For example, a level 2 quarry yields 3
            // iron, or 4 when the roll hits.
            if (Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.MINE_SUPERVISOR_SKILL_ID].level > 0 &&
                Random.Range(0.0f, 1.0f) < Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.MINE_SUPERVISOR_SKILL_ID].getPercentageBasedOnLevelEffects())
            {
                extra = 1;
            }
            ProduceResource("res_iron", buildingLevel + 1 + extra, true);
        }
    }
}
