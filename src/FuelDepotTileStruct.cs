/*
 * A fuel depot tile that adds a one-byte fuel price to the base tile data and saves it after the
 * base fields.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// This contains the data for a FuelDepot Tile
/// </summary>
public class FuelDepotTileStruct : IslandTileStruct
{
    public byte costPerFuel;

    public FuelDepotTileStruct() : base() { }

    public FuelDepotTileStruct(string _buildingType, int _buildingLevel, int _islandId, byte _costPerFuel) : base(_buildingType, _buildingLevel, _islandId, 0)
    {
        costPerFuel = _costPerFuel;
    }

    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);
        // Read right after the base fields, matching the write order in Save.
        costPerFuel = reader.ReadByte();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(costPerFuel);
    }
}
