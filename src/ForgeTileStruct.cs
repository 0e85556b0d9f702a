using UnityEngine;
using System.IO;

/// <summary>
/// Forge building producing iron ingots and glass.
/// </summary>
public class ForgeTileStruct : IslandTileStruct
{
    /// <summary>
    /// Used to turn off ingot production
    /// false = ingot production off
    /// true = ingot production on
    /// </summary>
    public bool ingotProductionOn = true;

    /// <summary>
    /// Used to turn off glass production
    /// false = glass production off
    /// true = glass production on
    /// </summary>
    public bool glassProductionOn = true;

    public ForgeTileStruct() : base() { }

    /// <summary>
    /// Used to create a tile
    /// </summary>
    /// <param name="_buildingType"></param>
    /// <param name="_buildingLevel"></param>
    /// <param name="_islandId"></param>
    public ForgeTileStruct(string _buildingType, int _buildingLevel, int _islandId) : base(_buildingType, _buildingLevel, _islandId, 2)
    {
    }

    /// <summary>
    /// Field order here must match Save exactly: base data first, then the ingot flag, then the
    /// glass flag.
    /// </summary>
    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);

        ingotProductionOn = reader.ReadBoolean();
        glassProductionOn = reader.ReadBoolean();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(ingotProductionOn);
        writer.Write(glassProductionOn);
    }

    /// <summary>
    /// Both crafts draw on the island's first storage tile; with no storage tile nothing is made,
    /// even when the forge can operate.
    /// </summary>
    public override void NewDay(int dayNum)
    {
        if (canOperate())
        {
            GameSession activeSession = Profile.getInstance().activeSession;
            StorageTileStruct storageStruct = activeSession.currentMap.islands[islandId].GetFirstTileWithType(STORAGE_IDENTIFICATOR) as StorageTileStruct;

            if (storageStruct != null)
            {
                if (ingotProductionOn)
                {
                    // The blacksmithy bonus scales with level: a level 2 forge crafts 3 ingots
                    // and, on a successful roll, gets 3 more as extra.
                    int extra = 0;
                    // The roll only happens when the skill has at least one level; Random.Range on
                    // floats draws from 0 to 1 inclusive, compared against the skill's percentage.
                    if (Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.BLACKSMITHY_SKILL_ID].level > 0 &&
                        Random.Range(0.0f, 1.0f) < Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.BLACKSMITHY_SKILL_ID].getPercentageBasedOnLevelEffects())
                    {
                        extra = buildingLevel + 1;
                    }
                    CraftResource("res_iron_ingot", buildingLevel + 1, storageStruct.inventory, extra);
                }
                if (glassProductionOn)
                {
                    // Unlike ingots, the glassmaker bonus is a flat 1 whatever the building level.
                    int extra = 0;
                    if (Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.GLASSMAKER_SKILL_ID].level > 0 &&
                        Random.Range(0.0f, 1.0f) < Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.GLASSMAKER_SKILL_ID].getPercentageBasedOnLevelEffects())
                    {
                        extra = 1;
                    }
                    CraftResource("res_glass", buildingLevel + 1, storageStruct.inventory, extra);
                }
            }
        }
    }
}
