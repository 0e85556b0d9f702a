/*
 * Keeps an investment that grows on each new day by a fifth of the interest rate's excess over 1.
 * The rate is rolled at construction and rerolled with a banking-skill bonus when the day number
 * is 0. The investment, credit score and rate are saved after the base tile fields, in the order
 * Load reads them.
 */
using System.IO;
using UnityEngine;

public class BankTileStruct : IslandTileStruct {
    public double investment;

    public int creditScore;
    public float interestRate;

    public const float MIN_RATE = 1.01f;
    public const float MAX_RATE = 1.05f;


    public BankTileStruct()
    {

    }

    public BankTileStruct(string _buildingType, int _buildingLevel, int _islandId)
        : base(_buildingType, _buildingLevel, _islandId, 0)
    {
        RefreshRate();
    }

    public override void Load(BinaryReader reader, int saveVer)
    {
        base.Load(reader, saveVer);
        investment = reader.ReadDouble();
        creditScore = reader.ReadInt32();
        interestRate = reader.ReadSingle();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(investment);
        writer.Write(creditScore);
        writer.Write(interestRate);
    }


    public override void NewDay(int dayNum)
    {
        // ADD INTEREST

        investment *= 1 + ((interestRate - 1) / 5);

        // This call's interest uses the old rate, so a rerolled rate applies from the next call.
        if (dayNum == 0)
        {
            RefreshRate(Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.BANKING_SKILL_ID].getPercentageBasedOnLevelEffects());
        }
    }


    private void RefreshRate(float extra = 0)
    {
        // Float Random.Range, so the rate falls between 1.01 and 1.05, raised by the banking skill
        // (0.01 per level).
        interestRate = UnityEngine.Random.Range(MIN_RATE, MAX_RATE) + extra;
    }
}
