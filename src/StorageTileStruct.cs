using UnityEngine;
using System.IO;

/// <summary>
/// This contains the data for a Storage Tile
/// </summary>
public class StorageTileStruct : IslandTileStruct
{
    public ResourceContainer inventory;

    public StorageTileStruct() : base() { }

    /// <summary>
    /// Creates a storage tile
    /// </summary>
    /// <param name="_buildingType"></param>
    /// <param name="_buildingLevel"></param>
    /// <param name="_islandId"></param>
    public StorageTileStruct(string _buildingType, int _buildingLevel, int _islandId) : base(_buildingType, _buildingLevel, _islandId, 0)
    {
        // New storage starts with 4 slots.
        inventory = new ResourceContainer(4);
    }

    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);
        inventory = new ResourceContainer(reader, saveVer);
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        inventory.Save(writer);
    }

    /// <summary>
    /// The level is raised first so the new size uses the new level: reaching level 2 expands to 4
    /// + 2*2 = 8.
    /// </summary>
    public override void Upgrade()
    {
        base.Upgrade();
        inventory.Expand(4 + (buildingLevel * 2));
    }
}
