// Unity's part for the boot scene and the main menu: the objects each scene holds, made blank,
// with the inspector fields that the scripts dereference filled in before Awake, as Unity does
// when it loads a scene. Tests use the same scenes.
using System.IO;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static LoadingScene bootScene;

    /// <summary>The first scene: the loading screen, and a camera.</summary>
    public static void LoadBootScene()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "MainMenuScene") LoadMainMenuScene();
        };
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject canvas = UI("Canvas", null);
        bootScene = Inactive("LoadingScene").AddComponent<LoadingScene>();
        bootScene.mainCanvas = canvas.AddComponent<Canvas>();
        bootScene.progressBarFront = UI("ProgressBarFront", UI("ProgressBar", canvas)).AddComponent<Image>();
        bootScene.anyButtonPanel = UI("AnyButtonPanel", canvas);
        bootScene.anyButtonPanel.SetActive(false);
        bootScene.referencePixel = UI("ReferencePixel", canvas).transform as RectTransform;
        bootScene.gameObject.SetActive(true);
    }

    /// <summary>
    /// The main menu scene: its controller with the early-access notice and the main menu, and
    /// the scene-held singletons the game finds through statics.
    /// </summary>
    public static void LoadMainMenuScene()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        Music(1);
        new GameObject("MusicHolder").AddComponent<MusicHolder>();
        new GameObject("MenuManager").AddComponent<MenuManager>();
        LoadResourceTable(Inactive("ResourceLoader")).gameObject.SetActive(true);

        GameObject canvas = UI("Canvas", null);
        MainMenuScene scene = Inactive("MainMenuScene").AddComponent<MainMenuScene>();
        scene.mainCanvas = canvas.AddComponent<Canvas>();
        scene.earlyAccessMenu = Menu("EarlyAccessMenu", UI("EarlyAccessOverlay", canvas), 1);
        GameObject mainMenuObject = UI("MainMenu", canvas);
        UI("Container", mainMenuObject);
        scene.mainMenu = Menu("Buttons", mainMenuObject, 3);
        scene.gameObject.SetActive(true);
    }

    /// <summary>Fills a ResourceLoader's inspector data from the shipped resource table.</summary>
    public static ResourceLoader LoadResourceTable(GameObject holder)
    {
        ResourceLoader loader = holder.AddComponent<ResourceLoader>();
        string json = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "defaultResources.json"));
        loader.defaultResources = JsonSerializer.Deserialize<ResourceLoader.Resource[]>(json, new JsonSerializerOptions { IncludeFields = true });
        return loader;
    }

    /// <summary>The scene-held music handler, its "SoundPlayer" child holding the sound channels.</summary>
    public static MusicHandler Music(int channels)
    {
        GameObject sound = Inactive("MusicHandler");
        MusicHandler music = sound.AddComponent<MusicHandler>();
        music.musicSource = sound.AddComponent<AudioSource>();
        GameObject player = new GameObject("SoundPlayer");
        player.transform.SetParent(sound.transform);
        for (int i = 0; i < channels; i++) player.AddComponent<AudioSource>();
        sound.SetActive(true);
        return music;
    }

    /// <summary>A menu with one column of buttons and a selection indicator.</summary>
    public static GamepadMultiRowMenu Menu(string name, GameObject parent, int buttons)
    {
        GameObject o = UI(name, parent);
        o.SetActive(false);
        GamepadMultiRowMenu menu = o.AddComponent<GamepadMultiRowMenu>();
        menu.selectionIndicator = UI("SelectionIndicator", o).transform as RectTransform;
        menu.selectionIndicator.gameObject.AddComponent<Selector>();
        menu.rows = new GamepadMultiRowMenu.ButtonRow[buttons];
        for (int i = 0; i < buttons; i++)
        {
            GameObject b = UI("Button" + i, o);
            menu.rows[i] = new GamepadMultiRowMenu.ButtonRow { buttons = new Selectable[] { b.AddComponent<Button>() } };
            b.AddComponent<MultirowMenuButton>();
            UI("Text", b).AddComponent<TextMeshProUGUI>();
        }
        return menu;
    }

    /// <summary>True once the main menu scene has opened its first menu and the menu takes input.</summary>
    public static bool MainMenuOpen() =>
        MainMenuScene.instance != null && MenuManager.currentManager != null
        && MenuManager.currentManager.getCurrentMenu() is GamepadMultiRowMenu menu && menu.interactable;

    public static GameObject UI(string name, GameObject parent)
    {
        GameObject o = new GameObject(name, typeof(RectTransform));
        if (parent != null) o.transform.SetParent(parent.transform);
        return o;
    }

    /// <summary>An object to fill before it wakes: a UI object under a parent, else a plain one.</summary>
    public static GameObject Inactive(string name, GameObject parent = null)
    {
        GameObject o = parent == null ? new GameObject(name) : UI(name, parent);
        o.SetActive(false);
        return o;
    }

}
