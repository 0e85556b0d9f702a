// Unity's part for the world map ("NavigationScene"): the objects the scene holds, made blank,
// with the inspector fields that its scripts dereference filled in before Awake. The map panel
// sits at the canvas origin with scale 1, so a screen position equals a map position.
// Use: TestHost.Fresh(); optionally WorldMapScene.NewGame(goal) and adjust the session;
// WorldMapScene.Load(); EngineLoop.Frame() runs Start (MapWindow.Show(false, true, true)).
// Not built, as the jobs tested here never reach them: PauseMenu, ShipInfoMenu, ContainerControls,
// VictoryMenu, ObjectiveInfoDisplay, ModalMenu (pause, R1 and Y are keys the console lacks).
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class WorldMapScene
{
    /// <summary>The ship image's sight without a spyglass (inspector data; the spyglass sets 60).</summary>
    public const int SHIP_SIGHT = 30;

    public static NavigationSceneControls controls;
    public static MapWindow mapWindow;
    public static NewWeekDisplay newWeekDisplay;
    public static DefeatMenu defeatMenu;
    public static ToastPanel toastPanel;

    /// <summary>
    /// A new game as the main menu starts it: slot 0 prepared, a 6x6 map for the goal (the first
    /// game's lighthouse x5 if none), tutorial over; the ship's tank filled. The profile's maps need
    /// an awake ResourceLoader, as the main menu scene has.
    /// </summary>
    public static GameSession NewGame(Wincondition goal = null)
    {
        AwakeResourceLoader();
        GameMap.MapSettings settings = new GameMap.MapSettings();
        settings.wincondition = goal ?? new BuildLighthouseWincondition(5);
        Profile p = Profile.getInstance();
        p.PrepareNewSession(0, true);
        p.activeSession.AssignMap(MapGenerator.Generate(6, 6, settings));
        p.activeSession.gameStarted = true;
        p.activeSession.tutorialStep = GameSession.TUTORIAL_STEP.TUTORIAL_OVER_COMPLETELY;
        p.activeSession.getPlayerShip().TotalRefill();
        return p.activeSession;
    }

    /// <summary>
    /// Builds the world map scene for the active session (a new game if there is none) and wakes
    /// it; its Start runs on the next frame. Returns the map window.
    /// </summary>
    public static MapWindow Load()
    {
        AwakeResourceLoader();
        if (Profile.getInstance().activeSession == null)
        {
            NewGame();
        }

        MusicHandler music = Host.Music(1);
        GameObject holder = Host.Inactive("MusicHolder");
        holder.AddComponent<MusicHolder>().mapSoundtracks = new AudioClip[] { new AudioClip() };
        holder.SetActive(true);
        new GameObject("MenuManager").AddComponent<MenuManager>();

        // Prefab templates: active themselves, kept out of the scene under an inactive holder.
        GameObject prefabs = Host.Inactive("Prefabs");
        GameObject canvasObject = Host.Inactive("Canvas");
        Canvas canvas = canvasObject.AddComponent<Canvas>();

        mapWindow = UI("MapWindow", canvasObject).AddComponent<MapWindow>();
        mapWindow.mainCanvas = canvas;
        mapWindow.mapWindow = UI("Map", mapWindow.gameObject).transform as RectTransform;
        GameObject map = mapWindow.mapWindow.gameObject;
        mapWindow.mapPointContainer = UI("MapPoints", map);
        mapWindow.mapPointOverlayContainer = UI("MapPointOverlay", map).transform as RectTransform;
        mapWindow.fogOverlayContainer = UI("FogOverlay", map).transform as RectTransform;
        mapWindow.fogOfWar = UI("FogOfWar", map).AddComponent<FogOfWar>();
        mapWindow.shipImage = UI("Ship", map).AddComponent<Image>();
        mapWindow.shipImage.gameObject.AddComponent<Revealer>().sight = SHIP_SIGHT;
        mapWindow.indicator = UI("Indicator", map);
        mapWindow.ffButton = UI("FFButton", mapWindow.gameObject);
        mapWindow.visitButton = UI("VisitButton", mapWindow.gameObject).AddComponent<Button>();
        mapWindow.visitText = UI("Text", mapWindow.visitButton.gameObject).AddComponent<TextMeshProUGUI>();
        mapWindow.towButton = UI("TowButton", mapWindow.gameObject).AddComponent<Button>();
        mapWindow.towButtonText = UI("Text", mapWindow.towButton.gameObject).AddComponent<TextMeshProUGUI>();
        mapWindow.towButton.gameObject.SetActive(false);

        // The island card: three fixed header children, then the building cards.
        mapWindow.islandInfoDisplay = UI("IslandInfo", mapWindow.gameObject).AddComponent<IslandDescriptor>();
        mapWindow.islandInfoDisplay.islandName = UI("Name", mapWindow.islandInfoDisplay.gameObject).AddComponent<TextMeshProUGUI>();
        mapWindow.islandInfoDisplay.notVisitedYet = UI("NotVisitedYet", mapWindow.islandInfoDisplay.gameObject);
        UI("Frame", mapWindow.islandInfoDisplay.gameObject);
        mapWindow.islandInfoDisplay.gameObject.SetActive(false);

        GameObject mapPoint = UI("MapPoint", prefabs);
        MapIcon icon = mapPoint.AddComponent<MapIcon>();
        icon.icon = UI("Icon", mapPoint).AddComponent<Image>();
        icon.islandName = UI("Name", mapPoint).AddComponent<TextMeshProUGUI>();
        mapWindow.mapPoint = mapPoint;
        mapWindow.starMarkPrefab = UI("StarMark", prefabs);
        mapWindow.ownedIslandPrefab = UI("OwnedIsland", prefabs);
        mapWindow.mainObjectiveIslandPrefab = UI("MainObjectiveIsland", prefabs);
        System.Array types = System.Enum.GetValues(typeof(IslandMapStruct.IslandType));
        mapWindow.islandIcons = new MapWindow.MapPointImage[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            mapWindow.islandIcons[i] = new MapWindow.MapPointImage { islandType = (IslandMapStruct.IslandType)types.GetValue(i), uiIcon = new Sprite(16, 24) };
        }

        BottomActionMenu bottom = UI("BottomActionMenu", canvasObject).AddComponent<BottomActionMenu>();
        bottom.bottomMenu = UI("BottomMenu", bottom.gameObject).AddComponent<GamepadMultiRowMenu>();
        bottom.characterPerkButton = UI("CharacterPerkButton", bottom.bottomMenu.gameObject).AddComponent<Button>();
        bottom.priceTableButton = UI("PriceTableButton", bottom.bottomMenu.gameObject).AddComponent<Button>();
        bottom.questButton = UI("QuestButton", bottom.bottomMenu.gameObject).AddComponent<Button>();
        bottom.manageIslandButton = UI("ManageIslandButton", bottom.bottomMenu.gameObject).AddComponent<Button>();
        bottom.travelButton = UI("TravelButton", bottom.bottomMenu.gameObject).AddComponent<Button>();

        newWeekDisplay = Host.Inactive("NewWeekDisplay", canvasObject).AddComponent<NewWeekDisplay>();
        newWeekDisplay.menu = Host.Menu("Menu", newWeekDisplay.gameObject, 1);
        newWeekDisplay.crewSalaries = UI("CrewSalaries", newWeekDisplay.menu.gameObject).AddComponent<TextMeshProUGUI>();
        newWeekDisplay.maintenanceFees = UI("MaintenanceFees", newWeekDisplay.menu.gameObject).AddComponent<TextMeshProUGUI>();
        newWeekDisplay.baseMaintenanceFees = UI("BaseMaintenanceFees", newWeekDisplay.menu.gameObject).AddComponent<TextMeshProUGUI>();
        newWeekDisplay.remainingBalance = UI("RemainingBalance", newWeekDisplay.menu.gameObject).AddComponent<TextMeshProUGUI>();

        toastPanel = UI("ToastPanel", canvasObject).AddComponent<ToastPanel>();
        toastPanel.img = toastPanel.gameObject.AddComponent<Image>();
        toastPanel.toastText = UI("Text", toastPanel.gameObject).AddComponent<TextMeshProUGUI>();

        EffectDirector effects = UI("EffectDirector", canvasObject).AddComponent<EffectDirector>();
        effects.uiEffectHolder = UI("Effects", effects.gameObject);
        FlyUpText flyingText = UI("FlyingText", prefabs).AddComponent<FlyUpText>();
        flyingText.resourceImage = UI("Icon", flyingText.gameObject).AddComponent<Image>();
        flyingText.rText = UI("Text", flyingText.gameObject).AddComponent<TextMeshProUGUI>();
        effects.flyingTextPrefab = flyingText.gameObject;

        defeatMenu = Host.Inactive("DefeatOverlay", canvasObject).AddComponent<DefeatMenu>();
        defeatMenu.canvas = canvas;
        defeatMenu.defeatMenuContainer = UI("Container", defeatMenu.gameObject);
        defeatMenu.defeatMenu = Host.Menu("DefeatMenu", defeatMenu.defeatMenuContainer, 1);
        defeatMenu.defeatMessage = UI("Message", defeatMenu.defeatMenuContainer).AddComponent<TextMeshProUGUI>();
        MajorGameEvents events = Host.Inactive("MajorGameEvents").AddComponent<MajorGameEvents>();
        events.defeatMenu = defeatMenu;

        controls = Host.Inactive("NavigationSceneControls").AddComponent<NavigationSceneControls>();
        controls.mapWindow = mapWindow;
        controls.mainCanvas = canvas;
        controls.newWeekDisplay = newWeekDisplay;
        controls.bottomActionMenu = bottom;

        canvasObject.SetActive(true);
        events.gameObject.SetActive(true);
        controls.gameObject.SetActive(true);
        return mapWindow;
    }

    /// <summary>The marker of the island at that list index (markers are made in list order).</summary>
    public static MapIcon Marker(int islandIndex) =>
        mapWindow.mapPointContainer.transform.GetChild(islandIndex).GetComponent<MapIcon>();

    /// <summary>
    /// The physics engine's part: the ship's collider enters or leaves an island marker's 2D
    /// trigger (MapIcon does not look at the collider).
    /// </summary>
    public static void ShipTouches(int islandIndex, bool enter = true)
    {
        typeof(MapIcon).GetMethod(enter ? "OnTriggerEnter2D" : "OnTriggerExit2D", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Marker(islandIndex), new object[] { null });
    }

    /// <summary>A click on the map at that map position (the map's EventTrigger calls OnPointerClick).</summary>
    public static void ClickMap(Vector2 mapPosition) =>
        mapWindow.OnPointerClick(new PointerEventData { pressPosition = mapPosition });

    /// <summary>The ResourceLoader every scene holds, filled from the shipped table (the profile's maps need it awake).</summary>
    public static void AwakeResourceLoader()
    {
        if (ResourceLoader.activeLoader == null)
        {
            Host.LoadResourceTable(Host.Inactive("ResourceLoader")).gameObject.SetActive(true);
        }
    }

    private static GameObject UI(string name, GameObject parent) => Host.UI(name, parent);

}
