using UnityEngine;
using System.IO;

/// <summary>
/// This contains the data for a shipVendor Tile and also includes a list of the ships available to sell.
/// </summary>
public class ShipVendorTileStruct : IslandTileStruct
{
    public ShipData[] availableShipList;

    public ShipVendorTileStruct() : base() { }

    /// <summary>
    /// Creates a shipVendorTile
    /// </summary>
    /// <param name="_buildingType"></param>
    /// <param name="_buildingLevel"></param>
    /// <param name="_islandId"></param>
    /// <param name="_availableShipList"></param>
    public ShipVendorTileStruct(string _buildingType, int _buildingLevel, int _islandId, ShipData[] _availableShipList) : base(_buildingType, _buildingLevel, _islandId, 0)
    {
        availableShipList = _availableShipList;
    }

    /// <summary>
    /// The ship count is read first, then each ship reads its own data with the same save version.
    /// </summary>
    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);

        int availableShipCount = reader.ReadInt32();
        availableShipList = new ShipData[availableShipCount];
        for (int k = 0; k < availableShipCount; ++k)
        {
            availableShipList[k] = new ShipData(reader, saveVer);
        }
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        // The length prefix lets Load size the array; availableShipList must not be null when
        // saving.
        writer.Write(availableShipList.Length);
        for (int k = 0; k < availableShipList.Length; ++k)
        {
            availableShipList[k].Save(writer);
        }
    }
}
