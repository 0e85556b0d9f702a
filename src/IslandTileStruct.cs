/*
 * Describes the base record for one building tile: its type string, level, staffing counts,
 * integer flags, and island and tile ids. Load and Save read and write these fields in the same
 * order. NewDay, NewMonth and Upgrade are virtual hooks for subclasses. Production does not change
 * storage directly. ProduceResource sends an observer message on the island channel, keyed by
 * small integer constants. CraftResource runs a merchant recipe against a container and reports
 * each produced item through ProduceResource. The identifier constants are the values stored in
 * buildingType, and the island loader matches them to choose a tile subclass.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

/// <summary>
/// A single tile on an island, saved in island struct
/// </summary>
[System.Serializable]
public class IslandTileStruct
{
    /// <summary>
    /// These name the channel and message for production reports. The integer constants below are
    /// keys into the message's data dictionary, and listeners must read with the same keys.
    /// </summary>
    public const string ISLAND_CHANNEL = "ISLAND_DATA";
    public const string RESOURCE_PRODUCED_MESSAGE = "RESOURCE_PRODUCED";
    public const int RESOURCE_NAME_KEY = 0;
    public const int RESOURCE_AMOUNT_KEY = 1;
    public const int RESOURCE_PRODUCED_WHERE_ISLAND_KEY = 2;
    public const int RESOURCE_PRODUCED_WHERE_TILE_KEY = 3;
    public const int RESOURCE_ADD_TO_STORAGE_KEY = 4;

    /// <summary>
    /// island id, to know which island this tile belongs to
    /// </summary>
    public int islandId;

    /// <summary>
    /// Set by IslandMapStruct.AddTile to the tile's list index. The constructor does not set it, so
    /// it stays 0 until then.
    /// </summary>
    public int tileId;

    /// <summary>
    /// Building type (designating scriptable object)
    /// </summary>
    public string buildingType;
    /// <summary>
    /// Building level
    /// </summary>
    public int buildingLevel;

    /// <summary>
    /// How many people this building needs to function in full.
    /// </summary>
    public int peopleToOperate;

    /// <summary>
    /// How many people are actually in, and assigned to, this building.
    /// </summary>
    public int peopleAssigned;

    /// <summary>
    /// any type of extra flags that are set for the function
    /// </summary>
    public List<int> buildingFlags;

    #region BUILDING_IDS
    /// <summary>
    /// These strings are stored in buildingType and written into saves. Changing one means tiles
    /// saved with the old string no longer match it on load.
    /// </summary>
    public const string MARKET_IDENTIFICATOR = "ixnenex_market";
    public const string GUILD_IDENTIFICATOR = "ixnenex_tradeguild";
    public const string LUMBERMILL_IDENTIFICATOR = "ixnenex_lumbermill";
    public const string LUMBERJACK_IDENTIFICATOR = "ixnenex_lumberjack";
    public const string FOREST_IDENTIFICATOR = "ixnenex_forest";
    public const string STONE_MINE_IDENTIFICATOR = "ixnenex_stone";
    public const string GEM_MINE_IDENTIFICATOR = "ixnenex_gems";
    public const string IRON_MINE_IDENTIFICATOR = "ixnenex_iron";

    public const string APPLE_GROVE_IDENTIFIER = "ixnenex_apples";
    public const string APPLE_GATHERER_IDENTIFICATOR = "ixnenex_apple_garden";

    public const string OVEN_IDENTIFICATOR = "ixnenex_oven";
    public const string FORGE_IDENTIFICATOR = "ixnenex_forge";
    public const string TRADEPOST_IDENTIFICATOR = "ixnenex_tradepost";
    public const string STORAGE_IDENTIFICATOR = "ixnenex_storage";

    public const string GIANT_IDENTIFICATOR = "ixnenex_giants";

    public const string HOUSE_IDENTIFICATOR = "ixnenex_house";
    public const string FUEL_DEPOT_IDENTIFICATOR = "ixnenex_fueldepot";

    public const string SHIP_SHOP_IDENTIFICATOR = "ixnenex_shipshop";
    public const string SHIP_WORKSHOP_IDENTIFICATOR = "ixnenex_ship_workshop";

    public const string LAKE_FISH_IDENTIFICATOR = "ixnenex_lake_island";
    public const string HUGE_FISH_IDENTIFICATOR = "ixnenex_hugefish";

    public const string STONE_QUARRY_IDENTIFICATOR = "ixnenex_stone_quarry";
    public const string IRON_QUARRY_IDENTIFICATOR = "ixnenex_iron_quarry";
    public const string GEM_QUARRY_IDENTIFICATOR = "ixnenex_gem_quarry";

    public const string TOOL_WORKSHOP_IDENTIFICATOR = "ixnenex_tool_workshop";
    public const string ALCHEMIST_IDENTIFICATOR = "ixnenex_alchemist";
    public const string TAVERN_IDENTIFICATOR = "ixnenex_tavern";

    public const string SAND_PIT_IDENTIFICATOR = "ixnenex_sandpit";
    public const string SAND_MINE_IDENTIFICATOR = "ixnenex_sand_digging";

    public const string BANK_IDENTIFICATOR = "ixnenex_bank";

    public const string LIGHTHOUSE_IDENTIFICATOR = "ixnenex_lighthouse";

    public const string CARROT_IDENTIFICATOR = "ixnenex_carrot";

    public const string GIANT_HAND_IDENTIFICATOR = "ixnenex_hands";
    #endregion BUILDING_IDS

    public const string SPECIAL_WORKSHOP_IDENTIFICATOR = "ixnenex_special_workshop";

    public const string TRADE_HUB_STATUE_IDENTIFICATOR = "ixnenex_hub_statue"; 

    public const int GATHERING_HAPPENED_FLAG = 111;



    #region Constructors
    /// <summary>
    /// Creates a new island tile.
    /// </summary>
    /// <param name="_buildingType"></param>
    /// <param name="_buildingLevel"></param>
    /// <param name="_islandId"></param>
    /// <param name="_peopleToOperate"></param>
    public IslandTileStruct(string _buildingType, int _buildingLevel, int _islandId, int _peopleToOperate)
    {
        // tileId is left unset here. A new tile with a positive peopleToOperate starts with
        // peopleAssigned 0, so canOperate is false until it is staffed.
        this.buildingType = _buildingType;
        this.buildingLevel = _buildingLevel;
        this.peopleToOperate = _peopleToOperate;
        this.peopleAssigned = 0;
        this.buildingFlags = new List<int>();
        this.islandId = _islandId;
    }

    /// <summary>
    /// Build from save only.
    /// </summary>
    public IslandTileStruct() { }

    #region Save/Load

    /// <summary>
    /// Loads from binary reader
    /// </summary>
    /// <param name="reader"></param>
    public virtual void Load(BinaryReader reader, int saveVer)
    {
        // When loaded through IslandMapStruct, the island loader has already read one type string.
        // This reads the second copy, which Save writes as its first field.
        this.buildingType = reader.ReadString();

        this.buildingLevel = reader.ReadInt32();
        this.peopleToOperate = reader.ReadInt32();
        this.peopleAssigned = reader.ReadInt32();

        // The flags are stored as a count followed by that many ints. The list is replaced rather
        // than appended to, so loading into a used instance drops old flags.
        int count = reader.ReadInt32();
        this.buildingFlags = new List<int>();
        for (int i = 0; i < count; i++)
        {
            this.buildingFlags.Add(reader.ReadInt32());
        }

        // The ids come last, matching the end of Save.
        this.islandId = reader.ReadInt32();
        this.tileId = reader.ReadInt32();
    }

    /// <summary>
    /// The field order here must match Load exactly, since neither side writes field names or
    /// lengths beyond the flag count.
    /// </summary>
    public virtual void Save(BinaryWriter writer)
    {
        writer.Write(this.buildingType);

        writer.Write(this.buildingLevel);
        writer.Write(this.peopleToOperate);
        writer.Write(this.peopleAssigned);

        // The count is written before the entries so Load knows how many ints to read. An empty
        // list writes only 0.
        writer.Write(this.buildingFlags.Count);
        for (int i = 0; i < this.buildingFlags.Count; i++)
        {
            writer.Write(this.buildingFlags[i]);
        }

        writer.Write(this.islandId);
        writer.Write(this.tileId);
    }
    #endregion Save/Load

    #endregion Constructors

    #region Passive Generation

    #region Stubs
    /// <summary>
    /// Overridden by subclasses.
    /// </summary>
    /// <param name="dayNum"></param>
    public virtual void NewDay(int dayNum) { }
    /// <summary>
    /// Overridden by subclasses.
    /// </summary>
    /// <param name="monthNum"></param>
    public virtual void NewMonth(int monthNum) { }
    #endregion Stubs

    /// <summary>
    /// Craft as many of the resources as possible from the value in the container, and the extra amount. 
    /// </summary>
    /// <param name="key"></param>
    /// <param name="amount"></param>
    /// <param name="targetContainer"></param>
    /// <param name="extraAmount"></param>
    public void CraftResource(string key, int amount, ResourceContainer targetContainer, int extraAmount = 0)
    {
        // Keys with no merchant recipe are ignored silently, with no message and no crafting.
        if (MerchantCraftingRecipes.CRAFTING_ITEMS.ContainsKey(key))
        {
            ItemCraft.Recipe recipe = MerchantCraftingRecipes.CRAFTING_ITEMS[key];
            // How amount, extraAmount and the container combine is decided inside
            // ItemCraft.CraftItem. This method only looks at the returned status and items.
            ItemCraft.CraftResultRecord craftedResult = ItemCraft.CraftItem(recipe, amount, targetContainer, ResourceLoader.activeLoader, extraAmount);

            // Only fully or partially completed crafts report output. Any other status sends no
            // message.
            if (craftedResult.craftStatus == ItemCraft.CRAFT_STATUS.FULLY_DONE || craftedResult.craftStatus == ItemCraft.CRAFT_STATUS.PARTIALLY_DONE)
            {
                // merchant have crafted the thing..
                for (int i = 0; i < craftedResult.producedItems.Count; i++)
                {
                    // Crafted items are reported with addToStorage false, and each produced item
                    // becomes its own message.
                    ProduceResource(craftedResult.producedItems[i].key, craftedResult.producedItems[i].amount, false);
                }
            }
        }
    }


    /// <summary>
    /// Changes nothing on the tile. It packs the resource key, amount, island id, tile id and
    /// storage flag under the five key constants and broadcasts them. Listeners decide what happens
    /// to the resource.
    /// </summary>
    public void ProduceResource(string key, int amount, bool addToStorage)
    {
        ObserverEngine.ObserverMessage producedResourceMessage = new ObserverEngine.ObserverMessage(RESOURCE_PRODUCED_MESSAGE);

        // send message
        producedResourceMessage.data.Add(RESOURCE_NAME_KEY, key);
        producedResourceMessage.data.Add(RESOURCE_AMOUNT_KEY, amount);
        producedResourceMessage.data.Add(RESOURCE_PRODUCED_WHERE_ISLAND_KEY, this.islandId);
        producedResourceMessage.data.Add(RESOURCE_PRODUCED_WHERE_TILE_KEY, this.tileId);
        producedResourceMessage.data.Add(RESOURCE_ADD_TO_STORAGE_KEY, addToStorage);

        // Sent through the ObserverEngine singleton on ISLAND_CHANNEL, so only subscribers to that
        // channel receive it.
        SingletonTemplate<ObserverEngine>.instance.SendGameMessage(ISLAND_CHANNEL, producedResourceMessage);
    }

    #endregion Passive Generation

    /// <summary>
    /// The base version only adds one to the level, with no upper limit.
    /// </summary>
    public virtual void Upgrade()
    {
        this.buildingLevel++;
    }

    /// <summary>
    /// For guild and ship shop tiles this returns their own type string. Every other base tile
    /// returns an empty string.
    /// </summary>
    public virtual string getFactionKey()
    {
        if (this.buildingType == IslandTileStruct.GUILD_IDENTIFICATOR)
            return IslandTileStruct.GUILD_IDENTIFICATOR;
        else if (this.buildingType == IslandTileStruct.SHIP_SHOP_IDENTIFICATOR)
            return IslandTileStruct.SHIP_SHOP_IDENTIFICATOR;
        else
            return string.Empty;
    }

    /// <summary>
    /// Returns how many more people are needed. For example, 5 to operate with 3 assigned gives 2.
    /// With 7 assigned it gives -2, so a negative result means more people are assigned than
    /// needed.
    /// </summary>
    public int getNeededPeopleAmount()
    {
        return this.peopleToOperate - this.peopleAssigned;
    }

    /// <summary>
    /// True once staffing meets the need. For example, 5 needed with 5 assigned gives 0, so true;
    /// with 3 assigned it gives 2, so false. A tile with peopleToOperate 0 and no negative
    /// assignment is always true.
    /// </summary>
    public bool canOperate()
    {
        return this.getNeededPeopleAmount() <= 0;
    }

}
