using UnityEngine;
using System.IO;

/// <summary>
/// This contains the data for a craftsman Tile
/// </summary>
public class ToolWorkshopTileStruct : IslandTileStruct
{
    /// <summary>
    /// Used to turn off bottle production
    /// false = bottle production off
    /// true = bottle production on
    /// </summary>
    public bool bottleProductionOn = true;

    /// <summary>
    /// Used to turn off gear production
    /// false = gear production off
    /// true = gear production on
    /// </summary>
    public bool gearProductionOn = true;

    public ToolWorkshopTileStruct() : base() { }

    /// <summary>
    /// Returns a craftsman struct
    /// </summary>
    /// <param name="_buildingType"></param>
    /// <param name="_buildingLevel"></param>
    /// <param name="_islandId"></param>
    public ToolWorkshopTileStruct(string _buildingType, int _buildingLevel, int _islandId) : base(_buildingType, _buildingLevel, _islandId, 3)
    {
    }

    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);

        bottleProductionOn = reader.ReadBoolean();
        gearProductionOn = reader.ReadBoolean();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(bottleProductionOn);
        writer.Write(gearProductionOn);
    }

    public override void NewDay(int dayNum)
    {
        if (canOperate())
        {
            GameSession activeSession = Profile.getInstance().activeSession;
            StorageTileStruct storageStruct = activeSession.currentMap.islands[islandId].GetFirstTileWithType(STORAGE_IDENTIFICATOR) as StorageTileStruct;

            if (storageStruct != null)
            {
                if (bottleProductionOn)
                {
                    int extra = 0;
                    // Bottles use the glassmaker skill with a flat bonus of 1; gears get no bonus.
                    if (Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.GLASSMAKER_SKILL_ID].level > 0 &&
                        Random.Range(0.0f, 1.0f) < Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.GLASSMAKER_SKILL_ID].getPercentageBasedOnLevelEffects())
                    {
                        extra = 1;
                    }
                    CraftResource("res_bottle", buildingLevel + 1, storageStruct.inventory, extra);
                }
                if (gearProductionOn)
                {
                    CraftResource("res_gear", buildingLevel + 1, storageStruct.inventory, 0);
                }
            }
        }
    }
}
