// Unity's part for the main menu's sub-menus (session choice, mode setup, settings, the yes/no
// dialog) and the pause menu of the gameplay scenes: blank objects with the inspector fields that
// their scripts dereference, laid out so that each menu's overlay and container are where the
// scripts look for them (transform.parent, GetChild(0)).
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class MenuScenes
{
    public static ModalMenu modal;
    public static SessionChoiceMenu sessionChoice;
    public static ModeSetupMenu modeSetup;
    public static SettingsMenu settings;

    /// <summary>
    /// The main menu scene of example/Host.cs (not its first visit, so no early-access notice),
    /// with the ship element SelectSession moves, the yes/no dialog and the three sub-menus, run
    /// until the main menu takes input. The scene's fields that only its handlers read are filled
    /// before its Start runs.
    /// </summary>
    public static MainMenuScene OpenMainMenu()
    {
        MainMenuScene.firstLaunch = false;
        Host.LoadMainMenuScene();
        MainMenuScene scene = MainMenuScene.instance;
        GameObject canvas = scene.mainCanvas.gameObject;
        scene.verticalAdjustableElements = new[] { Host.UI("Ship", canvas).AddComponent<SamePositionRandomFloat>() };

        GameObject modalObject = Inactive("ModalMenu", canvas);
        modal = modalObject.AddComponent<ModalMenu>();
        modal.desc = Text("Desc", modalObject);
        modalObject.SetActive(true);

        // Mode setup: the menu and its script on one object, which is also its overlay (the
        // scripts slide its first child as the container).
        GamepadMultiRowMenu modeMenu = Host.Menu("ModeSetup", canvas, 3);
        modeSetup = modeMenu.gameObject.AddComponent<ModeSetupMenu>();
        modeSetup.menu = modeMenu;
        modeSetup.mainCanvas = scene.mainCanvas;
        modeSetup.modeDescription = Text("Description", modeMenu.gameObject);
        modeSetup.modeTypeText = Text("Type", modeMenu.gameObject);
        modeSetup.modeLengthText = Text("Length", modeMenu.gameObject);
        modeSetup.tutorialText = Text("Tutorial", modeMenu.gameObject);

        // Session choice: the slot menu and its script on one object inside an overlay.
        GameObject sessionOverlay = Inactive("SessionOverlay", canvas);
        scene.sessionSelectionMenu = Host.Menu("SessionChoice", sessionOverlay, 3);
        sessionChoice = scene.sessionSelectionMenu.gameObject.AddComponent<SessionChoiceMenu>();
        sessionChoice.profileSelectionMenu = scene.sessionSelectionMenu;
        sessionChoice.modeSelectionMenu = modeSetup;
        sessionChoice.mainCanvas = scene.mainCanvas;
        modeSetup.sessionChoiceMenu = sessionChoice;

        scene.settingsMenu = Host.Menu("Settings", canvas, 3);
        settings = scene.settingsMenu.gameObject.AddComponent<SettingsMenu>();
        settings.soundSlider = Host.UI("Sound", canvas).AddComponent<Slider>();
        settings.soundText = Text("SoundText", canvas);
        settings.musicSlider = Host.UI("Music", canvas).AddComponent<Slider>();
        settings.musicText = Text("MusicText", canvas);
        settings.resolutionSlider = Host.UI("Resolution", canvas).AddComponent<Slider>();
        settings.resolutionButton = Host.UI("ApplyResolution", canvas).AddComponent<Button>();
        settings.selectedResolutionText = Text("ResolutionText", canvas);
        Assert(EngineLoop.RunUntil(Host.MainMenuOpen, 120), "main menu did not open");
        return scene;
    }

    /// <summary>A returning player's Play: the main menu gives way to the save slots.</summary>
    public static SessionChoiceMenu OpenSessionChoice()
    {
        MainMenuScene scene = OpenMainMenu();
        Profile.getInstance().startedFirstGame = true;
        scene.SelectSession();
        Assert(EngineLoop.RunUntil(() => IsOpen(scene.sessionSelectionMenu), 120), "session choice did not open");
        return sessionChoice;
    }

    /// <summary>An empty save slot chosen: the new game's setup opens for it.</summary>
    public static ModeSetupMenu OpenModeSetup(int slot)
    {
        OpenSessionChoice().SelectGame(slot);
        Assert(EngineLoop.RunUntil(() => IsOpen(modeSetup.menu), 120), "mode setup did not open");
        return modeSetup;
    }

    /// <summary>
    /// The scene-held singletons every scene has: the music handler with two sound channels
    /// (connected to the settings given, as the scene controllers connect the profile's), the
    /// music holder and the menu manager.
    /// </summary>
    public static MusicHandler Singletons(Settings settings)
    {
        MusicHandler music = Host.Music(2);
        new GameObject("MusicHolder").AddComponent<MusicHolder>();
        new GameObject("MenuManager").AddComponent<MenuManager>();
        music.Connect(settings);
        return music;
    }

    /// <summary>A gameplay scene's pause menu, with the effect director its Quit calls.</summary>
    public static PauseMenu PauseMenu()
    {
        Singletons(new Settings());
        GameObject canvas = Host.UI("Canvas", null);
        new GameObject("EffectDirector").AddComponent<EffectDirector>();
        GameObject overlay = Inactive("PauseOverlay", canvas);
        PauseMenu pause = overlay.AddComponent<PauseMenu>();
        pause.canvas = canvas.AddComponent<Canvas>();
        pause.menu = Host.Menu("PauseButtons", overlay, 3);
        return pause;
    }

    public static bool SceneIs(string name) => SceneManager.GetActiveScene().name == name;

    /// <summary>True once the menu is the top of the menu stack and takes input.</summary>
    public static bool IsOpen(GamepadMultiRowMenu menu) =>
        ReferenceEquals(MenuManager.currentManager.getCurrentMenu(), menu) && menu.interactable;

    /// <summary>Runs frames until the yes/no dialog takes its buttons (0.4 s after it opens).</summary>
    public static void WaitForModal() => EngineLoop.RunFrames(30);

    public static TextMeshProUGUI Text(string name, GameObject parent) => Host.UI(name, parent).AddComponent<TextMeshProUGUI>();

    private static GameObject Inactive(string name, GameObject parent)
    {
        GameObject o = Host.UI(name, parent);
        o.SetActive(false);
        return o;
    }

    private static void Assert(bool condition, string message)
    {
        if (!condition) throw new Xunit.Sdk.XunitException(message);
    }
}
