/*
 * Describes one skill in a tree. The constructor registers the skill in a shared dictionary under
 * a hash of its key and returns that hash through skill_id. Levels run from 0 to max_level.
 * levelEffects holds one percentage per level; it is read as a fraction for the current level and
 * inserted into the translated description text.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnlockableSkill
{
    public const int NULL_REQUIREMENT_HASH = 0;
    public string name;
    public string desc;
    public int dependency;
    public int hash;
    public int max_level;
    public int level;
    public int[] levelEffects;


    public UnlockableSkill(string skill_key, string _name, string _desc, int _dependency, int _max_level, ref Dictionary<int, UnlockableSkill> skill_list, ref int skill_id, int[] _levelEffects = null)
    {
        // A fixed string hash (not string.GetHashCode, which varies per process), so saved ids
        // still match after a reload.
        hash = GetHashCode(skill_key);
        skill_id = hash;
        name = _name;
        desc = _desc;
        dependency = _dependency;
        levelEffects = _levelEffects;

        // Indexing instead of Add means a second skill with the same key replaces the first rather
        // than throwing.
        skill_list[hash] = this;
        max_level = _max_level;
        level = 0;
    }

    /// <summary>
    /// Polynomial hash with multiplier 31 over the UTF-16 chars, where unchecked lets it wrap. For
    /// "ab": 97 * 31 + 98 = 3105.
    /// </summary>
    public static int GetHashCode(string skillname)
    {
        int hash = 0;
        foreach (char c in skillname)
        {
            hash = unchecked(hash * 31 + c);
        }
        return hash;
    }


    public bool CanLevelUp()
    {
        return (level < max_level);
    }

    /// <summary>
    /// Level 0 gives 0. Otherwise it uses the entry for the current level, so an entry of 15 at
    /// index 2 gives 0.15 at level 3. levelEffects must be set once level is above 0.
    /// </summary>
    public float getPercentageBasedOnLevelEffects()
    {
        if (level == 0)
        {
            return 0;
        }
        else
        {
            return (levelEffects[level - 1]) / 100.0f;
        }
    }

    /// <summary>
    /// Clamps at max_level and logs only when the level actually rose.
    /// </summary>
    public void LevelUp()
    {
        level += 1;
        if (level > max_level)
        {
            level = max_level;
        }
        else
        {
            Debug.Log("levelled up " + name);
        }


    }

    /// <summary>
    /// Are we retrieving a level up description or a normal description
    /// Different color.
    /// </summary>
    /// <param name="forLevelUp"></param>
    /// <returns></returns>
    public string GetTranslatedDescription(bool forLevelUp)
    {
        // Without levelEffects the translated text is returned unformatted.
        if (levelEffects == null)
            return TranslationHandler.Translate(desc);
        if (forLevelUp)
            return string.Format(TranslationHandler.Translate(desc), "<color=green>" + levelEffects[Mathf.Min(Mathf.Max(0, level - 1), levelEffects.Length - 1)] + "</color>");

        // Apply the correct description.
        return string.Format(TranslationHandler.Translate(desc), "<color=red>" + levelEffects[Mathf.Min(level, levelEffects.Length - 1)] + "</color>");
    }

    public string GetTranslatedName()
    {
        return TranslationHandler.Translate(name);
    }
}
