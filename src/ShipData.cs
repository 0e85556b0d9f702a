/*
 * Holds one ship's state, its cargo container, map position, crew, fuel and addon slots, along
 * with a shared price table for addons. A ship is built either from a save stream, reading fields
 * in the exact order Save writes them, or from given stats with each addon slot empty. Fuel, crew
 * and addon changes are announced through ObserverEngine on the fuel and crew channels. Addons
 * wear down through takeModuleDurability and fall back to an empty slot when their durability runs
 * out.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public class ShipData
{
	public enum SHIP_ADDON : short {NONE, STORAGE, BASKETS, AXES, IRON_PICKAXES, STEEL_PICKAXES, FISHING_NETS, BUNKS, BATTERY, SAILS, SHOVELS, STURDY_SHOVELS, STURDY_PICKAXES, SPYGLASS, AUTOCHARGER, SAILS_2};
	public enum SHIP_TYPE : short {VERY_SMOL, SMOL, MEDIUM, LARGE, YUGE};
	/// <summary>
	/// Durability starts at 1 when installed and falls with each use until the slot is emptied.
	/// </summary>
	public struct ShipAddonSlot
	{
		public SHIP_ADDON addon;
		public float durability;

		public ShipAddonSlot(SHIP_ADDON _type, float _durability)
		{
			addon = _type;
			durability = _durability;
		}
	}

	public const string SHIP_CHANNEL = "ship_info";
	public const string SHIP_DOCKED_MESSAGE = "ship_docked";
	
	public ResourceContainer mainShipContainer;
	private float lastMessageSent = -1f;

	public Vector2 mapPosition;

	public int crew;
	public int maxCrew;
	public int optimalCrew;

	public int maintenanceCost;

	public int addonSlotAmount;

	public float maxFuel;
	public float currentFuel;
	private float consumptionPerSecond;
	public const string FUEL_CHANNEL = "fuel";
	public const string FUEL_MESSAGE_KEY = "fuel";
	public const string MODULE_USAGE_KEY = "module";
	public const int CREW_ADDITION_KEY = 0;
	public const int CREW_TOTAL_VALUE_KEY = 1;
	public const int FUEL_PERCENTAGE_KEY = 0;
	public const int FUEL_CHANGE_VALUE_KEY = 1;
	public const int FUEL_NEW_TOTAL_VALUE_KEY = 2;
	public const int FUEL_INSTANT_INDICATOR_REFILL = 3;
	public const string CREW_CHANNEL = "crew";
	public const string CREW_MESSAGE_KEY = "crew";

	public bool docked;

	public SHIP_TYPE shipType;
	public int shipPrice;

	public float shipSpeed;
	public ShipAddonSlot[] addonSlots;

	/// <summary>
	/// Field order must mirror Save; addonSlotAmount is read before the slots and sets how many
	/// short type and float durability pairs follow.
	/// </summary>
	public ShipData(BinaryReader reader, int saveVer)
	{
		mainShipContainer = new ResourceContainer(reader, saveVer);
		float x = reader.ReadSingle();
		float y = reader.ReadSingle();
		mapPosition = new Vector2(x, y);

		crew = reader.ReadInt32();
		maxCrew = reader.ReadInt32();
		optimalCrew = reader.ReadInt32();
		maxFuel = reader.ReadSingle();
		currentFuel = reader.ReadSingle();
		consumptionPerSecond = reader.ReadSingle();
		maintenanceCost = reader.ReadInt32();
		addonSlotAmount = reader.ReadInt32();
		docked = reader.ReadBoolean();
		shipType = (ShipData.SHIP_TYPE)reader.ReadInt16();
		shipPrice = reader.ReadInt32();
		shipSpeed = reader.ReadSingle();
		addonSlots = new ShipAddonSlot[addonSlotAmount];
		for(int i = 0; i < addonSlotAmount; i++)
        {
			ShipData.SHIP_ADDON addonType = (ShipData.SHIP_ADDON)reader.ReadInt16();
			float durability = reader.ReadSingle();
			addonSlots[i] = new ShipAddonSlot(addonType, durability);
        }

	}

	/// <summary>
	/// Optimal crew comes before max crew in the parameters, the reverse of the field order.
	/// mapPosition and docked keep their defaults, a zero vector and false.
	/// </summary>
	public ShipData(ShipData.SHIP_TYPE _shipType, int storageCapacity, int _crew, int _optimalcrew, int _maxcrew, int _weeklyMaintenanceCost, float _currentFuel, float _maxFuel, float _consumptionPerSecond, int _addonSlots, int _shipPrice, float _shipSpeed)
	{
		mainShipContainer = new ResourceContainer(storageCapacity);
		crew = _crew;
		maxCrew = _maxcrew;
		optimalCrew = _optimalcrew;
		maxFuel = _maxFuel;
		currentFuel = _currentFuel;
		maintenanceCost = _weeklyMaintenanceCost;
		consumptionPerSecond = _consumptionPerSecond;
		addonSlotAmount = _addonSlots;
		addonSlots = new ShipAddonSlot[addonSlotAmount];
		for (int i = 0; i < addonSlotAmount; i++)
		{
			addonSlots[i] = new ShipAddonSlot(SHIP_ADDON.NONE, 0f);
		}
		shipType = _shipType;
		shipPrice = _shipPrice;
		shipSpeed = _shipSpeed;
	}

    public class ModulePurchaseRequirements
    {
		public readonly SHIP_ADDON addon;
		public readonly ResourceCostHint.ResourceCostRecord[] costs;
		public readonly string name;
		public bool unique = false;

		public ModulePurchaseRequirements(SHIP_ADDON _addon, ResourceCostHint.ResourceCostRecord[] _costs, string _name, bool _unique = false)
		{
			addon = _addon;
			costs = _costs;
			name = _name;
			unique = _unique;
		}

		public string GetDesc()
		{
			// Builds the description key from the name key, e.g. "addon_axes" gives
			// "addon_axes_desc".
			return name + "_desc";
		}
	}

	/// <summary>
	/// Entries exist only for the listed addons; indexing with STORAGE, FISHING_NETS, BUNKS or
	/// BATTERY throws KeyNotFoundException, so a lookup for those needs ContainsKey or TryGetValue.
	/// Early tools cost gold, later ones guild tickets, and the two sail entries are marked unique.
	/// </summary>
	public static readonly Dictionary<ShipData.SHIP_ADDON, ModulePurchaseRequirements> MODULE_PURCHASE_REQUIREMENTS = new Dictionary<ShipData.SHIP_ADDON, ModulePurchaseRequirements>()
	{
		{SHIP_ADDON.NONE, new ModulePurchaseRequirements(SHIP_ADDON.NONE, new ResourceCostHint.ResourceCostRecord[]{},"addon_none")},
		{SHIP_ADDON.AXES, new ModulePurchaseRequirements(SHIP_ADDON.AXES, new ResourceCostHint.ResourceCostRecord[]{ new ResourceCostHint.ResourceCostRecord(160, ResourceCostHint.ResourceCostRecord.resType.resource, "gold")},"addon_axes")},
		{SHIP_ADDON.BASKETS, new ModulePurchaseRequirements(SHIP_ADDON.BASKETS, new ResourceCostHint.ResourceCostRecord[]{ new ResourceCostHint.ResourceCostRecord(80, ResourceCostHint.ResourceCostRecord.resType.resource, "gold")},"addon_baskets")},
		{SHIP_ADDON.IRON_PICKAXES, new ModulePurchaseRequirements(SHIP_ADDON.IRON_PICKAXES, new ResourceCostHint.ResourceCostRecord[]{ new ResourceCostHint.ResourceCostRecord(250, ResourceCostHint.ResourceCostRecord.resType.resource, "gold")},"addon_iron_pickaxes")},
		{SHIP_ADDON.STEEL_PICKAXES, new ModulePurchaseRequirements(SHIP_ADDON.STEEL_PICKAXES, new ResourceCostHint.ResourceCostRecord[]{ new ResourceCostHint.ResourceCostRecord(500, ResourceCostHint.ResourceCostRecord.resType.resource, "gold")},"addon_steel_pickaxes")},
		{SHIP_ADDON.SAILS, new ModulePurchaseRequirements(SHIP_ADDON.SAILS, new ResourceCostHint.ResourceCostRecord[]{ new ResourceCostHint.ResourceCostRecord(500, ResourceCostHint.ResourceCostRecord.resType.resource, "gold")},"addon_sails", true)},
		{SHIP_ADDON.SHOVELS, new ModulePurchaseRequirements(SHIP_ADDON.SHOVELS, new ResourceCostHint.ResourceCostRecord[]{ new ResourceCostHint.ResourceCostRecord(80, ResourceCostHint.ResourceCostRecord.resType.resource, "gold")},"addon_shovels")},
		{SHIP_ADDON.STURDY_PICKAXES, new ModulePurchaseRequirements(SHIP_ADDON.STURDY_PICKAXES, new ResourceCostHint.ResourceCostRecord[]{ new ResourceCostHint.ResourceCostRecord(3, ResourceCostHint.ResourceCostRecord.resType.resource, "guild_ticket")},"addon_sturdy_pickaxes")},
		{SHIP_ADDON.STURDY_SHOVELS, new ModulePurchaseRequirements(SHIP_ADDON.STURDY_SHOVELS, new ResourceCostHint.ResourceCostRecord[]{ new ResourceCostHint.ResourceCostRecord(1, ResourceCostHint.ResourceCostRecord.resType.resource, "guild_ticket")},"addon_sturdy_shovels")},
		{SHIP_ADDON.SPYGLASS, new ModulePurchaseRequirements(SHIP_ADDON.SPYGLASS, new ResourceCostHint.ResourceCostRecord[]{ new ResourceCostHint.ResourceCostRecord(1, ResourceCostHint.ResourceCostRecord.resType.resource, "guild_ticket")},"addon_spyglass")},
		{SHIP_ADDON.AUTOCHARGER, new ModulePurchaseRequirements(SHIP_ADDON.AUTOCHARGER, new ResourceCostHint.ResourceCostRecord[]{ new ResourceCostHint.ResourceCostRecord(6, ResourceCostHint.ResourceCostRecord.resType.resource, "guild_ticket")},"addon_autocharger")},
		{SHIP_ADDON.SAILS_2, new ModulePurchaseRequirements(SHIP_ADDON.SAILS_2, new ResourceCostHint.ResourceCostRecord[]{ new ResourceCostHint.ResourceCostRecord(10, ResourceCostHint.ResourceCostRecord.resType.resource, "guild_ticket")},"addon_supersails", true)}
	};

	/// <summary>
	/// modulefound tells whether a slot had the addon; brokenModule is NONE unless that use wore it
	/// out.
	/// </summary>
	public struct ModuleUseResponse
    {
		public bool modulefound;
		public SHIP_ADDON brokenModule;
    }

	public ModuleUseResponse takeModuleDurability(SHIP_ADDON necessaryModule, float durabilityTaken)
    {
		ModuleUseResponse response;
		response = new ModuleUseResponse();
		response.brokenModule = SHIP_ADDON.NONE;
		response.modulefound = false;
		// Only the first matching slot is worn, since the loop stops once one is found. E.g.
		// durability 1 taking 0.3 per use is at 0.1 after three uses and at -0.2 on the fourth,
		// when the slot is cleared and the addon reported as broken.
		for(int i = 0; i < addonSlots.Length && !response.modulefound; i++)
        {
			if (addonSlots[i].addon == necessaryModule)
			{
				addonSlots[i].durability -= durabilityTaken;
				if (addonSlots[i].durability <= 0)
				{
					response.brokenModule = addonSlots[i].addon;
					addonSlots[i].addon = SHIP_ADDON.NONE;
				}
				response.modulefound = true;
			}
		}
		
		return response;
		
    }

	public bool hasAddon(SHIP_ADDON addon)
    {
		for(int i = 0; i < addonSlots.Length; i++)
        {
			if (addonSlots[i].addon == addon)
				return true;
        }
		return false;
    }

	public void Save(BinaryWriter writer)
	{
		mainShipContainer.Save(writer);
		writer.Write(mapPosition.x);
		writer.Write(mapPosition.y);

		writer.Write(crew);
		writer.Write(maxCrew);
		writer.Write(optimalCrew);
		writer.Write(maxFuel);
		writer.Write(currentFuel);
		writer.Write(consumptionPerSecond);
		writer.Write(maintenanceCost);
		writer.Write(addonSlotAmount);
		writer.Write(docked);
		// Type and addon enums are written as shorts to match the ReadInt16 calls in the reading
		// constructor.
		writer.Write((short)shipType);
		writer.Write(shipPrice);
		writer.Write(shipSpeed);
		for (int i = 0; i < addonSlotAmount; i++)
        {
			writer.Write((short)addonSlots[i].addon);
			writer.Write(addonSlots[i].durability);
        }
	}

	public void AddFuel(float _fuel, bool instantRefill = false)
    {
		// Clamps so the tank never exceeds maxFuel, e.g. max 100, current 90 and 25 offered adds
		// only 10, and the message reports 10.
		if (_fuel + currentFuel > maxFuel)
		{
			_fuel = maxFuel - currentFuel;
		}
		this.currentFuel += _fuel;
		SendFuelMessage(_fuel, instantRefill);
	}

	public bool RemoveFuel(float _fuel)
    {
		bool isFuelEnough = true;
        // A request larger than what is left empties the tank and reports failure.
        if (_fuel > currentFuel)
        {
			isFuelEnough = false;
			_fuel = maxFuel;
			currentFuel = 0;
        } else
        {
			this.currentFuel -= _fuel;
		}

		//Only send message if it's big enough since removal of fuel occurs each frame and is minuscule
		if(Time.realtimeSinceStartup - lastMessageSent > 0.5f || _fuel > maxFuel / 10f)
        {
			// Small removals reach listeners at most once per half second. When the tank runs dry
			// _fuel holds maxFuel, which exceeds a tenth of a positive maxFuel, so that message
			// goes out at once.
			lastMessageSent = Time.realtimeSinceStartup;
			SendFuelMessage(-_fuel);
        }

		return isFuelEnough;
    }

	public void SendFuelMessage(float changeValue, bool instant = false)
    {
		ObserverEngine.ObserverMessage msg = new ObserverEngine.ObserverMessage(ShipData.FUEL_MESSAGE_KEY);
		// The percentage divides by maxFuel, so maxFuel must be nonzero for a finite value.
		msg.data[ShipData.FUEL_PERCENTAGE_KEY] = currentFuel / maxFuel;
		msg.data[ShipData.FUEL_CHANGE_VALUE_KEY] = changeValue;
		msg.data[ShipData.FUEL_NEW_TOTAL_VALUE_KEY] = currentFuel;
		// instant is true for battery refills from storage, passed through AddFuel.
		msg.data[ShipData.FUEL_INSTANT_INDICATOR_REFILL] = instant;

		ObserverEngine.instance.SendGameMessage(ShipData.FUEL_CHANNEL, msg);
	}

	public int getFuelNeeded()
	{
		// Truncates, e.g. 100 minus 97.6 gives 2.
		return (int)(this.maxFuel - this.currentFuel);
	}

	public void TotalRefill()
    {
		AddFuel(maxFuel - currentFuel);
    }

	public const string SHIP_BATTERY = "res_battery";

	public bool HasFuelInStorage()
    {
		return mainShipContainer.hasItem(SHIP_BATTERY);
    }

	public int TryTakeFuelFromStorage()
    {
		// Asks for a fifth of the tank in batteries but at least 2, e.g. maxFuel 30 asks for 6 and
		// maxFuel 8 for 2; each battery taken adds one fuel unit, still capped by AddFuel.
		int amount = (int)Mathf.Max(2, maxFuel / 5);
		int takenAmount = mainShipContainer.RemoveItem(SHIP_BATTERY, amount, false);
		if (takenAmount > 0)
			AddFuel(takenAmount, true);

		return takenAmount;
    }

	public bool needsFuel()
	{
		// True only when at least one whole unit of room is left, while hasFuel treats anything
		// above 0.0001 as fuel.
		return this.maxFuel - this.currentFuel >= 1f;
	}

	public float getFuelConsumptionPerSecond(Profile p)
	{
		// Requires an active session with a captain. The skill share is subtracted from 1 and the
		// crew ratio scales the rest, e.g. base 2, skill 0.2 and ratio 0.625 give 2 × 0.8 × 0.625
		// = 1.0 per second.
		float consumption;
		consumption = consumptionPerSecond;
		consumption *= (1f - p.activeSession.captain.gameSkills.availableSkills[GameSkills.FUEL_EFFICIENCY_ID].getPercentageBasedOnLevelEffects());
		consumption *= getPerformanceRatio();
		return consumption;
	}
	public float getBaseConsumptionPerSecond()
    {
		return this.consumptionPerSecond;
    }

	public bool hasFuel()
	{
		return currentFuel > 0.0001f;
	}

	public float getPerformanceRatio()
	{
		// A quarter of performance comes free and the rest grows with crew, capped at 1, e.g. crew
		// 2 of optimal 4 gives 0.25 + 0.5 × 0.75 = 0.625.
		return Mathf.Min(1, 0.25f + (this.crew / (float)this.optimalCrew) * 0.75f);
	}

	public void SendCrewMessage(int changeValue)
    {
		ObserverEngine.ObserverMessage msg = new ObserverEngine.ObserverMessage(ShipData.CREW_MESSAGE_KEY);
		msg.data[ShipData.CREW_ADDITION_KEY] = changeValue;
		msg.data[ShipData.CREW_TOTAL_VALUE_KEY] = crew;
		ObserverEngine.instance.SendGameMessage(ShipData.CREW_CHANNEL, msg);
	}

	public void AddCrew(int _newCrew)
	{
		// Crew is capped at maxCrew, but the message reports the requested amount, not the actual
		// increase.
		if (_newCrew + this.crew > this.maxCrew)
		{
			this.crew = this.maxCrew;
		}
		else
		{
			this.crew += _newCrew;
		}
		SendCrewMessage(_newCrew);
	}
	public void RemoveCrew(int amount)
	{
		// Crew never drops below 1, but the message reports the requested amount as a loss, not
		// the actual change.
		if (this.crew - amount < 1)
		{
			this.crew = 1;
		}
		else
		{
			this.crew -= amount;
		}
		SendCrewMessage(-amount);
	}

	public static string ShipTypeToSizeString(ShipData.SHIP_TYPE shipType)
    {
        switch (shipType)
        {
			case ShipData.SHIP_TYPE.VERY_SMOL:
				return "very_small_ship_size_name";
			case ShipData.SHIP_TYPE.SMOL:
				return "small_ship_size_name"; 
			case ShipData.SHIP_TYPE.MEDIUM:
				return "medium_ship_size_name";
			case ShipData.SHIP_TYPE.LARGE:
				return "large_ship_size_name";
			case ShipData.SHIP_TYPE.YUGE:
				return "huge_ship_size_name";
        }
        // Values outside the enum yield an empty key.
        return string.Empty;
    }

    public void InstallAddon(int addonSlot, SHIP_ADDON addonType)
    {
		// Replaces whatever the slot held with a fresh addon at durability 1; the index must lie
		// within addonSlots. The notice goes out on the fuel channel under the module key.
		addonSlots[addonSlot] = new ShipAddonSlot(addonType, 1f);
		SingletonTemplate<ObserverEngine>.instance.SendGameMessage(FUEL_CHANNEL, new ObserverEngine.ObserverMessage(MODULE_USAGE_KEY));
	}
}
