/*
 * A market tile holding five people indicators. Init fills them with a shuffled arrangement of the
 * values 1 through 5. Load and Save store them as five consecutive integers after the base tile
 * data.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// Used for market event, counts people.
/// </summary>
public class MarketTileStruct : IslandTileStruct
{
    public const int PEOPLE_PER_INDEX = 10;
    public const int MAX_INDICATOR_VALUE = 5;

    /// <summary>
    /// List of random numbers to appear on island.
    /// </summary>
    public int[] peopleIndicator;

    public MarketTileStruct() : base() { }

    /// <summary>
    /// Initializes empty tile
    /// </summary>
    /// <param name="_buildingType">type</param>
    /// <param name="_buildingLevel">level</param>
    /// <param name="_islandId">island id</param>
    public MarketTileStruct(string _buildingType, int _buildingLevel, int _islandId) : base(_buildingType, _buildingLevel, _islandId, 0)
    {
        // New tiles get fresh indicators here, while Load rebuilds the array from the save
        // instead.
        Init();
    }

    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);
        // The length is fixed at MAX_INDICATOR_VALUE, so a save must hold exactly five entries at
        // this point.
        peopleIndicator = new int[MAX_INDICATOR_VALUE];
        for (int idx = 0; idx < MAX_INDICATOR_VALUE; idx++)
        {
            peopleIndicator[idx] = reader.ReadInt32();
        }
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        for (int idx = 0; idx < MAX_INDICATOR_VALUE; idx++)
        {
            writer.Write(peopleIndicator[idx]);
        }
    }

    public void Init()
    {
        peopleIndicator = new int[MAX_INDICATOR_VALUE];
        List<int> possibleValues = new List<int>();
        for (int idx = 0; idx < peopleIndicator.Length; idx++)
        {
            // idx % MAX_INDICATOR_VALUE + 1 gives 1, 2, 3, 4, 5 for idx 0 to 4, so after the
            // shuffle each value appears exactly once.
            possibleValues.Add(1 + (idx % MAX_INDICATOR_VALUE));
        }

        Util.ShuffleList(ref possibleValues);
        for (int idx = 0; idx < peopleIndicator.Length; idx++)
        {
            peopleIndicator[idx] = possibleValues[idx];
        }
    }
}
