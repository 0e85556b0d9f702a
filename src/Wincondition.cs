using System.Collections.Generic;

/// <summary>
/// A playable objective, used in a cointainer
/// </summary>
public class Wincondition
{
    /// <summary>
    /// Available wincondition types
    /// </summary>
    public enum ConditionType
    {
        NONE = 0,
        GET_RICH = 1,
        PLANT_PLANTS = 2,
        FEED_THE_MONSTER = 3,
        BUILD_A_LIGHTHOUSE = 4,
        OWN_6_ISLANDS = 5,
        REVEAL_WHOLE_MAP = 6
    }

    /// <summary>
    /// Types of duration
    /// </summary>
    public enum ConditionLength
    {
        SHORT = 0,
        MEDIUM = 1,
        LONG = 2,
        VERY_LONG = 3
    }

    public List<KeyValuePair<ConditionLength, int>> conditionTypes;

    public ConditionType conditionType;
    
    /// <summary>
    /// How much progress made so far
    /// </summary>
    public int progress;

    /// <summary>
    /// When watching for progress, target progress is when it should trigger
    /// </summary>
    public int targetProgress;

    /// <summary>
    /// Internal for whether the wincondition was triggered or not
    /// </summary>
    public bool triggered;

    /// <summary>
    /// This constructor leaves targetProgress at 0, so any SetProgress call counts as reaching it.
    /// </summary>
    public Wincondition(ConditionType _conditionType, List<KeyValuePair<ConditionLength, int>> possibleConditions)
    {
        conditionType = _conditionType;
        progress = 0;
        conditionTypes = possibleConditions;
    }

    public Wincondition(ConditionType _conditionType, int _targetProgress)
    {
        conditionType = _conditionType;
        progress = 0;
        targetProgress = _targetProgress;
    }

    /// <summary>
    /// Simple progress, add that integer to current procgress, wincon triggers right away if above the required.
    /// </summary>
    /// <param name="_amount">Incremental addition</param>
    /// <returns>True if triggered</returns>
    public bool AddToProgress(int _amount)
    {
        // Negative amounts lower progress; the target check still runs.
        return SetProgress(progress + _amount);
    }

    /// <summary>
    /// Simple progress, set to amount, wincon triggers right away if above the required.
    /// </summary>
    /// <param name="newProgressValue">Set progress to that point</param>
    /// <returns>True if triggered</returns>
    public bool SetProgress(int newProgressValue)
    {
        progress = newProgressValue;
        if (progress >= targetProgress)
        {
            UnityEngine.Debug.Log("Victory!");
            SingletonTemplate<ObserverEngine>.instance.SendGameMessage("GAME_STATE", new ObserverEngine.ObserverMessage("GAME_VICTORY"));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Remaning amount to trigger.
    /// </summary>
    /// <returns>difference, cannot be excessive</returns>
    public int getRemainingProgress()
    {
        // Clamped so overshooting the target gives 0 rather than a negative number.
        if (progress > targetProgress)
        {
            return 0;
        }
        return targetProgress - progress;
    }

    /// <summary>
    /// Standard GUI representation of progress
    /// </summary>
    /// <param name="session">Game session given the condition's ongoing</param>
    /// <returns>formatted string to progress</returns>
    public virtual string getProgress(GameSession session)
    {
        if (conditionType == ConditionType.NONE)
        {
            return TranslationHandler.Translate("infinite_mode"); 
        }
        return ""+progress+"/"+targetProgress;
    }

    /// <summary>
    /// Written as type, progress, target, then the triggered flag; Load must read them in the same
    /// order.
    /// </summary>
    public virtual void Save(System.IO.BinaryWriter writer)
    {
        writer.Write((int)conditionType);
        writer.Write(progress);
        writer.Write(targetProgress);
        writer.Write(triggered);
    }

    public virtual void Load(System.IO.BinaryReader reader, int loadedSaveVer)
    {
        conditionType = (Wincondition.ConditionType)reader.ReadInt32();
        progress = reader.ReadInt32();
        targetProgress = reader.ReadInt32();

        // Saves older than version 5 carry no triggered flag, so it defaults to false and nothing
        // extra is read.
        if (loadedSaveVer < 5)
        {
            triggered = false;
        }
        else
        {
            triggered = reader.ReadBoolean();
        }
    }

    /// <summary>
    /// If the wincondition has a target island zoom on, return its id, otherwise return -1
    /// </summary>
    /// <param name="session">Game session session, for search</param>
    /// <returns>id or -1</returns>
    public virtual int GetTargetIslandId(GameSession session)
    {
        return -1;
    }
}
