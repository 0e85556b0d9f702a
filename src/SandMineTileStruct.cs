using UnityEngine;

/// <summary>
/// This contains the data for a SandMine Tile
/// </summary>
public class SandMineTileStruct : IslandTileStruct
{
    public SandMineTileStruct() : base() { }

    /// <summary>
    /// Creates a sand mine tile
    /// </summary>
    /// <param name="_buildingType"></param>
    /// <param name="_buildingLevel"></param>
    /// <param name="_islandId"></param>
    public SandMineTileStruct(string _buildingType, int _buildingLevel, int _islandId) : base(_buildingType, _buildingLevel, _islandId, 2)
    {
    }

    /// <summary>
    /// Produce the resources
    /// </summary>
    /// <param name="dayNum"></param>
    public override void NewDay(int dayNum)
    {
        if (canOperate())
        {
            // Sand yields triple the level-based amount; the supervisor bonus adds only 1, e.g. a
            // level 1 mine makes 6 or 7.
            int extra = 0;
            if (Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.MINE_SUPERVISOR_SKILL_ID].level > 0 &&
                Random.Range(0.0f, 1.0f) < Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.MINE_SUPERVISOR_SKILL_ID].getPercentageBasedOnLevelEffects())
            {
                extra = 1;
            }
            ProduceResource("res_sand", ((buildingLevel + 1) * 3) + extra, true);
        }
    }
}
