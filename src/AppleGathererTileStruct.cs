/*
 * Adds apples once per day while enough people are assigned, and the captain's farming skill gives
 * a chance to double the harvest.
 */
using UnityEngine;

public class AppleGathererTileStruct : IslandTileStruct {

    public AppleGathererTileStruct()
    {

    }

    public AppleGathererTileStruct(string _buildingType, int _buildingLevel, int _islandId)
        : base(_buildingType, _buildingLevel, _islandId, 2)
    {
        
    }

    public override void NewDay(int dayNum)
    {        
        if (peopleAssigned >= peopleToOperate)
        {
            int farmingTraitChance = 0;
            int basePickedApples = 2;

            if (Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.FARMER_SKILL_ID].level > 0)
            {
                // The skill percentage is scaled to a 0 to 100 chance. At skill level 0 the chance
                // stays 0, so the harvest is never doubled.
                farmingTraitChance = (int)(100f * Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.FARMER_SKILL_ID].getPercentageBasedOnLevelEffects());
            }

            // Random.Range(1, 101) returns 1 to 100, so a 30% chance succeeds on rolls 1 to 30.
            if(UnityEngine.Random.Range(1,101) <= farmingTraitChance)
            {
                basePickedApples *= 2;
            }

            // The base of 2 becomes 4 on a hit and is multiplied by level + 1, so a level 2
            // building yields 6 apples, or 12 on a hit.
            ProduceResource("res_apple", (buildingLevel +1) * basePickedApples, true);
        }
    }
}
