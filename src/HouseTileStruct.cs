using UnityEngine;
using System.IO;

/// <summary>
/// This contains the data for a house tile whose residents grow over time.
/// </summary>
public class HouseTileStruct : IslandTileStruct
{
    /// <summary>
    /// How much it costs to hire a worker.
    /// </summary>
    public byte costToHire;

    /// <summary>
    /// Which is the day this house can grow its population.
    /// </summary>
    public int growthDay;

    /// <summary>
    /// How many people are resident present
    /// </summary>
    public int peoplePresent;

    /// <summary>
    /// Cap for population.
    /// </summary>
    public const int MAX_PEOPLE = 10;

    public HouseTileStruct() : base() { }

    /// <summary>
    /// Constructor for new tiles
    /// </summary>
    /// <param name="_buildingType">type</param>
    /// <param name="_buildingLevel">level</param>
    /// <param name="_islandId">island id</param>
    /// <param name="_costToHire">cost to hire a worker </param>
    /// <param name="_growthDay">first growth day </param>
    public HouseTileStruct(string _buildingType, int _buildingLevel, int _islandId, byte _costToHire, int _growthDay) : base(_buildingType, _buildingLevel, _islandId, 0)
    {
        costToHire = _costToHire;
        growthDay = _growthDay;
    }

    public override void NewDay(int dayNum)
    {
        // Growth only fires on the exact day, so a growthDay already passed never triggers again
        // unless it is moved forward.
        if (dayNum == growthDay)
        {
            // The integer Random.Range excludes its upper bound, so each growth adds 1 or 2
            // residents.
            peoplePresent += Random.Range(1, 3);
            // Clamped so residents never exceed MAX_PEOPLE: 9 plus 2 gives 10.
            if (peoplePresent > MAX_PEOPLE)
            {
                peoplePresent = MAX_PEOPLE;
            }
        }
    }

    /// <summary>
    /// Reads cost as one byte, then growth day and residents as ints, matching Save.
    /// </summary>
    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);
        costToHire = reader.ReadByte();
        growthDay = reader.ReadInt32();
        peoplePresent = reader.ReadInt32();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(costToHire);
        writer.Write(growthDay);
        writer.Write(peoplePresent);
    }
}
