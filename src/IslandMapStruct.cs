/*
 * Holds the cached state of one island on the map (position, id, type, ownership, visited flag,
 * name and its tiles) and writes it to or reads it from a binary stream in a fixed order. Save
 * writes the tile count, then for each tile its building type string followed by that tile's own
 * Save output, then the island fields. The reading constructor mirrors this order. It uses each
 * leading type string to pick which tile class to create before calling that tile's Load. AddTile
 * numbers tiles by their position in the list, and the direction method compares another point
 * against mapPos.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

/// <summary>
/// Saves cached information about an island.
/// </summary>
public class IslandMapStruct
{
    /// <summary>
    /// Neither constructor's parameters set this; the first constructor leaves it null. Save writes
    /// it with BinaryWriter.Write(string), which throws on null, so it must be assigned before
    /// saving.
    /// </summary>
    public string name;

    /// <summary>
    /// Tiles also carry their own islandId, which is set separately from this field.
    /// </summary>
    public int islandId;

    /// <summary>
    /// True when player has visited this island.
    /// </summary>
    public bool visited;

    /// <summary>
    /// What sort of island this is. 
    /// </summary>
    public enum IslandType
    {
        None,
        Market,
        City,
        Forest,
        LumberCamp,
        GemMine,
        StoneMine,
        Giants,
        Lake,
        IronMine,
        HugeFish,
        Apples,
        Sand,
        Bank,
        Carrot,
        GiantHands,
        TradeHub
    }

    /// <summary>
    /// What spec of ownership this island have. (Which faction controls this island)
    /// </summary>
    public enum Ownership
    {
        Purchasable,
        ByPlayer,
        ByAiNonPurchasable,
        ByAiPurchasable
    }

    /// <summary>
    /// position of the island on map
    /// </summary>
    public Vector2 mapPos;

    /// <summary>
    /// list of tiles, each with a type and level
    /// </summary>
    public List<IslandTileStruct> tiles;

    /// <summary>
    /// what sort of island this structure is associated with
    /// </summary>

    public IslandType islandType;

    /// <summary>
    /// who owns this island
    /// </summary>
    public Ownership ownership;

    #region Constructors

    /// <summary>
    /// Starts with an empty tile list and visited set to false.
    /// </summary>
    public IslandMapStruct(Vector2 _mapPos, int _islandId, IslandType _islandType, Ownership _islandOwnership)
    {
        tiles = new List<IslandTileStruct>();
        mapPos = _mapPos;

        visited = false;
        islandId = _islandId;
        islandType = _islandType;
        ownership = _islandOwnership;
    }

    /// <summary>
    /// The reader must be positioned at data written by Save, because every field is read in that
    /// exact order. loadedSaveVer is only handed on to each tile's Load.
    /// </summary>
    public IslandMapStruct(BinaryReader reader, int loadedSaveVer)
    {
        int tilesNum = reader.ReadInt32();
        tiles = new List<IslandTileStruct>();
        for (int i = 0; i < tilesNum; i++)
        {
            // This is the extra type string that Save writes before each tile's data. Any string
            // that matches no case falls back to a plain IslandTileStruct.
            string buildingType = reader.ReadString();
            switch (buildingType)
            {
                // special buildings have dedicated structs ( Vendors )
                case IslandTileStruct.TRADEPOST_IDENTIFICATOR:
                    tiles.Add(new TradePostTileStruct());
                    break;
                case IslandTileStruct.STORAGE_IDENTIFICATOR:
                    tiles.Add(new StorageTileStruct());
                    break;
                case IslandTileStruct.MARKET_IDENTIFICATOR:
                    tiles.Add(new MarketTileStruct());
                    break;
                case IslandTileStruct.SHIP_SHOP_IDENTIFICATOR:
                    tiles.Add(new ShipVendorTileStruct());
                    break;
                case IslandTileStruct.LUMBERMILL_IDENTIFICATOR:
                    tiles.Add(new LumberMillTileStruct());
                    break;
                case IslandTileStruct.LUMBERJACK_IDENTIFICATOR:
                    tiles.Add(new LumberjackTileStruct());
                    break;
                case IslandTileStruct.HOUSE_IDENTIFICATOR:
                    tiles.Add(new HouseTileStruct());
                    break;
                case IslandTileStruct.FUEL_DEPOT_IDENTIFICATOR:
                    tiles.Add(new FuelDepotTileStruct());
                    break;
                case IslandTileStruct.APPLE_GATHERER_IDENTIFICATOR:
                    tiles.Add(new AppleGathererTileStruct());
                    break;
                case IslandTileStruct.OVEN_IDENTIFICATOR:
                    tiles.Add(new OvenTileStruct());
                    break;
                case IslandTileStruct.FORGE_IDENTIFICATOR:
                    tiles.Add(new ForgeTileStruct());
                    break;
                case IslandTileStruct.ALCHEMIST_IDENTIFICATOR:
                    tiles.Add(new AlchemistTileStruct());
                    break;
                case IslandTileStruct.TOOL_WORKSHOP_IDENTIFICATOR:
                    tiles.Add(new ToolWorkshopTileStruct());
                    break;
                case IslandTileStruct.IRON_QUARRY_IDENTIFICATOR:
                    tiles.Add(new IronQuarryTileStruct());
                    break;
                case IslandTileStruct.STONE_QUARRY_IDENTIFICATOR:
                    tiles.Add(new StoneQuarryTileStruct());
                    break;
                case IslandTileStruct.GEM_QUARRY_IDENTIFICATOR:
                    tiles.Add(new GemQuarryTileStruct());
                    break;
                case IslandTileStruct.SAND_MINE_IDENTIFICATOR:
                    tiles.Add(new SandMineTileStruct());
                    break;
                case IslandTileStruct.BANK_IDENTIFICATOR:
                    tiles.Add(new BankTileStruct());
                    break;
                case IslandTileStruct.CARROT_IDENTIFICATOR:
                    tiles.Add(new CarrotTileStruct());
                    break;
                case IslandTileStruct.GIANT_HAND_IDENTIFICATOR:
                    tiles.Add(new GiantHandsTileStruct());
                    break;
                // and everything else is just a normal building
                default:
                    tiles.Add(new IslandTileStruct());
                    break;
            }

            // The list starts empty and gains exactly one entry per iteration, so tiles[i] is the
            // tile just added. Its Load then reads the data that the tile's Save wrote.
            tiles[i].Load(reader, loadedSaveVer);
        }

        // load the actual stuff
        mapPos = new Vector2
            (
                reader.ReadSingle(), reader.ReadSingle()
            );
        // These fields follow the tiles in the same order Save writes them: x, y, visited, id,
        // type, ownership, name.
        visited = reader.ReadBoolean();
        islandId = reader.ReadInt32();

        // Enums are stored as ints, and the cast does not check the range, so an unknown number
        // becomes an unnamed enum value.
        islandType = (IslandType)reader.ReadInt32();
        ownership = (Ownership)reader.ReadInt32();

        name = reader.ReadString();
    }

    #endregion Constructors

    /// <summary>
    /// Each tile's tileId is its index at the moment it is added, so the first tile gets 0 and the
    /// second gets 1. Ids match list positions only while tiles are added through this method and
    /// none are removed.
    /// </summary>
    public void AddTile(IslandTileStruct tile)
    {
        tile.tileId = tiles.Count;
        tiles.Add(tile);
    }

    /// <summary>
    /// A linear scan using ordinal string equality on buildingType. It returns false for an empty
    /// list.
    /// </summary>
    public bool HasTile(string buildingType)
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].buildingType == buildingType)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the earliest-added matching tile, or null when none matches, so callers must check
    /// for null.
    /// </summary>
    public IslandTileStruct GetFirstTileWithType(string buildingType)
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].buildingType == buildingType)
                return tiles[i];
        }
        return null; 
    }

    #region SaveLoad
    /// <summary>
    /// The write order here must stay in step with the reading constructor, or every later field is
    /// misread.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        // The count comes first so the loader knows how many type-string-plus-tile blocks follow.
        writer.Write(tiles.Count);

        for (int i = 0; i < tiles.Count; i++)
        {
            // when appending, make sure this is first thing saved for the tiles
            writer.Write(tiles[i].buildingType);
            // The tile writes its own fields right after the type string that the loader uses to
            // choose its class.
            tiles[i].Save(writer);
        }

        writer.Write(mapPos.x);
        writer.Write(mapPos.y);
        writer.Write(visited);
        writer.Write(islandId);

        writer.Write((int)islandType);
        writer.Write((int)ownership);

        writer.Write(name);
    }
    #endregion SaveLoad

    /// <summary>
    /// Returns the direction of the point (x, y) as seen from this island, with larger y as north
    /// and larger x as east. For example, with mapPos (5,5) and point (8,2), 5 &lt; 8 picks the
    /// east branch and 5 &gt; 2 picks south, giving the "direction_southeast" translation.
    /// </summary>
    public string RelativePositionOfOtherCoordinatesAgainstThisIsle(float x, float y)
    {
        if (mapPos.x > x)
        {
            if (mapPos.y > y)
            {
                return TranslationHandler.Translate("direction_southwest");
            }
            else if (mapPos.y < y)
            {
                return TranslationHandler.Translate("direction_northwest");
            }
        }
        else if (mapPos.x < x)
        {
            if (mapPos.y > y)
            {
                return TranslationHandler.Translate("direction_southeast");
            }
            else if (mapPos.y < y)
            {
                return TranslationHandler.Translate("direction_northeast");
            }
        }
        // Reached when x or y equals the island's coordinate, because no pure north, south, east
        // or west result exists.
        return string.Empty;
    }


}
