/*
 * Holds the world map: its size, ordered island list, capital, faction relations, optional fog
 * reveal map and game-mode settings. The reader constructor reads these in the same fixed binary
 * order that Save writes them. After ConnectToTimeEvents registers the map with the ObserverEngine
 * singleton, Receive turns timer messages into NewDay and NewMonth calls, which fan out to every
 * tile of every island. Receive also routes produced resources into an island's storage tile. The
 * query methods scan islands and their tiles to find islands by id or by building type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameMap : ObserverEngine.ObserverListener
{
    /// <summary>
    /// A position in this list is used directly as an index by Receive, by the saved capital
    /// reference and by quest code, so reordering it changes what those indices point to.
    /// </summary>
    public List<IslandMapStruct> islands;
    public int mapW = 0;
    public int mapH = 0;

	public FogOfWar.RevealMap revealMap;

	public IslandMapStruct capitalIsland;

	/// <summary>
	/// Being a struct, gamemodeSettings is copied by value on assignment, but wincondition is an
	/// object reference, so copies share the same condition.
	/// </summary>
	public struct MapSettings
	{
		public bool extraBig;
		public Wincondition wincondition;
	}

	public FactionRelationship factions;

	public MapSettings gamemodeSettings;

	/// <summary>
	/// Builds an empty map; revealMap and capitalIsland stay null until set from outside, and Save
	/// then writes them as absent.
	/// </summary>
	public GameMap(int W, int H, MapSettings _gamemodeSettings)
    {
        mapW = W;
        mapH = H;
		this.gamemodeSettings = _gamemodeSettings;

		islands = new List<IslandMapStruct>();
		factions = new FactionRelationship();

		revealMap = null;
		capitalIsland = null;
    }

    /// <summary>
    /// Reads fields in exactly the order Save writes them, so a change to one must be mirrored in
    /// the other.
    /// </summary>
    public GameMap(BinaryReader reader, int loadedSaveVer)
    {
        mapW = reader.ReadInt32();
        mapH = reader.ReadInt32();

		bool gamemodeLoad = reader.ReadBoolean();

		gamemodeSettings = new MapSettings();

		if (gamemodeLoad)
		{
			// The saved type picks which condition subclass to construct with 0; that subclass's
			// Load then reads its own saved state.
			Wincondition.ConditionType condType = (Wincondition.ConditionType)reader.ReadInt32();

			switch (condType)
			{
				case Wincondition.ConditionType.NONE:
					gamemodeSettings.wincondition = new Wincondition(condType, 0);
					break;
				case Wincondition.ConditionType.GET_RICH:
					gamemodeSettings.wincondition = new GatherGoldWincondition(0);
					break;
				case Wincondition.ConditionType.FEED_THE_MONSTER:
					gamemodeSettings.wincondition = new FeedTheMonsterCondition(0);
					break;

				case Wincondition.ConditionType.BUILD_A_LIGHTHOUSE:
					gamemodeSettings.wincondition = new BuildLighthouseWincondition(0);
					break;
			}

			gamemodeSettings.wincondition.Load(reader, loadedSaveVer);
		}

		int numIslands = reader.ReadInt32();
		islands = new List<IslandMapStruct>();

        for (int i = 0; i < numIslands; i++)
        {
            islands.Add(new IslandMapStruct(reader, loadedSaveVer));
        }

		int capitalIslandId = reader.ReadInt32();
		// The capital is stored as a list index, so it depends on islands being loaded in saved
		// order; -1 is a map with no capital.
		capitalIsland = capitalIslandId >= 0 ? islands[capitalIslandId] : null;


		factions = new FactionRelationship();
		factions.Load(reader, loadedSaveVer);

		bool revealMapUsed = reader.ReadBoolean();

		if (revealMapUsed)
		{
			// Created at 0 by 0 and then filled by Load from the stream.
			revealMap = new FogOfWar.RevealMap(0, 0);
			revealMap.Load(reader, loadedSaveVer);
		}
	}

    public void Save(BinaryWriter writer)
    {
        writer.Write(mapW);
        writer.Write(mapH);

		// A null win condition is written as a single false flag, so Load reads neither a type nor
		// condition data.
		if (this.gamemodeSettings.wincondition != null)
		{
			writer.Write(true);

			writer.Write((int)this.gamemodeSettings.wincondition.conditionType);
			this.gamemodeSettings.wincondition.Save(writer);
		}
		else
			writer.Write(false);

		writer.Write(islands.Count);

		for (int i = 0; i < islands.Count; i++)
        {
            islands[i].Save(writer);
        }

		// IndexOf gives -1 when capitalIsland is null or not in the list, which Load turns back
		// into no capital.
		writer.Write(islands.IndexOf(this.capitalIsland));

		factions.Write(writer);

		if (revealMap != null)
		{
			writer.Write(true);
			revealMap.Save(writer);
		}
		else
			writer.Write(false);

	}

    public void AddIsland(IslandMapStruct island)
    {
        islands.Add(island);
    }

    public void NewDay(int dayNum)
    {
        foreach (IslandMapStruct i in islands)
        {
            foreach (IslandTileStruct t in i.tiles)
            {
                t.NewDay(dayNum);
            }
        }
    }

    public void NewMonth(int monthNum)
    {
        foreach (IslandMapStruct i in islands)
        {
            foreach (IslandTileStruct t in i.tiles)
            {
                t.NewMonth(monthNum);
            }
        }
    }

    public void ConnectToTimeEvents()
    {
        // Registration is required before Receive gets any message; the map does nothing on its
        // own.
        SingletonTemplate<ObserverEngine>.instance.AddListener("IN_GAME_DAY_TIMER", this);
        SingletonTemplate<ObserverEngine>.instance.AddListener("ISLAND_DATA", this);
    }

    public void Receive(ObserverEngine.ObserverMessage message)
    {
        // Each key is checked separately, and payload values are cast from message.data using the
        // keys the senders use.
        if (message.key == "IN_GAME_TIMER_NEW_DAY")
        {
            NewDay((int)message.data[InGameTimer.TIMER_NEW_DAY_VALUE]);
        }

        if (message.key == "IN_GAME_TIMER_NEW_MONTH")
        {
            NewMonth((int)message.data[InGameTimer.TIMER_NEW_MONTH_VALUE]);
        }

        if (message.key == "RESOURCE_PRODUCED")
        {
            bool storeProduce = (bool)message.data[IslandTileStruct.RESOURCE_ADD_TO_STORAGE_KEY];
            if (storeProduce)
            {
                int target = (int)message.data[IslandTileStruct.RESOURCE_PRODUCED_WHERE_ISLAND_KEY];
                // -1 means produce bound for no island; any other value is used directly as an
                // index into islands.
                if (target != -1)
                {
                    StorageTileStruct store = null;

                    foreach (IslandTileStruct t in this.islands[target].tiles)
                    {
                        if (t.buildingType == "ixnenex_storage")//this only works when there is only one storage facility on an island
                        {
                            store = t as StorageTileStruct;
                            break;
                        }
                    }

                    // Nothing is stored when the island has no tile of that building type or it is
                    // not a StorageTileStruct.
                    if (store != null)
                    {
                        string key = (string)message.data[IslandTileStruct.RESOURCE_NAME_KEY];
                        int amount = (int)message.data[IslandTileStruct.RESOURCE_AMOUNT_KEY];
                        // The amount is added with the resource's max stack size passed along to
                        // the inventory.
                        store.inventory.Add(key, amount, ResourceLoader.GetMaxStackSize(key));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Searches by the islandId field rather than list position, returning null when no island
    /// carries that id.
    /// </summary>
    public IslandMapStruct GetIslandWithId(int targetIsland)
    {
        for (int i = 0; i < this.islands.Count; i++)
        {
            if (this.islands[i].islandId == targetIsland)
                return this.islands[i];
        }

        return null;
    }

    /// <summary>
    /// Adds each unvisited island at most once, breaking at the first tile with the building, and
    /// keeps the islands list order.
    /// </summary>
    public List<IslandMapStruct> getUnvisitedIslandsWithBuilding(string buildingType)
    {
        List<IslandMapStruct> retList = new List<IslandMapStruct>();

        for (int i = 0; i < islands.Count; i++)
        {
            if (!islands[i].visited)
            {
                foreach (IslandTileStruct t in islands[i].tiles)
                {
                    if (t.buildingType == buildingType)
                    {
                        retList.Add(islands[i]);
                        break;
                    }
                }
            }
        }

        return retList;
    }

    /// <summary>
    /// Same scan without the visited filter; the quest generators take element 0 of this result, so
    /// list order decides which island they use.
    /// </summary>
    public List<IslandMapStruct> getIslandsWithBuilding(string buildingType)
    {
        List<IslandMapStruct> retList = new List<IslandMapStruct>();

        for (int i = 0; i < islands.Count; i++)
        {
            foreach (IslandTileStruct t in islands[i].tiles)
            {
                if (t.buildingType == buildingType)
                {
                    retList.Add(islands[i]);
                    break;
                }
            }
        }

        return retList;
    }
}
