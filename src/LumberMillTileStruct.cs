using UnityEngine;
using System.IO;

/// <summary>
/// Produces lumber
/// </summary>
public class LumberMillTileStruct : IslandTileStruct
{
    /// <summary>
    /// Used to turn off lumber production
    /// false = lumber production off
    /// true = lumber production on
    /// </summary>
    public bool lumberProductionTurnedOn = true;

    public LumberMillTileStruct() : base() { }

    /// <summary>
    /// Constructor for new tiles
    /// </summary>
    /// <param name="_buildingType">type</param>
    /// <param name="_buildingLevel">level</param>
    /// <param name="_islandId">island id</param>
    public LumberMillTileStruct(string _buildingType, int _buildingLevel, int _islandId) : base(_buildingType, _buildingLevel, _islandId, 2)
    {
    }

    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);

        lumberProductionTurnedOn = reader.ReadBoolean();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(lumberProductionTurnedOn);
    }

    public override void NewDay(int dayNum)
    {
        if (canOperate())
        {
            // The on/off toggle is checked before the storage lookup, so a switched-off mill skips
            // the search.
            if (!lumberProductionTurnedOn)
                return;

            GameSession activeSession = Profile.getInstance().activeSession;
            StorageTileStruct storageStruct = activeSession.currentMap.islands[islandId].GetFirstTileWithType(STORAGE_IDENTIFICATOR) as StorageTileStruct;

            // Lumber is crafted within the island's first storage tile; without one the day passes
            // with no output.
            if (storageStruct != null)
            {
                CraftResource("res_lumber", buildingLevel + 1, storageStruct.inventory, 0);
            }
        }
    }
}
