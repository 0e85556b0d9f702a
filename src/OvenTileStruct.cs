using UnityEngine;
using System.IO;

/// <summary>
/// Produces bread and bricks
/// </summary>
public class OvenTileStruct : IslandTileStruct
{
    /// <summary>
    /// Used to turn off brick production
    /// false = brick production off
    /// true = brick production on
    /// </summary>
    public bool brickProductionOn = true;

    /// <summary>
    /// Used to turn off bread production
    /// false = bread production off
    /// true = bread production on
    /// </summary>
    public bool breadProductionOn = true;

    public OvenTileStruct() : base() { }

    /// <summary>
    /// Constructor for new tiles
    /// </summary>
    /// <param name="_buildingType">type</param>
    /// <param name="_buildingLevel">level</param>
    /// <param name="_islandId">island id</param>
    public OvenTileStruct(string _buildingType, int _buildingLevel, int _islandId) : base(_buildingType, _buildingLevel, _islandId, 2)
    {
    }

    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);

        brickProductionOn = reader.ReadBoolean();
        breadProductionOn = reader.ReadBoolean();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(brickProductionOn);
        writer.Write(breadProductionOn);
    }

    /// <summary>
    /// Bricks and bread both need the island's first storage tile; either can be switched off
    /// independently.
    /// </summary>
    public override void NewDay(int dayNum)
    {
        if (canOperate())
        {
            GameSession activeSession = Profile.getInstance().activeSession;
            StorageTileStruct storageStruct = activeSession.currentMap.islands[islandId].GetFirstTileWithType(STORAGE_IDENTIFICATOR) as StorageTileStruct;

            if (storageStruct != null)
            {
                if (brickProductionOn)
                {
                    CraftResource("res_brick", buildingLevel + 1, storageStruct.inventory, 0);
                }
                if (breadProductionOn)
                {
                    // The baker bonus is twice the base amount: a level 1 oven crafts 2 bread and,
                    // on a successful roll, gets 4 extra.
                    int extra = 0;
                    if (Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.BAKER_SKILL_ID].level > 0 &&
                        Random.Range(0.0f, 1.0f) < Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.BAKER_SKILL_ID].getPercentageBasedOnLevelEffects())
                    {
                        extra = (buildingLevel + 1) * 2;
                    }
                    CraftResource("res_bread", buildingLevel + 1, storageStruct.inventory, extra);
                }
            }
        }
    }
}
