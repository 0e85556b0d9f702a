using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// Struct for tile responsible for trading off goods.
/// </summary>
public class TradePostTileStruct : IslandTileStruct
{
    /// <summary>
    /// Stock on this trade post, shared between display and actual selling on this post.
    /// </summary>
    public ResourceContainer tileItems;

    /// <summary>
    /// Which day is the next day the stock will be refreshed
    /// </summary>
    public int refreshDay;

    public const int CONTAINER_SIZE = 6;
    public const int MAX_DISCOUNT_LEVEL = 2;
    public const int DISCOUNT_PERCENTAGE = 15;

    /// <summary>
    /// Possible resources to be sold on all trade posts.
    /// </summary>
    public static readonly string[] possible_resource_ids = { "res_wood", "res_apple", "res_gem", "res_stone",
        "res_iron", "res_sand", "res_dyes", "res_spices", "res_tea", "res_wheat"};

    /// <summary>
    /// Shared across every trade post, so items picked for one post are drawn from what earlier
    /// posts left, spreading goods across posts until the pool runs dry and refills.
    /// </summary>
    public static List<string> remainingItemsToSell = new List<string>();

    /// <summary>
    /// The percentage of income to the captain
    /// </summary>
    public int incomeTax;

    /// <summary>
    /// Discount applied by captain upgrades
    /// </summary>
    public int discountLevel;

    /// <summary>
    /// How many items on this trade post, randomized
    /// </summary>
    private const int MIN_ITEMS_FOR_TRADE = 3;
    private const int MAX_ITEMS_FOR_TRADE = 5;

    /// <summary>
    /// Indexed by priceIndex; index 0 is the cheapest ratio 0.5 and the last is 1.5.
    /// </summary>
    public static readonly float[] POSSIBLE_PRICE_RATIOS = { 0.5f, 0.75f, 1.0f, 1.25f, 1.50f };

    /// <summary>
    /// Items that can be sold on this trade post
    /// </summary>
    public ItemSaleRecord[] tradeableItems;

    /// <summary>
    /// The highest tax possible
    /// </summary>
    private const int MAX_POSSIBLE_TAX = 25;

    /// <summary>
    /// The lowest tax possible
    /// </summary>
    private const int MIN_POSSIBLE_TAX = 15;

    public struct ItemSaleRecord
    {
        public string key;
        public int priceIndex;
    }

    public TradePostTileStruct() : base() { }

    /// <summary>
    /// Constructor to create a new tile
    /// </summary>
    /// <param name="_buildingType">Tile type</param>
    /// <param name="_buildingLevel">Tile level</param>
    /// <param name="_islandId">Tile location(on island,  not globally )</param>
    /// <param name="_container">Stock</param>
    /// <param name="_refreshDay">first day this new tile will refresh stock</param>
    /// <param name="capital">If true will guarantee at least 1 wood on sale</param>
    public TradePostTileStruct(string _buildingType, int _buildingLevel, int _islandId, ResourceContainer _container, int _refreshDay, bool capital) : base(_buildingType, _buildingLevel, _islandId, 0)
    {
        tileItems = _container;
        refreshDay = _refreshDay;

        // Init must run before Refresh, since Refresh stocks from tradeableItems.
        Init(capital);
        Refresh(0, capital);
    }

    /// <summary>
    /// Initializes the tradeable items on this trade post
    /// </summary>
    /// <param name="isCapital"> If true will guarantee at least 1 wood on sale</param>
    public void Init(bool isCapital)
    {
        // The integer Random.Range excludes its upper bound, hence the + 1: a post gets 3 to 5
        // items.
        tradeableItems = new ItemSaleRecord[UnityEngine.Random.Range(MIN_ITEMS_FOR_TRADE, MAX_ITEMS_FOR_TRADE + 1)];
        // Likewise the tax falls between 15 and 25 percent.
        incomeTax = UnityEngine.Random.Range(MIN_POSSIBLE_TAX, MAX_POSSIBLE_TAX + 1);

        // A capital resets the shared pool to wood alone, so its first item is always wood.
        if (isCapital)
        {
            remainingItemsToSell.Clear();
            remainingItemsToSell.Add("res_wood");
        }

        for (int idx = 0; idx < tradeableItems.Length; idx++)
        {
            // When the pool empties it is refilled with every possible resource.
            if (remainingItemsToSell.Count == 0)
            {
                remainingItemsToSell = new List<string>(possible_resource_ids);
            }
            tradeableItems[idx] = new ItemSaleRecord();
            int valueIdx = 0;
            bool uniqueValue = false;
            // Redraws until the picked key differs from those already on this post.
            do
            {
                uniqueValue = true;
                valueIdx = UnityEngine.Random.Range(0, remainingItemsToSell.Count);
                for (int idx2 = 0; idx2 < idx; idx2++)
                {
                    if (tradeableItems[idx2].key == remainingItemsToSell[valueIdx])
                    {
                        uniqueValue = false;
                        break;
                    }
                }
            }
            while (!uniqueValue);

            tradeableItems[idx].key = remainingItemsToSell[valueIdx];
            // The capital's wood always sells at the lowest ratio; wood elsewhere starts from
            // index 1, so it never gets the 0.5 ratio.
            if (isCapital && idx == 0)
                tradeableItems[idx].priceIndex = 0;
            else
                tradeableItems[idx].priceIndex = UnityEngine.Random.Range((tradeableItems[idx].key == "res_wood" ? 1 : 0), POSSIBLE_PRICE_RATIOS.Length);

            // Removing the pick keeps the shared pool from offering it again until it refills.
            remainingItemsToSell.RemoveAt(valueIdx);
        }
    }

    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);
        tileItems = new ResourceContainer(reader, saveVer);
        refreshDay = reader.ReadInt32();
        incomeTax = reader.ReadInt32();
        int tradeableItemCount = reader.ReadInt32();
        tradeableItems = new ItemSaleRecord[tradeableItemCount];

        for (int idx = 0; idx < tradeableItemCount; idx++)
        {
            tradeableItems[idx] = new ItemSaleRecord();
            tradeableItems[idx].key = reader.ReadString();
            tradeableItems[idx].priceIndex = reader.ReadInt32();
        }

        // Saves older than version 6 carry no discount field, so reading one would shift the
        // following data.
        if (saveVer < 6) //Version 6 introduced discounts feature.
        {
            discountLevel = 0;
        }
        else
        {
            discountLevel = reader.ReadInt32();
        }
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        tileItems.Save(writer);
        writer.Write(refreshDay);
        writer.Write(incomeTax);
        writer.Write(tradeableItems.Length);
        for (int idx = 0; idx < tradeableItems.Length; idx++)
        {
            writer.Write(tradeableItems[idx].key);
            writer.Write(tradeableItems[idx].priceIndex);
        }
        writer.Write(discountLevel);
    }

    public static float GetPriceMultiplier(int priceIndex)
    {
        return POSSIBLE_PRICE_RATIOS[priceIndex];
    }

    /// <summary>
    /// The stock is rebuilt from nothing each time. The upper amount is 2 + quarter stack * ratio *
    /// (1 + extra), exclusive, for example a stack of 40 at ratio 1.5 with extra 0 gives 2 to 16.
    /// </summary>
    public void Refresh(float extra = 0, bool capital = false)
    {
        tileItems.Clear();
        for (int idx = 0; idx < tradeableItems.Length; idx++)
        {
            string id = tradeableItems[idx].key;
            float priceRatio = GetPriceMultiplier(tradeableItems[idx].priceIndex);

            int counter = UnityEngine.Random.Range(2, 2 + (int)((ResourceLoader.activeLoader.resourceDictionary[id].maxStackSize / 4) * priceRatio * (1f + extra)));
            // A capital stocks only wood, with 3 extra units; other posts stock every tradeable
            // item.
            if ((capital && id == "res_wood") || !capital)
            {
                tileItems.Add(id, counter + (capital?3:0), ResourceLoader.activeLoader.resourceDictionary[id].maxStackSize);
            }
        }
    }

    /// <summary>
    /// Gets the price index of a certain resource
    /// </summary>
    /// <param name="key">resource id</param>
    /// <returns>price index, -1 if not sold here</returns>
    public int GetPriceIndex(string key)
    {
        for (int idx = 0; idx < tradeableItems.Length; idx++)
        {
            if (tradeableItems[idx].key == key)
            {
                return tradeableItems[idx].priceIndex;
            }
        }
        return -1;
    }

    /// <summary>
    /// Gets the price rate of a certain resource , example apple price is 0.5x
    /// </summary>
    /// <param name="key">resource id</param>
    /// <returns>price ratio , below normal 0.5f , above normal 1.5f etc...</returns>
    public float GetPriceRatio(string key)
    {
        int chosenIndex = GetPriceIndex(key);
        if (chosenIndex == -1)
        {
            // Returns -1 for an item not sold here, so callers must check before using it as a
            // price.
            return -1;
        }
        return GetPriceMultiplier(chosenIndex);
    }

    /// <summary>
    /// Refreshes the stock for this trading post
    /// </summary>
    /// <param name="dayNum"></param>
    public override void NewDay(int dayNum)
    {
        if (dayNum == refreshDay)
        {
            // The extra passed is 1 plus the skill percentage, so a regular restock at least
            // doubles the range from the constructor's first fill.
            Refresh(1 + Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.PLENTIFUL_SKILL_ID].getPercentageBasedOnLevelEffects());
        }
    }

    public float getTaxRatio(GameSession activeSession)
    {
        Debug.Log("Tax ratio?" + (1 - activeSession.captain.gameSkills.availableSkills[GameSkills.OPTIMIZATION_SKILL_ID].getPercentageBasedOnLevelEffects() -(DISCOUNT_PERCENTAGE/100f * discountLevel)));
        // For example 20 percent tax, a 0.1 skill and discount level 2 give 0.20 * (1 - 0.1 - 0.3)
        // = 0.12.
        return incomeTax / 100f * (1 - activeSession.captain.gameSkills.availableSkills[GameSkills.OPTIMIZATION_SKILL_ID].getPercentageBasedOnLevelEffects() - (DISCOUNT_PERCENTAGE / 100f * discountLevel));
    }
}
