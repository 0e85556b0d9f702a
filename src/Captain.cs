using UnityEngine;
using System.IO;

/// <summary>
/// This contains the data for a captain
/// </summary>
public class Captain
{
    /// <summary>
    /// Contains information for the captain's xp and level
    /// </summary>
    public ExpGainer captainExp;

    public GameSkills gameSkills;
    /// <summary>
    /// Initializes captain's xp and level information to a blank slate
    /// </summary>
    public Captain()
    {
        captainExp = new ExpGainer();

        gameSkills = new GameSkills();
    }

    /// <summary>
    /// Reads experience before skills, the same order Save writes them.
    /// </summary>
    public Captain(BinaryReader reader, int loadedSaveVer)
    {
        captainExp = new ExpGainer(reader, loadedSaveVer);

        gameSkills = new GameSkills();
        gameSkills.Load(reader, loadedSaveVer);
    }

    public void Save(BinaryWriter writer)
    {
        captainExp.Save(writer);
        gameSkills.Save(writer);
    }

    public int GetSparePoints()
    {
        // Each captain level gives one skill point: level 5 with 3 skill levels spent leaves 2.
        return captainExp.getLevel() - gameSkills.totalSkillLevel();
    }

    public bool HasSparePoints()
    {
        return captainExp.getLevel() > gameSkills.totalSkillLevel();
    }
}
