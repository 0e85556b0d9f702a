/*
 * A stone quarry tile that produces stone on each day it can operate. Output is the building level
 * plus one, plus one more on a mine supervisor bonus.
 */
using UnityEngine;

/// <summary>
/// Produces stone
/// </summary>
public class StoneQuarryTileStruct : IslandTileStruct
{
    public StoneQuarryTileStruct() : base() { }

    /// <summary>
    /// Constructor for new tiles
    /// </summary>
    /// <param name="_buildingType">type</param>
    /// <param name="_buildingLevel">level</param>
    /// <param name="_islandId">island id</param>
    public StoneQuarryTileStruct(string _buildingType, int _buildingLevel, int _islandId) : base(_buildingType, _buildingLevel, _islandId, 2)
    {
    }

    public override void NewDay(int dayNum)
    {
        if (canOperate())
        {
            int extra = 0;
            // The bonus applies only when the skill level is above zero and a new roll between 0
            // and 1 lands under the skill's percentage. A level 0 quarry gives 1 stone, or 2 with
            // the bonus.
            if (Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.MINE_SUPERVISOR_SKILL_ID].level > 0 &&
                Random.Range(0.0f, 1.0f) < Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.MINE_SUPERVISOR_SKILL_ID].getPercentageBasedOnLevelEffects())
            {
                extra = 1;
            }
            ProduceResource("res_stone", buildingLevel + 1 + extra, true);
        }
    }
}
