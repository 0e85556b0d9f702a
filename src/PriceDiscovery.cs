using System.Collections.Generic;
using System;
using System.IO;

/// <summary>
/// Handles the prices that the player has seen across all towns. This will allow them to know what lows or highs each market has and what the general
/// price trend is of each resource for the area.
/// </summary>
public class PriceDiscovery
{
    /// <summary>
    /// All the towns that the player has discovered in their trade ledger. Stored by town ID value.
    /// </summary>
    public List<int> discoveredTowns;

    /// <summary>
    /// The set of all disccovered prices from all towns, organized by item type.
    /// </summary>
    public Dictionary<string, PriceInfo> discoveredPrices;

    public PriceDiscovery()
    {
        discoveredTowns = new List<int>();
        discoveredPrices = new Dictionary<string, PriceInfo>();
    }

    /// <summary>
    /// Tries to discover all the price info found in a given trade post. Returns 'true' if a new town was discovered.
    /// </summary>
    public bool Discover(TradePostTileStruct tradePost)
    {
        bool hasFoundNewTown = false;
        // Prices are recorded even for towns already known, so a town's changed prices are still
        // learned.
        if (!discoveredTowns.Contains(tradePost.islandId))
        {
            discoveredTowns.Add(tradePost.islandId);
            hasFoundNewTown = true;
        }

        foreach (TradePostTileStruct.ItemSaleRecord record in tradePost.tradeableItems)
        {
            if (!discoveredPrices.ContainsKey(record.key))
            {
                discoveredPrices.Add(record.key, new PriceInfo());
            }
            if (!discoveredPrices[record.key].discoveredIndexes.Contains(record.priceIndex))
            {
                discoveredPrices[record.key].discoveredIndexes.Add(record.priceIndex);
                // Indexes are kept sorted ascending. GetPerceivedPriceIndex uses the rank of an
                // index within this list.
                discoveredPrices[record.key].discoveredIndexes.Sort(delegate (int a, int b)
                {
                    return a.CompareTo(b);
                });
            }
        }

        return hasFoundNewTown;
    }

    /// <summary>
    /// For a given item key and its actual randomized price index, it passes out the "Perceived" index. This is a
    /// new index where the player can start at zero discovered info about an item, and see a completely "normal" price trend listing. However,
    /// as they learn real information about the markets in their world, they will start to see the real price indexes from instead of the generated price normalizer.
    /// </summary>
    public int GetPerceivedPriceIndex(string key, int actualIndex)
    {
        if (discoveredPrices.ContainsKey(key))
        {
            //Get the perceived index if they know certain details.
            PriceInfo info = discoveredPrices[key];
            // Once every ratio has been seen, the real index is returned.
            if (info.discoveredIndexes.Count == TradePostTileStruct.POSSIBLE_PRICE_RATIOS.Length)
            {
                return actualIndex;
            }
            else
            {
                // Known indexes fill the top of the range. For example, with 5 ratios and
                // discovered {1,3}, actual 3 maps to 5-2+1=4. An undiscovered index gives IndexOf
                // -1, so the result is one below the band.
                return TradePostTileStruct.POSSIBLE_PRICE_RATIOS.Length - info.discoveredIndexes.Count + info.discoveredIndexes.IndexOf(actualIndex);
            }
        }
        else
        {
            //Give a neutral perceived index because they know nothing about this item.
            return TradePostTileStruct.POSSIBLE_PRICE_RATIOS.Length / 2;
        }
    }

    /// <summary>
    /// The read order must mirror Save: the town count and IDs, then the price count with a key and
    /// a PriceInfo for each.
    /// </summary>
    public void Load(BinaryReader reader, int saveVer)
    {
        int townTotal = reader.ReadInt32();
        for (int i = 0; i < townTotal; i++)
        {
            discoveredTowns.Add(reader.ReadInt32());
        }
        townTotal = reader.ReadInt32();
        for (int j = 0; j < townTotal; j++)
        {
            string key = reader.ReadString();
            PriceInfo pi = new PriceInfo();
            pi.Load(reader, saveVer);
            // Add throws if a key is duplicated, so this must run on a fresh instance.
            discoveredPrices.Add(key, pi);
        }
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(discoveredTowns.Count);
        for (int i = 0; i < discoveredTowns.Count; i++)
        {
            writer.Write(discoveredTowns[i]);
        }
        writer.Write(discoveredPrices.Count);
        foreach (KeyValuePair<string, PriceInfo> kvp in discoveredPrices)
        {
            writer.Write(kvp.Key);
            kvp.Value.Write(writer);
        }
    }

    public class PriceInfo
    {
        /// <summary>
        /// The discovered prices in chronological order.
        /// </summary>
        public List<int> discoveredIndexes;

        public PriceInfo()
        {
            discoveredIndexes = new List<int>();
        }

        public void Load(BinaryReader reader, int saveVer)
        {
            int total = reader.ReadInt32();
            for (int i = 0; i < total; i++)
            {
                discoveredIndexes.Add(reader.ReadInt32());
            }
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(discoveredIndexes.Count);
            for (int i = 0; i < discoveredIndexes.Count; i++)
            {
                writer.Write(discoveredIndexes[i]);
            }
        }
    }
}
