using System.IO;
using UnityEngine;

/// <summary>
/// Tracks gain of experience for a character. Persistant on the level
/// of the gameSession.
/// </summary>
public class ExpGainer {
	public const string EXP_CHANNEL = "EXP_GAINED";
	public const string EXP_GAINED_MESSAGE_KEY = "EXP_GAINED";
	public const string SKILL_LEARNED_MESSAGE_KEY = "SKILL_LEARNED";

	public const int HAD_LEVEL_UP_KEY = 0;
	public const int LEVEL_VALUE_KEY = 1;
	public const int CURRENT_EXP_KEY = 2;

	private const double MARGINAL_PERCENT_INCREASE_EXP = 0.1;

	private double exp;
	private int level;

	/// <summary>
	/// Saved and loaded with the exp data, so a changed default does not affect loaded sessions.
	/// </summary>
	private float BASE_EXP = 100; //Exp at level 0 times (LVL+1) plus 0.1 times (LVL+2)

	public ExpGainer () {
		level = 0;
	}

	/// <summary>
	/// Fields are read in the order Save writes them: double, int, float. loadedSaveVer is not
	/// used.
	/// </summary>
	public ExpGainer(BinaryReader reader, int loadedSaveVer) {
		exp = reader.ReadDouble();
		level = reader.ReadInt32();
		BASE_EXP = reader.ReadSingle();
	}

	public void Save(BinaryWriter writer) {
		writer.Write(exp);
		writer.Write(level);
		writer.Write(BASE_EXP);
	}

	/// <summary>
	/// Grants experience points to the player.
	/// </summary>
	/// <param name="expGained">Exp gained.</param>
	public void GainExp(double expGained) {
		exp += expGained;
		bool hadLevelUp = false;
		// The loop handles several level-ups from one large gain; reaching the cap levels up.
		while ( exp >= getMaxLevelExp() ) {
			exp -= getMaxLevelExp();
			level += 1;
			hadLevelUp = true;
		}
		ObserverEngine.ObserverMessage om = new ObserverEngine.ObserverMessage(EXP_GAINED_MESSAGE_KEY);
		// Exactly one message is sent per call, even if several levels were gained.
		om.data[HAD_LEVEL_UP_KEY] = hadLevelUp;
		om.data[LEVEL_VALUE_KEY] = level;
		om.data[CURRENT_EXP_KEY] = exp;
		ObserverEngine.instance.SendGameMessage(EXP_GAINED_MESSAGE_KEY,om);
	}

	/// <summary>
	/// Gets the base exp of the specified level.
	/// </summary>
	/// <returns>The level exp.</returns>
	/// <param name="lvl">Level.</param>
	public double getLevelExp(int lvl) {
		return BASE_EXP*(lvl+1);
	}

	public double getMaxLevelExp() {
		// The cap is BASE_EXP times (level+1), plus 10% of the next level's value: at level 0 it
		// is 100+20=120, and at level 1 it is 200+30=230.
		return getLevelExp(level)+(getLevelExp(level+1)*MARGINAL_PERCENT_INCREASE_EXP);
	}

	public double getExp() {
		return exp;
	}
	public int getLevel() {
		return level;
	}
}
