/*
 * Checks the house menu: hiring one sailor or as many as fit and can be paid for, the recruiter
 * skill's price cut, and taking a tourist quest. AtTheHouse sets up the session before the scene
 * loads: it takes the first island with a house, sets the hiring cost to 10, moves the session
 * there, sets the crew to 2 and sets the gold. Expected labels are built from the same translated
 * templates the menu fills, with crew and gold arguments.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Houses: hire crew one or all at a time, take a tourist on board.</summary>
public class HouseTests
{
    private static int Gold(GameSession s) => s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD);

    /// <summary>
    /// The hire-all template takes the number of sailors first and then the total gold.
    /// </summary>
    private static string Hire(int crew, int gold) => string.Format(TranslationHandler.Translate("action_hire_all"), crew, gold);

    private static string HireOne(int gold) => string.Format(TranslationHandler.Translate("action_hire_one"), gold);

    /// <summary>At a house hiring for 10 gold, with the ship's crew at 2 of 5, the island scene loaded.</summary>
    internal static IslandScene AtTheHouse(GameSession s, int gold)
    {
        IslandMapStruct island = IslandScene.IslandWith("ixnenex_house");
        ((HouseTileStruct)island.GetFirstTileWithType("ixnenex_house")).costToHire = 10;
        s.islandId = island.islandId;
        s.getPlayerShip().crew = 2;
        IslandScene.SetGold(gold);
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        return scene;
    }

    [Fact]
    public void HiringTakesTheGoldPerSailorAndFillsTheShipsCrewUpToItsCapacity()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene scene = AtTheHouse(s, 100);

        scene.OpenMenu("ixnenex_house");
        // Capacity 5 − crew 2 = 3 slots × 10 = 30. Only the first two options are compared.
        Assert.Equal(new[] { Hire(3, 30), HireOne(10) }, scene.Options().Take(2));
        scene.Press(HireOne(10));
        // Hiring one costs 10 (100 → 90), raises the crew to 3, and keeps the menu open.
        Assert.Equal((90, 3), (Gold(s), s.getPlayerShip().crew));

        // The menu stays open with the prices for the slots left.
        Assert.Equal(new[] { Hire(2, 20), HireOne(10) }, scene.Options().Take(2));
        // 2 × 10 = 20 gold fills the ship to 5 (90 → 70), and this press closes the menu.
        scene.Press(Hire(2, 20));
        Assert.True(IslandScene.MenusClosed());
        Assert.Equal((70, 5), (Gold(s), s.getPlayerShip().crew));

        scene.OpenMenu("ixnenex_house");
        Assert.Equal(TranslationHandler.Translate("no_place_for_crew"), HarbourScene.Labels()[0]);
    }

    [Fact]
    public void HiringAllTakesAsManyAsTheGoldPaysTheRecruiterHalvesThePriceAndNoGoldHiresNone()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene scene = AtTheHouse(s, 25);

        scene.OpenMenu("ixnenex_house");
        // 25 gold pays for only 2 of the 3 free slots at 10 each, leaving 5 gold and a crew of 4.
        scene.Press(Hire(2, 20));
        Assert.True(IslandScene.MenusClosed());
        Assert.Equal((5, 4), (Gold(s), s.getPlayerShip().crew));

        scene.OpenMenu("ixnenex_house");
        // 5 gold is below one sailor's price, so the first label reports no gold.
        Assert.Equal(TranslationHandler.Translate("no_gold"), HarbourScene.Labels()[0]);
        BuildingInteractionMenu.activeMenu.CloseMenuNoCallback();
        Assert.True(IslandScene.MenusClosed());

        // Recruiter level 1 halves the price to 5, so the 5 gold left now hires the last slot.
        s.captain.gameSkills.availableSkills[GameSkills.RECRUITER_SKILL_ID].level = 1;
        scene.OpenMenu("ixnenex_house");
        Assert.Equal(new[] { Hire(1, 5), HireOne(5) }, scene.Options().Take(2));
    }

    [Fact]
    public void TakingATouristOnBoardAddsTheHousesTravelQuest()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandScene scene = AtTheHouse(s, 0);
        // The scene has no quest window of its own, so one is built and attached before the
        // tourist offer opens it.
        QuestOfferWindow window = HarbourScene.QuestWindow(scene);
        IslandTileStruct house = s.currentMap.islands[s.islandId].GetFirstTileWithType("ixnenex_house");

        scene.OpenMenu("ixnenex_house");
        // Opening the house menu sets the proposed quest, whose origin is this house's island and
        // tile.
        QuestGenerator.Quest tourist = HouseProcessor.proposedQuest;
        Assert.IsType<QuestGenerator.MultiLayerQuest>(tourist);
        Assert.Equal((house.islandId, house.tileId), (tourist.originIslandId, tourist.originIslandTile));
        scene.Press(TranslationHandler.Translate("take_tourist_onboard"));
        // Waits up to 120 frames for the offer window to accept input, then checks that it shows
        // the tourist quest's name.
        Assert.True(EngineLoop.RunUntil(() => window.questMenu.interactable, 120));
        Assert.Equal(tourist.GetName(), window.questDisplay.questName.text);

        window.TakeQuest();
        Assert.True(IslandScene.MenusClosed());
        Assert.Contains(tourist, s.questList);

        scene.OpenMenu("ixnenex_house");
        // While the tourist quest is active, the house shows the complete-quest-first label and
        // offers no second tourist.
        Assert.Contains(TranslationHandler.Translate("complete_quest_first"), HarbourScene.Labels());
        Assert.DoesNotContain(TranslationHandler.Translate("take_tourist_onboard"), scene.Options());
    }
}
