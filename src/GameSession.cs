/*
 * Holds the state of one play session and writes it to and reads it from a binary stream. That
 * state covers money, ships, map, timer, quests, flags, captain, tutorial progress and screen.
 * init builds a new session; when it skips map generation, AssignMap supplies the map and places
 * the player afterwards. Load reads fields in exactly the order Save writes them, with version
 * checks for fields added later. Load calls Load on the existing resources and priceDiscovery
 * objects, so those must already have been created, for example by init. The player's ship is
 * index 0 of ships, and quests sit in a list capped at MAX_QUEST_AMOUNT whose slots can be null.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GameSession
{
    public bool gameStarted = false;
    /// <summary>
    /// Save and Load still write and read this value explicitly in the binary stream. The attribute
    /// only matters to attribute-driven serializers.
    /// </summary>
    [NonSerialized]
    public float gameTime;

    public ResourceHolder resources;

    public List<ShipData> ships;

    public GameMap currentMap;
    public int islandId;

    public PriceDiscovery priceDiscovery;
    public InGameTimer timer;

    /// <summary>
    /// CanAddQuest and AddQuest only look at this many leading entries and never grow the list past
    /// it.
    /// </summary>
    public const int MAX_QUEST_AMOUNT = 3;

    /// <summary>
    /// A null entry is a free slot that AddQuest fills before it appends. GetQuest skips nulls.
    /// </summary>
    public List < QuestGenerator.Quest > questList;

    public List<string> flagList;

    public Captain captain;

    /// <summary>
    /// Saved as its int value, so reordering or inserting members changes what existing saves load
    /// as.
    /// </summary>
    public enum TUTORIAL_STEP {
        START_SHOW_INTRO,
        FUEL_THE_SHIP,
        FUEL_THE_SHIP_WAIT,
        GET_GUILD_TASK,
        GET_GUILD_TASK_WAIT,
        GOT_GUILD_TASK,
        VISIT_MARKET,
        COMPLETE_QUEST,
        COMPLETE_QUEST_LANDED,
        COMPLETE_QUEST_WAITING,
        TASK_SELL,
        TASK_SELL_WAITING,
        TASK_SELL_DONE,
        TUTORIAL_OVER_COMPLETELY
    }

    public TUTORIAL_STEP tutorialStep = TUTORIAL_STEP.START_SHOW_INTRO;

    public List<string> markedItems;

    public SessionPreferences preferences;

    public bool dailyActionTaken = false;
    /// <summary>
    /// Also saved as an int; the same ordering rule applies.
    /// </summary>
    public enum CURRENT_SCREEN
    {
        NAVIGATION,
        ISLAND
    }
    public CURRENT_SCREEN currentScreen = CURRENT_SCREEN.NAVIGATION;

    /// <summary>
    /// The argument is not used; this returns the map's single win condition whatever type is asked
    /// for.
    /// </summary>
    public Wincondition GetMajorGoal(Wincondition.ConditionType conditionType)
    {
        return currentMap.gamemodeSettings.wincondition;
    }

    /// <summary>
    /// Sets starting money to 150, builds a 6x6 map unless told to skip, and creates one docked
    /// VERY_SMOL ship with 10 res_battery and a crew of 2. When skipMapGeneration is true,
    /// currentMap, the ship position and islandId are left unchanged until AssignMap is called.
    /// </summary>
    public void init(bool skipMapGeneration)
    {
        gameStarted = false;
        priceDiscovery = new PriceDiscovery();
        timer = new InGameTimer(InGameTimer.DAYS_IN_A_WEEK, InGameTimer.SECONDS_IN_A_DAY);
        preferences = new SessionPreferences();

        ships = new List<ShipData>();
        captain = new Captain();
        flagList = new List<string>();
        markedItems = new List<string>();

        questList = new List<QuestGenerator.Quest>();

        resources = new ResourceHolder();
        resources.ChangeMoneyBy(150);

        if (!skipMapGeneration)
        {
            currentMap = MapGenerator.Generate(6, 6, new GameMap.MapSettings());
        }

        // The player's ship must be at index 0, because getPlayerShip, SetPlayerShip and AssignMap
        // all use ships[0].
        ships.Add(ShipGenerator.GenerateShip(ShipData.SHIP_TYPE.VERY_SMOL));
        ships[0].docked = true;
        ships[0].mainShipContainer.Add("res_battery", 10, 500);
        
        ships[0].crew = 2;

        if (!skipMapGeneration)
        {
            ships[0].mapPosition = currentMap.capitalIsland.mapPos;
            islandId = currentMap.capitalIsland.islandId;
        }

        tutorialStep = TUTORIAL_STEP.START_SHOW_INTRO;
    }

    /// <summary>
    /// Returns true if any of the first three slots is null, or if the list has fewer than three
    /// entries. For example, [q1, null] gives true from the null slot, and [q1, q2, q3] gives
    /// false.
    /// </summary>
    public bool CanAddQuest()
    {
        for (int a = 0; a < questList.Count && a < MAX_QUEST_AMOUNT;a++)
        {
            if (questList[a] == null)
            {
                return true;
            }
        }
        return (questList.Count < MAX_QUEST_AMOUNT);
    }

    /// <summary>
    /// Puts the quest in the first null slot among the first MAX_QUEST_AMOUNT; otherwise it appends
    /// if there is room. For example, [q1, null, q3] gets the quest at index 1, while a full [q1,
    /// q2, q3] returns false and the list is unchanged.
    /// </summary>
    public bool AddQuest(QuestGenerator.Quest quest)
    {
        //try to fill in an empty quest position
        bool success = false;
        for (int a = 0; a < questList.Count && a < MAX_QUEST_AMOUNT; a++)
        {
            if (questList[a] == null)
            {
                questList[a] = quest;
                success = true;
                break;
            }
        }
        if (!success && questList.Count < MAX_QUEST_AMOUNT)
        {
            questList.Add(quest);
            success = true;
        }
        return success;
    }

    /// <summary>
    /// Removes the first entry equal to quest, so the list shrinks rather than keeping a null slot.
    /// </summary>
    public void RemoveQuest(QuestGenerator.Quest quest)
    {
        questList.Remove(quest);
    }

    /// <summary>
    /// Matches on the quest's origin island and tile. A tileId of -1 matches any tile on that
    /// island.
    /// </summary>
    public bool HasQuest(int islandId, int tileId)
    {
        for (int a = 0; a < questList.Count;a++)
        {
            if (questList[a].originIslandId == islandId)
            {
                if (questList[a].originIslandTile == tileId || tileId == -1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public ShipData getPlayerShip()
    {
        return ships[0];
    }

    /// <summary>
    /// The new ship takes over the old ship's map position. With transferItems, the old main
    /// container's items are moved into the new ship's container before the swap. The list must
    /// already hold a ship at index 0.
    /// </summary>
    public void SetPlayerShip(ShipData ship, bool transferItems)
    {
        Vector2 pos = ships[0].mapPosition;
        var oldShip = ships[0];
        if(oldShip != null && transferItems)
        {
            oldShip.mainShipContainer.MoveItems(ship.mainShipContainer);
        }
        ships[0] = ship;
        ships[0].mapPosition = pos;
    }

    public int getCrewSalary()
    {
        return 5;
    }

    /// <summary>
    /// Upkeep is 2 per player-owned island plus 3 per person assigned on each of its tiles. For
    /// example, one owned island with tiles holding 2 and 1 people costs 2 + 9 = 11.
    /// </summary>
    public int getBaseMaintenance()
    {
        int baseMaintenance = 0;
        for(int a = 0;a < currentMap.islands.Count;a++)
        {
            if(currentMap.islands[a].ownership == IslandMapStruct.Ownership.ByPlayer)
            {
                baseMaintenance += 2; //Base cost

                for (int b = 0; b < currentMap.islands[a].tiles.Count; b++)
                {
                    baseMaintenance += currentMap.islands[a].tiles[b].peopleAssigned * 3;
                }
            }
        }
        return baseMaintenance;
    }

    public bool IsQuestTarget(int islandId)
    {
        for (int a = 0; a < questList.Count; a++)
        {
            if (questList[a].GetTargetIslandId() == islandId) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches on the target island and tile, unlike HasQuest, which uses the origin. Returns null
    /// instead of an empty list when nothing matches, so callers must check for null.
    /// </summary>
    public List<QuestGenerator.Quest> GetQuest(int islandId, int tileId)
    {
        List<QuestGenerator.Quest> questsFound = new List<QuestGenerator.Quest>();

        for (int a = 0; a < questList.Count; a++)
        {
            if (questList[a] == null)
            {
                continue;
            }
            if (questList[a].GetTargetIslandId() == islandId)
            {
                if (questList[a].GetTargetTileId() == tileId)
                {
                    questsFound.Add(questList[a]);
                }
            }
        }
        return questsFound.Count > 0 ? questsFound : null;
    }

    /// <summary>
    /// Moves the player ship to the capital, so ships must already hold a ship; init provides one.
    /// </summary>
    public void AssignMap(GameMap gameMap)
    {
        currentMap = gameMap;
        
        ships[0].mapPosition = currentMap.capitalIsland.mapPos;
        islandId = currentMap.capitalIsland.islandId;
    }

    /// <summary>
    /// Every read must mirror the order in Save. A missing or extra read shifts all later fields.
    /// </summary>
    public void Load(BinaryReader reader, int loadedSaveVer)
    {
        gameStarted = reader.ReadBoolean();
        gameTime = reader.ReadSingle();

        resources.Load(reader, loadedSaveVer);

        int shipCount = reader.ReadInt32();
        ships = new List<ShipData>(shipCount);
        for (int a = 0; a < shipCount; a++)
        {
            ships.Add(new ShipData(reader, loadedSaveVer));
        }

        currentMap = new GameMap(reader, loadedSaveVer);
        islandId = reader.ReadInt32();

        timer = new InGameTimer(reader, loadedSaveVer);
        
        // Preferences were not stored before version 6, so defaults are used and nothing is read
        // from the stream.
        if (loadedSaveVer < 6)
        {
            preferences = new SessionPreferences();
        } else
        {
            preferences = new SessionPreferences(reader, loadedSaveVer);
        }

        int questCount = reader.ReadInt32();
        questList = new List<QuestGenerator.Quest>();
        for (int a = 0; a < questCount; a++)
        {
            // The type tag that Save writes before each quest picks the subclass to construct,
            // which then reads its own fields.
            QuestGenerator.QUEST_TYPE qType = (QuestGenerator.QUEST_TYPE)reader.ReadInt32();
            switch (qType)
            {
                case QuestGenerator.QUEST_TYPE.TRAVEL:
                    questList.Add(new QuestGenerator.TravelQuest());
                    break;
                case QuestGenerator.QUEST_TYPE.FETCH:
                    questList.Add(new QuestGenerator.FetchQuest());
                    break;
                case QuestGenerator.QUEST_TYPE.MULTILAYER:
                    questList.Add(new QuestGenerator.MultiLayerQuest());
                    break;
            }
            questList[a].Load(reader, loadedSaveVer);
        }
        

        int flagCount = reader.ReadInt32();
        flagList = new List<string>();
        for (int a = 0; a < flagCount; a++)
        {
            flagList.Add(reader.ReadString());
        }

        markedItems = new List<string>();
        // Marked items exist only in saves from MARKED_ITEM_LIST onward. Older saves get an empty
        // list and nothing is read.
        if (loadedSaveVer >= Profile.Version.MARKED_ITEM_LIST)
        {
            int markedItemCount = reader.ReadInt32();
            for (int a = 0; a < markedItemCount; a++)
            {
                markedItems.Add(reader.ReadString());
            }
        }

        captain = new Captain(reader, loadedSaveVer);
        tutorialStep = (TUTORIAL_STEP)reader.ReadInt32();
        // The stored step is still read so the stream stays aligned, but BASE saves have it
        // overridden to mark the tutorial as finished.
        if(loadedSaveVer == Profile.Version.BASE) //In case v1.0 save
        {
            tutorialStep = TUTORIAL_STEP.TUTORIAL_OVER_COMPLETELY;
        }
        dailyActionTaken = reader.ReadBoolean();
        currentScreen = (CURRENT_SCREEN)reader.ReadInt32();
        priceDiscovery.Load(reader, loadedSaveVer);
    }

    /// <summary>
    /// Always writes every field, including preferences and marked items, so files written here
    /// load through the newest branches in Load.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        writer.Write(gameStarted);
        writer.Write(gameTime);

        resources.Save(writer);

        writer.Write(ships.Count);
        for (int a = 0; a < ships.Count; a++)
        {
            ships[a].Save(writer);
        }

        currentMap.Save(writer);
        writer.Write(islandId);

        timer.Save(writer);
        preferences.Save(writer);

        writer.Write(questList.Count);
        for (int a = 0; a < questList.Count; a++)
        {
            writer.Write((int)questList[a].qType);
            questList[a].Save(writer);
        }

        writer.Write(flagList.Count);
        for (int a = 0; a < flagList.Count; a++)
        {
            writer.Write(flagList[a]);
        }

        writer.Write(markedItems.Count);
        for (int a = 0; a < markedItems.Count; a++)
        {
            writer.Write(markedItems[a]);
        }

        captain.Save(writer);
        writer.Write((int)tutorialStep);
        writer.Write(dailyActionTaken);
        writer.Write((int)currentScreen);
        priceDiscovery.Save(writer);
    }

    /// <summary>
    /// Five base tiles plus the island expansion skill level; for example, level 1 gives 6.
    /// </summary>
    public int GetMaxBuildTiles()
    {
        return 5 + captain.gameSkills.availableSkills[GameSkills.ISLAND_EXPANSION_SKILL_ID].level;
    }
}
