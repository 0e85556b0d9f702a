/*
 * Feeds key presses and frames through EngineLoop to check several input and menu behaviours:
 * ControllerEngine's one-time switch to mouse and keyboard and its single-instance rule, the
 * gamepad menu's opening slide, wrapping navigation and slider steps, the MenuManager stack and
 * its scheduled actions, and a lone player's confirm label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ControlsTests
{
    [Fact]
    public void AKeyPressSwitchesToMouseAndKeyboardOnceAndTellsTheButtonPrompts()
    {
        TestHost.Fresh();
        ControllerEngine engine = new GameObject("ControllerEngine").AddComponent<ControllerEngine>();
        GameObject promptObject = Host.UI("Prompt", null);
        // The object stays inactive while the tooltip and its Image are added, so both are on it
        // when it is switched on.
        promptObject.SetActive(false);
        ButtonPressTooltip prompt = promptObject.AddComponent<ButtonPressTooltip>();
        prompt.NormalTooltip = new Sprite(1, 1);
        Image image = promptObject.AddComponent<Image>();
        promptObject.SetActive(true);
        MessageRecorder recorder = new MessageRecorder();
        SingletonTemplate<ObserverEngine>.instance.AddListener(ControllerEngine.CONTROLLER_CHANNEL, recorder);
        // Two frames with no input leave the control type undetermined and the prompt without a
        // sprite.
        EngineLoop.RunFrames(2);
        Assert.Equal(ControllerEngine.CONTROL_TYPE.UNDETERMINED, engine.activeControllerType[0]);
        Assert.Null(image.sprite);

        // Two Return presses yield one CONTROLLER_CHANGE message, so the change is announced once
        // rather than once per press.
        EngineLoop.PressReturn();
        EngineLoop.PressReturn();
        EngineLoop.RunFrames(2);
        Assert.Equal(ControllerEngine.CONTROL_TYPE.MOUSE_AND_KEYBOARD, engine.activeControllerType[0]);
        ObserverEngine.ObserverMessage message = Assert.Single(recorder.messages);
        Assert.Equal(ControllerEngine.CONTROLLER_CHANGE, message.key);
        Assert.Equal(ControllerEngine.CONTROL_TYPE.MOUSE_AND_KEYBOARD, message.data[engine.NEW_CONTROLLER_TYPE]);
        Assert.Same(prompt.NormalTooltip, image.sprite);
    }

    [Fact]
    public void ASecondControllerEngineDestroysItselfAndTheFirstStaysTheInstance()
    {
        TestHost.Fresh();
        ControllerEngine first = new GameObject("ControllerEngine").AddComponent<ControllerEngine>();
        ControllerEngine second = new GameObject("ControllerEngine").AddComponent<ControllerEngine>();
        EngineLoop.Frame();
        // This is compared with == rather than Assert.Null because a destroyed Object keeps its C#
        // reference and equals null only through its overloaded operator.
        Assert.True(second == null);
        Assert.Same(first, SingletonTemplate<ControllerEngine>.instance);
    }

    [Fact]
    public void AMenuTakesInputOnlyAfterItsOpenSlideAndConfirmPressesTheSelectedButton()
    {
        TestHost.Fresh();
        MenuScenes.Singletons(new Settings());
        GameObject overlay = Host.UI("Overlay", null);
        GamepadMultiRowMenu menu = Host.Menu("Menu", overlay, 2);
        int[] clicks = new int[2];
        for (int i = 0; i < 2; i++)
        {
            int row = i;
            ((Button)menu.rows[i].buttons[0]).onClick.AddListener(() => clicks[row]++);
        }
        // The menu slides in from 1500 units below, and a Return pressed during the slide must not
        // click the first row.
        MenuManager.OpenWithOverlay(overlay, menu.transform.GetChild(0).gameObject, menu, new Vector2(0, -1500));
        Assert.False(menu.interactable);
        EngineLoop.PressReturn();
        EngineLoop.RunFrames(5);
        Assert.Equal(0, clicks[0]);

        // Waits at most 30 frames for the slide to end. After that, moving down and pressing
        // Return clicks only the second row.
        Assert.True(EngineLoop.RunUntil(() => menu.interactable, 30));
        menu.GoDown();
        EngineLoop.PressReturn();
        EngineLoop.Frame();
        Assert.Equal(new[] { 0, 1 }, clicks);
    }

    [Fact]
    public void NavigationWrapsAroundRowsAndColumnsClampsToShorterRowsAndStepsSliders()
    {
        TestHost.Fresh();
        GamepadMultiRowMenu menu = Host.Menu("Menu", null, 2);
        // Row 0 gains a second item and the slider is added as row 2, so the rows differ in length
        // for the clamping checks below.
        menu.Add(Host.UI("Right", menu.gameObject).AddComponent<Button>(), 0);
        Slider slider = Host.UI("Slider", menu.gameObject).AddComponent<Slider>();
        menu.Add(slider, 2);
        menu.gameObject.SetActive(true);
        (int, int) At() => (menu.GetXIndex(), menu.GetYIndex());

        menu.GoRight();
        Assert.Equal((1, 0), At());
        menu.GoRight();
        Assert.Equal((0, 0), At());
        menu.GoLeft();
        Assert.Equal((1, 0), At());
        // Going down from column 1 into a row with fewer items clamps the column to 0.
        menu.GoDown();
        Assert.Equal((0, 1), At());
        menu.GoDown();
        menu.GoDown();
        Assert.Equal((0, 0), At());
        menu.GoUp();
        Assert.Equal((0, 2), At());

        menu.GoRight();
        menu.GoRight();
        // On the slider's row, left and right step the value by 0.1 over the default 0 to 1 range
        // instead of moving the column.
        Assert.Equal(0.2f, slider.value, 5);
        menu.GoLeft();
        Assert.Equal(0.1f, slider.value, 5);
        // In this stub, raising maxValue to 10 and setting wholeNumbers leaves the value at 0.1.
        // The next step right then gives 1.
        slider.maxValue = 10;
        slider.wholeNumbers = true;
        menu.GoRight();
        Assert.Equal(1f, slider.value);
        Assert.Equal((0, 2), At());

        int borders = 0;
        menu.onBottomBorderReached.AddListener(() => borders++);
        // With wrapping off, going down from the last row stays put and raises
        // onBottomBorderReached once.
        menu.circular = false;
        menu.GoDown();
        Assert.Equal((0, 2), At());
        Assert.Equal(1, borders);
    }

    [Fact]
    public void MenuStackKeepsOneTopMenuAndRunsScheduledActionsOneAFrameOnceItIsEmpty()
    {
        TestHost.Fresh();
        new GameObject("MenuManager").AddComponent<MenuManager>();
        MenuManager manager = MenuManager.currentManager;
        GamepadMultiRowMenu a = Host.Menu("A", null, 1), b = Host.Menu("B", null, 1);
        List<string> ran = new List<string>();
        MenuManager.ScheduleOpen(() => ran.Add("first"));
        MenuManager.ScheduleOpen(() => ran.Add("second"));

        MenuManager.AttemptOpen(a);
        MenuManager.AttemptOpen(b);
        // Opening b again while it is on top adds nothing, so two menus are open, and a is hidden
        // under b.
        MenuManager.AttemptOpen(b);
        Assert.Equal(2, manager.CountOpen());
        Assert.False(a.gameObject.activeInHierarchy);
        MenuManager.AttemptClose(a);
        Assert.Same(b, manager.getCurrentMenu());

        MenuManager.AttemptOpen(a, true);
        Assert.Equal(2, manager.CountOpen());
        MenuManager.AttemptClose(a);
        Assert.Same(b, manager.getCurrentMenu());
        Assert.True(b.gameObject.activeInHierarchy);
        // Three frames with a menu still open run none of the scheduled actions.
        EngineLoop.RunFrames(3);
        Assert.Empty(ran);

        MenuManager.AttemptClose(b);
        Assert.False(manager.hasMenuOpen());
        // Once the stack is empty, the actions run in the order they were scheduled, one per
        // frame.
        EngineLoop.Frame();
        Assert.Equal(new[] { "first" }, ran);
        EngineLoop.Frame();
        Assert.Equal(new[] { "first", "second" }, ran);
    }

    [Fact]
    public void AClosedMenuStaysShownWhenItIsNotToHideOnTurnOff()
    {
        TestHost.Fresh();
        new GameObject("MenuManager").AddComponent<MenuManager>();
        GamepadMultiRowMenu menu = Host.Menu("Menu", null, 1);
        menu.hideOnTurnOff = false;

        MenuManager.AttemptOpen(menu);
        MenuManager.AttemptClose(menu);
        Assert.True(menu.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ASinglePlayersButtonLabelNamesTheKeyboardKeyBeforeAnyControllerWasUsed()
    {
        TestHost.Fresh();
        Rewired.Player[] players = { Rewired.ReInput.players.GetPlayer(0) };
        // Before any controller input, the confirm button's label for a single player is the
        // keyboard key name.
        Assert.Equal("Return", PlayerInputAxes.GetButtonIconName(PlayerInputAxes.GetConfirmButtonName(), players));
    }
}
