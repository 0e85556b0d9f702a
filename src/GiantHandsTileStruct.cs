using UnityEngine;
using System.IO;

/// <summary>
/// Struct for tile that uses people with special abilities to gather large amounts at a low interval.
/// </summary>
public class GiantHandsTileStruct : IslandTileStruct
{
    /// <summary>
    /// Days to wait after use; daysLeft is set from this elsewhere and counts down once per day.
    /// </summary>
    public const int RELOAD_TIME = 5;

    /// <summary>
    /// How many days are left until you can use it again.
    /// </summary>
    public short daysLeft;

    public GiantHandsTileStruct() : base() { }

    /// <summary>
    /// Constructor for new tiles
    /// </summary>
    /// <param name="_buildingType">type</param>
    /// <param name="_buildingLevel">level</param>
    /// <param name="_islandId">island id</param>
    public GiantHandsTileStruct(string _buildingType, int _buildingLevel, int _islandId) : base(_buildingType, _buildingLevel, _islandId, 0)
    {
        daysLeft = 0;
    }

    public override void NewDay(int dayNum)
    {
        // Stops at zero, so the counter never goes negative.
        if (daysLeft > 0)
        {
            --daysLeft;
        }
    }

    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);
        // Written as a short by Save, so it must be read back with ReadInt16.
        daysLeft = reader.ReadInt16();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(daysLeft);
    }
}
