/*
 * These tests drive the menus around save slots. Choosing a started slot first asks whether to
 * continue: yes loads the scene for the slot's saved screen and makes that slot the active
 * session. No leads to a second question about erasing the slot, where no returns to the slot list
 * and yes opens the new game setup for that slot. A final test retargets the main menu ship while
 * it is still moving and checks where it settles.
 */
using UnityEngine;
using Xunit;

public class SaveSlotTests
{
    [Fact]
    public void ContinuingAStartedSlotMakesItActiveAndResumesItsSavedScreen()
    {
        // Each screen and scene pair runs on a fresh host. A saved NAVIGATION screen resumes in
        // NavigationScene, and ISLAND resumes in MapScene.
        foreach ((GameSession.CURRENT_SCREEN screen, string sceneName) in new[] { (GameSession.CURRENT_SCREEN.NAVIGATION, "NavigationScene"), (GameSession.CURRENT_SCREEN.ISLAND, "MapScene") })
        {
            TestHost.Fresh();
            SessionChoiceMenu menu = MenuScenes.OpenSessionChoice();
            Profile p = Profile.getInstance();
            p.sessions[1].gameStarted = true;
            p.sessions[1].currentScreen = screen;

            menu.SelectGame(1);
            Assert.Equal(TranslationHandler.Translate("continue_previous_game"), MenuScenes.modal.desc.text);
            // The test waits for the dialog before pressing return, and return accepts the
            // continue question.
            MenuScenes.WaitForModal();
            EngineLoop.PressReturn();
            Assert.True(EngineLoop.RunUntil(() => MenuScenes.SceneIs(sceneName), 180));
            Assert.Same(p.sessions[1], p.activeSession);
        }
    }

    [Fact]
    public void DecliningToContinueOffersToEraseTheSlotAndYesOpensItsNewGameSetup()
    {
        TestHost.Fresh();
        SessionChoiceMenu menu = MenuScenes.OpenSessionChoice();
        MainMenuScene scene = MainMenuScene.instance;
        GameSession saved = Profile.getInstance().sessions[0];
        saved.gameStarted = true;

        // No, then no: the slot and its game stay.
        menu.SelectGame(0);
        MenuScenes.WaitForModal();
        // Cancel answers no to continuing, which brings up the erase question in the same modal.
        MenuScenes.modal.Cancel();
        Assert.Equal(TranslationHandler.Translate("erase_slot_start_new_game"), MenuScenes.modal.desc.text);
        MenuScenes.WaitForModal();
        MenuScenes.modal.Cancel();
        Assert.True(EngineLoop.RunUntil(() => MenuScenes.IsOpen(scene.sessionSelectionMenu), 60));
        // Declining both questions keeps the very same session object in slot 0.
        Assert.Same(saved, Profile.getInstance().sessions[0]);

        // No, then yes: the new game's setup opens for this slot.
        menu.SelectGame(0);
        MenuScenes.WaitForModal();
        MenuScenes.modal.Cancel();
        MenuScenes.WaitForModal();
        EngineLoop.PressReturn();
        Assert.True(EngineLoop.RunUntil(() => MenuScenes.IsOpen(MenuScenes.modeSetup.menu), 120));
        // The setup that opens is bound to slot 0, the slot that was chosen.
        Assert.Equal(0, MenuScenes.modeSetup.activeGameIndex);

        // Back leads to the slots, and from there to the main menu.
        MenuScenes.modeSetup.Back();
        Assert.True(EngineLoop.RunUntil(() => MenuScenes.IsOpen(scene.sessionSelectionMenu), 120));
        menu.BackToMain();
        Assert.True(EngineLoop.RunUntil(Host.MainMenuOpen, 120));
    }

    [Fact]
    public void TheShipEndsAtTheLastOffsetItIsSentToWhileStillSlidingTowardsAnEarlierOne()
    {
        TestHost.Fresh();
        MainMenuScene scene = MenuScenes.OpenMainMenu();
        Profile.getInstance().startedFirstGame = true;
        Transform ship = scene.verticalAdjustableElements[0].transform;
        Vector3 rest = ship.localPosition;
        scene.SelectSession();
        // The ship is still sliding towards the offset SelectSession gave it when Adjust retargets
        // it.
        EngineLoop.RunFrames(10);
        scene.Adjust(1, 2);
        EngineLoop.RunFrames(60);
        // The ship bobs by up to half a unit each way around its offset.
        Assert.InRange(ship.localPosition.x - rest.x, -1f, 1f);
        // The window places the ship about ten units below its rest position and horizontally near
        // rest, which allows for the bobbing.
        Assert.InRange(ship.localPosition.y - rest.y, -11f, -9f);
    }
}
