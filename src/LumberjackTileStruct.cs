using UnityEngine;
/// <summary>
/// Uses people to cut wood.
/// </summary>
public class LumberjackTileStruct : IslandTileStruct
{
    public LumberjackTileStruct() : base() { }

    /// <summary>
    /// Constructor for new tiles
    /// </summary>
    /// <param name="_buildingType">type</param>
    /// <param name="_buildingLevel">level</param>
    /// <param name="_islandId">island id</param>
    public LumberjackTileStruct(string _buildingType, int _buildingLevel, int _islandId) : base(_buildingType, _buildingLevel, _islandId, 2)
    {
    }

    public override void NewDay(int dayNum)
    {
        // No skill bonus here; yield is always level + 1 wood.
        if (canOperate())
        {
            ProduceResource("res_wood", buildingLevel + 1, true);
        }
    }
}
