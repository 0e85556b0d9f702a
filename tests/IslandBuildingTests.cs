/*
 * Checks building on a player-owned island through the build menu and the building menus. The
 * tests cover paying costs, which buildings are offered and why, the tile limit, refreshed button
 * states, sending crew as workers, and upgrades. OpenBuildMenu loads the scene, opens island
 * management and waits up to 60 frames for the building menu to accept input. Button then looks a
 * building's button up by its key. Island ownership, buildings, gold and hold contents are all set
 * before the scene loads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Reason = BuildingRequirements.CheckResult.reasonType;

public class IslandBuildingTests
{
    private static IslandScene OpenBuildMenu()
    {
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        scene.controls.OpenIslandManagement();
        // The wait's result is not asserted here. Tests go on to look up buttons either way.
        EngineLoop.RunUntil(() => scene.controls.buildTileMenu.buildingMenu.interactable, 60);
        return scene;
    }

    private static BuildTileButton Button(IslandScene scene, string key) =>
        scene.controls.buildTileMenu.buildingButtonContainer.GetComponentsInChildren<BuildTileButton>().FirstOrDefault(b => b.building_key == key);

    private static ResourceContainer Hold() => Profile.getInstance().activeSession.getPlayerShip().mainShipContainer;

    [Fact]
    public void BuildingOnAnOwnedIslandPaysTheCostAndRaisesTheBuilding()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandMapStruct island = IslandScene.Own(IslandMapStruct.IslandType.Forest);
        IslandScene.SetGold(100);
        Hold().Add("res_wood", 2, 20);
        IslandScene scene = OpenBuildMenu();

        // The storage costs 50 gold (100 → 50) and the 2 wood. It becomes tile 1 and adds a second
        // rendered entry.
        Button(scene, "ixnenex_storage").OnPress();
        Assert.Equal(50, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
        Assert.Equal(0, Hold().CountAmount("res_wood"));
        Assert.IsType<StorageTileStruct>(island.tiles[1]);
        Assert.Equal(2, scene.renderer.islandList.Count);
        SpriteRenderer built = scene.renderer.islandList[1].GetComponent<SpriteRenderer>();
        // The new building's sprite switches to the normal material within 300 frames, and no menu
        // is left open.
        Assert.True(EngineLoop.RunUntil(() => built.material == scene.renderer.normalMaterial, 300));
        Assert.False(MenuManager.currentManager.hasMenuOpen());
    }

    [Fact]
    public void BuildMenuOffersWhatTheIslandAllowsAndBuildingChecksTileLimitAndCost()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        // The island's own tile plus four buildings makes 5 tiles, which is the island's tile
        // limit here.
        IslandMapStruct island = IslandScene.Own(IslandMapStruct.IslandType.Forest, "ixnenex_storage", "ixnenex_oven", "ixnenex_oven", "ixnenex_oven");
        IslandScene scene = OpenBuildMenu();
        // Sand digging is not offered on a forest island, so it has no button.
        Assert.Null(Button(scene, "ixnenex_sand_digging"));
        Assert.Equal(Reason.ALREADY_PRESENT, Button(scene, "ixnenex_storage").reason.reason);
        // The lumbermill's reason names the lumberjack it needs.
        Assert.Equal(Reason.REQUIRED_BUILDING_MISSING, Button(scene, "ixnenex_lumbermill").reason.reason);
        Assert.Equal("ixnenex_lumberjack", Button(scene, "ixnenex_lumbermill").reason.message);
        BuildTileButton lumberjack = Button(scene, "ixnenex_lumberjack");
        Assert.Equal(Reason.OK, lumberjack.reason.reason);

        // The lumberjack passes its requirement check, but pressing it hits the tile limit: a
        // toast appears and no tile is added.
        lumberjack.OnPress();
        Assert.Equal(TranslationHandler.Translate("cant_build_anymore_buildings_on_this_island"), IslandScene.Toast());
        Assert.Equal(5, island.tiles.Count);

        // Island expansion level 1 lifts the limit, so the next blocker is the cost.
        s.captain.gameSkills.availableSkills[GameSkills.ISLAND_EXPANSION_SKILL_ID].level = 1;
        lumberjack.OnPress();
        Assert.Equal(TranslationHandler.Translate("cant_afford_building"), IslandScene.Toast());
        Assert.Equal(5, island.tiles.Count);

        // With 5 wood and 2 stone in the hold, the lumberjack is built as tile index 5.
        Hold().Add("res_wood", 5, 20);
        Hold().Add("res_stone", 2, 20);
        lumberjack.OnPress();
        Assert.Equal("ixnenex_lumberjack", island.tiles[5].buildingType);
    }

    [Fact]
    public void ABuildingThatCanNoLongerBeBuiltHasADisabledButtonWhenTheMenuOpensAgain()
    {
        TestHost.Fresh();
        IslandMapStruct island = IslandScene.Own(IslandMapStruct.IslandType.Forest);
        IslandScene scene = OpenBuildMenu();
        Assert.True(Button(scene, "ixnenex_storage").GetComponent<Button>().interactable);
        scene.controls.buildTileMenu.Close();
        Assert.True(IslandScene.MenusClosed());

        // The storage is added directly while the menu is closed. Reopening the menu recomputes
        // every button's reason.
        island.AddTile(BuildingProcessorFactory.CreateTileStruct("ixnenex_storage", 0, island.islandId));
        scene.controls.OpenIslandManagement();
        EngineLoop.RunUntil(() => scene.controls.buildTileMenu.buildingMenu.interactable, 60);
        Assert.Equal(Reason.ALREADY_PRESENT, Button(scene, "ixnenex_storage").reason.reason);
        // Every button is interactable exactly when its reason is OK.
        Assert.All(scene.controls.buildTileMenu.buildingButtonContainer.GetComponentsInChildren<BuildTileButton>(),
            b => Assert.Equal(b.reason.reason == Reason.OK, b.GetComponent<Button>().interactable));
    }

    [Fact]
    public void SendingWorkersMovesCrewFromTheShipToTheBuildingAndReportsItAsALossOfCrew()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandTileStruct lumberjack = IslandScene.Own(IslandMapStruct.IslandType.Forest, "ixnenex_storage", "ixnenex_lumberjack").tiles[2];
        s.getPlayerShip().crew = 4;
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        MessageRecorder heard = new MessageRecorder();
        // Crew changes are recorded from the crew channel, so the reported change and total can be
        // checked.
        ObserverEngine.instance.AddListener(ShipData.CREW_CHANNEL, heard);

        scene.OpenMenu("ixnenex_lumberjack");
        scene.Press(TranslationHandler.Translate("send_one_worker"));
        Assert.True(IslandScene.MenusClosed());
        Assert.Equal((3, 1), (s.getPlayerShip().crew, lumberjack.peopleAssigned));
        // The message carries a change of −1 and a new total of 3.
        Assert.Equal((-1, 3), ((int)heard.messages[0].data[ShipData.CREW_ADDITION_KEY], (int)heard.messages[0].data[ShipData.CREW_TOTAL_VALUE_KEY]));

        scene.OpenMenu("ixnenex_lumberjack");
        // One more sailor goes, making 2 assigned, which is what this option treats as all the
        // building needs.
        scene.Press(TranslationHandler.Translate("send_all_necessary_workers"));
        Assert.True(IslandScene.MenusClosed());
        Assert.Equal((2, 2), (s.getPlayerShip().crew, lumberjack.peopleAssigned));
    }

    [Fact]
    public void ShortOfCrewAllButOneSailorGoAndTheLastStaysAboard()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandTileStruct workshop = IslandScene.Own(IslandMapStruct.IslandType.Forest, "ixnenex_storage", "ixnenex_tool_workshop").tiles[2];
        s.getPlayerShip().crew = 3;
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();

        scene.OpenMenu("ixnenex_tool_workshop");
        // With 3 aboard, 2 go to the workshop and 1 stays on the ship.
        scene.Press(TranslationHandler.Translate("send_all_you_can"));
        Assert.True(IslandScene.MenusClosed());
        Assert.Equal((1, 2), (s.getPlayerShip().crew, workshop.peopleAssigned));

        scene.OpenMenu("ixnenex_tool_workshop");
        // With one sailor left aboard, sending one more is not offered.
        Assert.DoesNotContain(TranslationHandler.Translate("send_one_worker"), scene.Options());
    }

    [Fact]
    public void UpgradingChargesTheNextLevelsCostAndRaisesTheLevel()
    {
        TestHost.Fresh();
        GameSession s = IslandScene.Session();
        IslandTileStruct storage = IslandScene.Own(IslandMapStruct.IslandType.Forest, "ixnenex_storage").tiles[1];
        IslandScene.SetGold(150);
        Hold().Add("res_wood", 4, 20);
        IslandScene scene = IslandScene.Load(tutorialOver: true);
        EngineLoop.Frame();
        string storageName = TranslationHandler.Translate("ixnenex_storage");

        scene.OpenMenu("ixnenex_storage");
        // The level 1 upgrade costs 100 gold (150 → 50) and the 4 wood.
        scene.Press(string.Format(TranslationHandler.Translate("upgrade_to_level"), storageName, 1));
        Assert.Equal(1, storage.buildingLevel);
        Assert.Equal(50, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
        Assert.Equal(0, Hold().CountAmount("res_wood"));
        Assert.True(IslandScene.MenusClosed());

        scene.OpenMenu("ixnenex_storage");
        scene.Press(string.Format(TranslationHandler.Translate("upgrade_to_level"), storageName, 2));
        // The level 2 upgrade cannot be paid for with 50 gold and no wood. A toast appears, and
        // the level and gold are unchanged.
        Assert.Equal(TranslationHandler.Translate("cant_afford_building_upgrade"), IslandScene.Toast());
        Assert.Equal(1, storage.buildingLevel);
        Assert.Equal(50, s.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));
    }
}
