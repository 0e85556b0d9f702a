/*
 * Tracks the lighthouse goal. Progress counts build steps toward targetProgress. getProgress reads
 * the first island that has the lighthouse building and picks one of three texts: a done text once
 * triggered, the step count with the island name once the island is visited, or otherwise a
 * direction from the capital island. GetTargetIslandId returns that same island's id for the map
 * to focus on.
 */
using System.Collections.Generic;

/// <summary>
/// Objective to build up the lighthouse on its island.
/// </summary>
public class BuildLighthouseWincondition : Wincondition
{
    /// <summary>
    /// Amount of maximum steps
    /// </summary>
    public const int MAX_LIGHTHOUSE_STEP_PROGRESS = 5;

    public const int PROGRESS_IDX = 0;

    public const string LIGHTHOUSE_CHANNEL = "lighthouse";
    public const string BUILD_PROGRESS_KEY = "buildprogress";

    public BuildLighthouseWincondition(int maxBuildSteps) : base(ConditionType.BUILD_A_LIGHTHOUSE, maxBuildSteps)
    {
    }

    /// <summary>
    /// The default target is MAX_LIGHTHOUSE_STEP_PROGRESS, so five build steps complete the goal.
    /// </summary>
    public BuildLighthouseWincondition() : this(MAX_LIGHTHOUSE_STEP_PROGRESS)
    {
    }

    public override string getProgress(GameSession session)
    {
        // Only the first match is used, and an empty list falls through to the "Not found" text.
        List<IslandMapStruct> islandsWithLighthouse = session.currentMap.getIslandsWithBuilding("ixnenex_lighthouse");
        if (islandsWithLighthouse.Count > 0)
        {
            if (triggered)
            {
                return TranslationHandler.Translate("lighthouse_island_progress_done");
            }
            // An unvisited island hides its name and step count, so the player gets its position
            // relative to the capital instead.
            if (islandsWithLighthouse[0].visited)
            {
                return string.Format(TranslationHandler.Translate("lighthouse_progress"), progress, targetProgress, islandsWithLighthouse[0].name);
            }
            else
            {
                return string.Format(TranslationHandler.Translate("lighthouse_island_progress"), session.currentMap.capitalIsland.RelativePositionOfOtherCoordinatesAgainstThisIsle(islandsWithLighthouse[0].mapPos.x, islandsWithLighthouse[0].mapPos.y));
            }
        }
        else
        {
            return "Not found";
        }
    }

    public override int GetTargetIslandId(GameSession session)
    {
        List<IslandMapStruct> islandsWithLighthouse = session.currentMap.getIslandsWithBuilding("ixnenex_lighthouse");
        if (islandsWithLighthouse != null && islandsWithLighthouse.Count > 0)
        {
            return islandsWithLighthouse[0].islandId;
        }
        // -1 means there is no island to focus on, the same as the base default.
        return -1;
    }
}
