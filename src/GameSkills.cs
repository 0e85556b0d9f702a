/*
 * Defines the skill tree and holds the current level of each skill, keyed by an int id. The
 * constructor registers each skill by creating an UnlockableSkill and passing it the dictionary
 * and a static id field by ref. The created object is discarded, so registration happens only
 * through those ref arguments. Some calls pass an id filled by an earlier call, so a skill must be
 * registered below any skill whose id it uses. Save and Load store only id and level pairs, so the
 * tree itself always comes from this constructor.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameSkills
{
    public Dictionary<int, UnlockableSkill> availableSkills = new Dictionary<int, UnlockableSkill>();
    /// <summary>
    /// Static, so all instances share them. They are passed by ref again each time a GameSkills is
    /// constructed.
    /// </summary>
    public static int SHIP_SPEED_ID, FUEL_EFFICIENCY_ID, 
                    MARKET_SUCCESS_PERCENTAGE_SKILL_ID,
                    MARKET_PRICE_SKILL_ID,
                    OPTIMIZATION_SKILL_ID,
                    ECONOMICAL_SKILL_ID,
                    FARMER_SKILL_ID,
                    MINE_SUPERVISOR_SKILL_ID,
                    ISLAND_EXPANSION_SKILL_ID,
                    GATHERER_SKILL_ID,
                    TOOL_DURABILITY_SKILL_ID,
                    GLASSMAKER_SKILL_ID,
                    BLACKSMITHY_SKILL_ID,
                    BAKER_SKILL_ID,
                    RECRUITER_SKILL_ID,
                    UPGRADE_EFFICIENCY_SKILL_ID,
                    PLENTIFUL_SKILL_ID,
                    BANKING_SKILL_ID;
    /// <summary>
    /// The fourth argument is 0 or an id set by an earlier line. In every call the fifth argument
    /// equals the length of the value array, for example 3 with { 5, 10, 15 }.
    /// </summary>
    public GameSkills()
    {
        new UnlockableSkill("travel_time", "travel_time_name", "travel_time_desc", 0, 2, ref availableSkills, ref SHIP_SPEED_ID, new int[] { 10, 20 });
        new UnlockableSkill("fuel_efficiency", "fuel_efficiency_name", "fuel_efficiency_desc", SHIP_SPEED_ID, 2, ref availableSkills, ref FUEL_EFFICIENCY_ID, new int[] { 10, 20 });
        new UnlockableSkill("tax_optimization", "tax_optimization_skill_name", "tax_optimization_skill_desc", 0, 2, ref availableSkills, ref OPTIMIZATION_SKILL_ID, new int[] { 25, 50 });
        new UnlockableSkill("plentiful", "plentiful_skill_name", "plentiful_skill_desc", OPTIMIZATION_SKILL_ID, 1, ref availableSkills, ref PLENTIFUL_SKILL_ID, new int[] { 25 });
        new UnlockableSkill("market_percentage", "market_percentage_skill_name", "market_percentage_skill_desc", PLENTIFUL_SKILL_ID, 3, ref availableSkills, ref MARKET_SUCCESS_PERCENTAGE_SKILL_ID, new int[] { 5, 10, 15 });
        new UnlockableSkill("market_bargaining", "market_bargaining_skill_name", "market_bargaining_skill_desc", MARKET_SUCCESS_PERCENTAGE_SKILL_ID, 3, ref availableSkills, ref MARKET_PRICE_SKILL_ID, new int[] { 13, 25, 40 });
        new UnlockableSkill("recruiter", "recruiter_skill_name", "recruiter_skill_desc", 0, 1, ref availableSkills, ref RECRUITER_SKILL_ID, new int[] { 50 });

        new UnlockableSkill("economical", "economical_skill_name", "economical_skill_desc", 0, 2, ref availableSkills, ref ECONOMICAL_SKILL_ID, new int[] { 10, 20 });

        new UnlockableSkill("island_expansion", "island_expansion_skill_name", "island_expansion_skill_desc", 0, 1, ref availableSkills, ref ISLAND_EXPANSION_SKILL_ID, new int[] { 1 });
        new UnlockableSkill("upgrade_efficiency", "upgrade_skill_name", "upgrade_skill_desc", 0, 1, ref availableSkills, ref UPGRADE_EFFICIENCY_SKILL_ID, new int[] { 25 });

        new UnlockableSkill("gatherer", "gatherer_skill_name", "gatherer_skill_desc", 0, 2, ref availableSkills, ref GATHERER_SKILL_ID, new int[] { 1, 2 });
        new UnlockableSkill("tool_durability", "tool_durability_skill_name", "tool_durability_skill_desc", GATHERER_SKILL_ID, 2, ref availableSkills, ref TOOL_DURABILITY_SKILL_ID, new int[] { 25, 50});

        new UnlockableSkill("farmer", "farmer_skill_name", "farmer_skill_desc", GATHERER_SKILL_ID, 1, ref availableSkills, ref FARMER_SKILL_ID, new int[] { 15 });
        new UnlockableSkill("glassmaker", "glassmaker_skill_name", "glassmaker_skill_desc", 0, 2, ref availableSkills, ref GLASSMAKER_SKILL_ID, new int[] { 20, 40 });
        new UnlockableSkill("blacksmith", "blacksmith_skill_name", "blacksmith_skill_desc", 0, 2, ref availableSkills, ref BLACKSMITHY_SKILL_ID, new int[] { 20, 40 });
        new UnlockableSkill("baker", "baker_skill_name", "baker_skill_desc", 0, 1, ref availableSkills, ref BAKER_SKILL_ID, new int[] { 50 });

        new UnlockableSkill("mine_supervisor", "mine_supervisor_skill_name", "mine_supervisor_skill_desc", 0, 2, ref availableSkills, ref MINE_SUPERVISOR_SKILL_ID, new int[] { 15, 30 });

        new UnlockableSkill("banking", "banking_skill_name", "banking_skill_desc", 0, 2, ref availableSkills, ref BANKING_SKILL_ID, new int[] { 1, 2 });
    }

    /// <summary>
    /// Applies saved levels to skills already registered by the constructor. An id with no
    /// registered skill is read and dropped, and a registered skill missing from the save keeps its
    /// current level.
    /// </summary>
    public void Load(BinaryReader reader, int loadedSaveVer)
    {
        int skillCount = reader.ReadInt32();
        for (int a = 0; a < skillCount; a++)
        {
            int skillId = reader.ReadInt32();
            int skillLevel = reader.ReadInt32();
            if (availableSkills.ContainsKey(skillId))
            {
                availableSkills[skillId].level = skillLevel;
            }
        }
    }

    /// <summary>
    /// Writes the count and then an id and level for each entry, the exact pairs that Load reads
    /// back.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        writer.Write(availableSkills.Count);
        foreach (KeyValuePair<int, UnlockableSkill> skillEntry in availableSkills)
        {
            writer.Write(skillEntry.Key);
            writer.Write(skillEntry.Value.level);
        }
    }

    /// <summary>
    /// Turns the string id into the dictionary key through UnlockableSkill.GetHashCode. Returns
    /// null when no skill has that key.
    /// </summary>
    public UnlockableSkill getSkill(string skill_id)
    {
        int SKILL_ID = UnlockableSkill.GetHashCode(skill_id);
        if (availableSkills.ContainsKey(SKILL_ID))
        {
            return availableSkills[SKILL_ID];
        }
        return null;
    }

    /// <summary>
    /// Returns 0 for an unknown id instead of throwing as direct indexing would.
    /// </summary>
    public int GetSkillLevel(int SKILL_ID)
    {
        if(availableSkills.ContainsKey(SKILL_ID))
        {
            return availableSkills[SKILL_ID].level;
        }
        return 0;
    }

    /// <summary>
    /// Sums the levels of all registered skills.
    /// </summary>
    public int totalSkillLevel()
    {
        int total = 0;
        foreach(KeyValuePair<int, UnlockableSkill> skillEntry in availableSkills)
        {
            total += skillEntry.Value.level;
        }
        return total;
    }
}
