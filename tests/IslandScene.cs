// Unity's part for the island scene ("MapScene"): the objects the scene holds, made blank, with
// the inspector fields that the scripts dereference filled in before Awake, as Unity loads the
// scene. Shared by the tests of every job played on an island.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The island scene for the active session's current island (<c>currentMap.islands[islandId]</c>).
/// Usage:
/// <code>
/// TestHost.Fresh();
/// GameSession s = IslandScene.Session();          // resource table + profile, session 0 active
/// s.islandId = IslandScene.IslandWith("ixnenex_market").islandId;   // optional: another island
/// IslandScene scene = IslandScene.Load();          // Awake (tutorialOver: true skips the tutorial)
/// EngineLoop.Frame();
/// scene.OpenMenu("ixnenex_fueldepot");            // a click on the building
/// scene.Press(scene.Options()[0]);                 // its first option's button
/// </code>
/// A new session is at the capital, docked, with the tutorial at its start (its dialogs open on
/// Start); <see cref="Load"/> with <c>tutorialOver</c> sets the step past it first.
/// <see cref="Build"/> then <see cref="Activate"/> lets a test change a template or field before
/// Awake; <see cref="FollowSceneLoads"/> builds the scene whenever the game loads "MapScene".
/// Not built, as only a button or an option opens them (a test assigns its own after Load):
/// sceneControls' questList, priceComparer, shipPurchaseMenu, shipUpgradeMenu, navMenu,
/// characterPerkWindow, pauseMenu, mapWindow; LocalMapScene.questWindow; ContainerControls.priceSetter;
/// EffectDirector's firework, yes/no and exp prefabs.
/// </summary>
public class IslandScene
{
    /// <summary>The scene built last (by Load or a followed scene load).</summary>
    public static IslandScene current;

    /// <summary>
    /// These are set while Build runs, so a test can reach the built components after Load or Build
    /// returns.
    /// </summary>
    public LocalMapScene local;
    public ResourceGatheringSceneControls controls;
    public IslandRenderer renderer;
    public Docking ship;
    public GameObject canvas;
    /// <summary>Inactive holder of the prefabs; a template stays out of the scene, its copies are active.</summary>
    public GameObject prefabs;
    /// <summary>The building prefab per building type (one display for every level).</summary>
    public readonly Dictionary<string, GameObject> buildings = new Dictionary<string, GameObject>();

    /// <summary>
    /// These are the top-level objects, each created inactive. Activate switches them on in the
    /// order they were added, so the order of Root calls inside Build is the order in which their
    /// scripts wake.
    /// </summary>
    private readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// One shared 64×64 sprite fills every SpriteRenderer, Image-facing sprite field and animation
    /// frame that only needs to be non-null. Because it is static, every built scene shares it.
    /// </summary>
    private static readonly Sprite Blank = new Sprite(64, 64);

    /// <summary>Every building type the generator or the build menu places.</summary>
    public static readonly string[] BuildingTypes =
    {
        "tradeguild", "market", "forest", "lumbermill", "tradepost", "giants", "house", "fueldepot", "storage",
        "apples", "gems", "stone", "shipshop", "lake_island", "iron", "ship_workshop", "hugefish", "gem_quarry",
        "iron_quarry", "stone_quarry", "apple_garden", "sand_digging", "sandpit", "alchemist", "oven", "forge",
        "lumberjack", "bank", "tool_workshop", "lighthouse", "carrot", "hands", "special_workshop", "hub_statue",
    };

    /// <summary>
    /// This maps a building type to the resource its gathering point yields. Only types listed here
    /// get a ResourceGatheringPoint in BuildingPrefab.
    /// </summary>
    private static readonly Dictionary<string, string> Gathered = new Dictionary<string, string>
    {
        { "forest", "res_wood" }, { "apples", "res_apple" }, { "gems", "res_gem" }, { "stone", "res_stone" },
        { "iron", "res_iron" }, { "sandpit", "res_sand" },
    };

    /// <summary>The resource table and the profile, as the main menu leaves them; the active session (slot 0 unless one is set).</summary>
    public static GameSession Session()
    {
        // Only the first call loads the table. Once ResourceLoader.activeLoader is set, later
        // calls skip this and reuse that loader.
        if (ResourceLoader.activeLoader == null)
        {
            Host.LoadResourceTable(Host.Inactive("ResourceLoader")).gameObject.SetActive(true);
        }
        Profile profile = Profile.getInstance();
        // Slot 0 is selected only when no session is active, so a session that a test picked
        // earlier stays active.
        if (profile.activeSession == null) profile.SetSession(0);
        return profile.activeSession;
    }

    /// <summary>The first island of the active map that matches.</summary>
    public static IslandMapStruct Island(Func<IslandMapStruct, bool> match) => Session().currentMap.islands.First(match);

    /// <summary>
    /// Matches on HasTile of the given type. Like Island, it uses First, so it throws
    /// InvalidOperationException when no island qualifies.
    /// </summary>
    public static IslandMapStruct IslandWith(string buildingType) => Island(i => i.HasTile(buildingType));

    /// <summary>Makes the first island of that type the player's, adds these buildings (level 0, unstaffed) after its own and makes it the current island.</summary>
    public static IslandMapStruct Own(IslandMapStruct.IslandType type, params string[] buildings)
    {
        // The first island of the type is taken whatever its current ownership is, and it is then
        // forced to ByPlayer.
        IslandMapStruct island = Island(i => i.islandType == type);
        island.ownership = IslandMapStruct.Ownership.ByPlayer;
        // Each building is appended as a level-0 tile carrying the island's id, after the tiles
        // the island already has.
        foreach (string b in buildings) island.AddTile(BuildingProcessorFactory.CreateTileStruct(b, 0, island.islandId));
        // Making this island current means the next Load builds the scene for it.
        Session().islandId = island.islandId;
        return island;
    }

    /// <summary>
    /// Gold is shifted by the difference from the current amount. For example, 300 gold with a
    /// target of 250 calls ChangeMoneyBy(-50), and 120 with a target of 250 calls
    /// ChangeMoneyBy(130).
    /// </summary>
    public static void SetGold(int gold) =>
        Session().resources.ChangeMoneyBy(gold - Session().resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD));

    /// <summary>Builds and wakes the scene for the current island; tutorialOver first sets the tutorial past its end.</summary>
    public static IslandScene Load(bool tutorialOver = false)
    {
        // The step is written before Build and Activate, so the scripts already see the tutorial
        // as finished when they wake.
        if (tutorialOver) Session().tutorialStep = GameSession.TUTORIAL_STEP.TUTORIAL_OVER_COMPLETELY;
        // Build leaves every root inactive, and nothing runs Awake until Activate switches the
        // roots on.
        IslandScene scene = Build();
        scene.Activate();
        return scene;
    }

    /// <summary>From now on every load of "MapScene" by the game builds this scene (into <see cref="current"/>).</summary>
    public static void FollowSceneLoads() =>
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            // Load runs here with tutorialOver left false, so the session's tutorial step stays as
            // the game left it.
            if (scene.name == "MapScene") Load();
        };

    /// <summary>Wakes the scene's objects in the order the scripts need (LocalMapScene before ResourceGatheringSceneControls).</summary>
    public void Activate()
    {
        // With the roots added in Build, the wake order is MenuManager, MusicHandler, MusicHolder,
        // Canvas, IslandRenderer, DockingShip, LocalMapScene, ResourceGatheringSceneControls,
        // MapScene and then MajorGameEvents.
        foreach (GameObject root in roots) root.SetActive(true);
    }

    /// <summary>The scene's objects, all inactive, with their fields filled.</summary>
    public static IslandScene Build()
    {
        // Session is called for its side effect. It ensures ResourceLoader.activeLoader and the
        // active session exist before MapScene and ContainerControls are given the loader further
        // down.
        Session();
        IslandScene s = new IslandScene();
        // current is set at the start of Build, before any object is made, so it points at this
        // scene even while Build is still running.
        current = s;
        // The camera is not a root, so it is active from creation and does not wait for Activate.
        new GameObject("Main Camera").AddComponent<Camera>();
        s.prefabs = new GameObject("Prefabs");
        // The prefab holder is never added to roots, so the templates under it stay inactive and
        // never run their own Awake.
        s.prefabs.SetActive(false);

        GameObject menus = s.Root("MenuManager");
        menus.AddComponent<MenuManager>();
        GameObject sound = s.Root("MusicHandler");
        // The music source and the SoundPlayer child's source are both created here under one
        // inactive root, so they wake together in the MusicHandler step.
        sound.AddComponent<MusicHandler>().musicSource = sound.AddComponent<AudioSource>();
        Node("SoundPlayer", sound, false).AddComponent<AudioSource>();
        MusicHolder holder = s.Root("MusicHolder").AddComponent<MusicHolder>();
        // Every public AudioClip[] field of MusicHolder gets a one-clip array, so no track list in
        // the holder is null or empty.
        foreach (FieldInfo f in typeof(MusicHolder).GetFields().Where(f => f.FieldType == typeof(AudioClip[])))
        {
            f.SetValue(holder, new[] { new AudioClip() });
        }

        // The canvas root is made with a RectTransform and must be assigned to the canvas field
        // before BuildUi runs, because BuildUi parents its nodes to that field.
        s.canvas = s.Root("Canvas", true);
        Canvas mainCanvas = s.canvas.AddComponent<Canvas>();
        s.BuildUi(mainCanvas);

        // This object is made with Node rather than Root so that it can be added to roots by hand
        // after BuildIsland.
        GameObject sceneObject = Node("LocalMapScene", null, false);
        sceneObject.SetActive(false);
        // local is assigned before BuildIsland because BuildIsland fills its fields in place.
        LocalMapScene local = s.local = sceneObject.AddComponent<LocalMapScene>();
        s.BuildIsland(local, mainCanvas);
        // Adding it here places it after the IslandRenderer and DockingShip roots that BuildIsland
        // added. It also places it before the controls root added next, which gives
        // LocalMapScene-before-controls wake order.
        s.roots.Add(sceneObject);
        // The controls field must be set before BuildControls, because BuildControls reads it
        // rather than taking it as a parameter.
        s.controls = s.Root("ResourceGatheringSceneControls").AddComponent<ResourceGatheringSceneControls>();
        local.sceneControls = s.controls;
        s.BuildControls(mainCanvas);
        MapScene map = s.Root("MapScene").AddComponent<MapScene>();
        map.mainCanvas = mainCanvas;
        // The loader is the one that the Session call at the top of Build guaranteed.
        map.resourceLoader = ResourceLoader.activeLoader;

        MajorGameEvents events = s.Root("MajorGameEvents").AddComponent<MajorGameEvents>();
        // The victory and defeat overlays are canvas children switched off on their own.
        // Activating the canvas root therefore does not wake their menus until the game shows
        // them.
        GameObject victory = Node("VictoryOverlay", s.canvas);
        victory.SetActive(false);
        victory.AddComponent<VictoryMenu>().canvas = mainCanvas;
        // The victory menu is assembled by hand, unlike the Menu helper. Its selection indicator
        // sits under an inner Container child, not directly under the menu.
        events.victoryMenu = Node("VictoryMenu", victory).AddComponent<GamepadMultiRowMenu>();
        GameObject panel = Node("Container", events.victoryMenu.gameObject);
        events.victoryMenu.selectionIndicator = Node("SelectionIndicator", panel).transform as RectTransform;
        events.victoryMenu.selectionIndicator.gameObject.AddComponent<Selector>();
        GameObject defeat = Node("DefeatOverlay", s.canvas);
        defeat.SetActive(false);
        DefeatMenu defeatMenu = events.defeatMenu = defeat.AddComponent<DefeatMenu>();
        defeatMenu.canvas = mainCanvas;
        defeatMenu.defeatMenuContainer = Node("Container", defeat);
        // The defeat menu and its message both sit under the container node, not directly under
        // the overlay.
        defeatMenu.defeatMenu = Menu("DefeatMenu", defeatMenu.defeatMenuContainer);
        defeatMenu.defeatMessage = Text("Message", defeatMenu.defeatMenuContainer);
        return s;
    }

    private void BuildIsland(LocalMapScene local, Canvas mainCanvas)
    {
        // The island root hosts three components: the renderer, the waypoint connector and,
        // further down, the CrewRenderer.
        GameObject island = Root("IslandRenderer");
        renderer = local.islandRenderer = island.AddComponent<IslandRenderer>();
        renderer.mainCanvas = mainCanvas;
        renderer.waypointConnector = island.AddComponent<MultipathConnector>();
        renderer.buildingMaterial = new Material();
        renderer.normalMaterial = new Material();
        // The single bridge template lives under the inactive prefab holder. It is the only
        // variation offered, so every bridge the renderer places is a copy of it.
        Bridge bridge = Sprite("Bridge", prefabs).AddComponent<Bridge>();
        bridge.sr = bridge.GetComponent<SpriteRenderer>();
        bridge.buildAnimation = Anim("Build", bridge.gameObject);
        renderer.bridgeVariations = new[] { bridge.gameObject };
        // One display is made per entry of BuildingTypes, under the prefixed type name. For
        // example, "market" becomes "ixnenex_market", and that key also stores the prefab in
        // buildings. The prefab's own GameObject keeps the bare name "market".
        renderer.possibleIslandSprites = BuildingTypes.Select(t => new IslandRenderer.IslandDisplay
        {
            buildingType = "ixnenex_" + t,
            buildingDisplay = new[] { buildings["ixnenex_" + t] = BuildingPrefab(t) },
        }).ToArray();

        GameObject shipObject = Root("DockingShip");
        shipObject.AddComponent<SpriteRenderer>().sprite = Blank;
        // The ship is its own root, made inactive in BuildIsland, so it wakes after IslandRenderer
        // and before LocalMapScene.
        ship = local.dockingShip = shipObject.AddComponent<Docking>();
        ship.ps = shipObject.AddComponent<ParticleSystem>();
        ship.trap = Node("Trap", shipObject, false);
        // The trap child starts switched off and is only a placeholder reference.
        ship.trap.SetActive(false);
        ship.flightTime = 2;
        WaypointPathHolder exit = shipObject.AddComponent<WaypointPathHolder>();
        // The exit path holds exactly one waypoint, as every Path does, and the DockedShip
        // component on the same object uses this holder as its exit path.
        exit.path = Path("Exit", shipObject);
        shipObject.AddComponent<DockedShip>().exitPath = exit;

        CrewRenderer crew = local.crewRenderer = island.AddComponent<CrewRenderer>();
        // Each walker template is a prefab under the inactive holder. The customer and pack-animal
        // lists hold just one template each.
        crew.humanPrefab = Walker("Human");
        crew.customerPrefabs = new[] { Walker("Customer") };
        crew.packAnimalPrefabs = new[] { Walker("PackAnimal") };
        crew.cratePrefab = Sprite("Crate", prefabs);
        local.flyingRewardPrefab = Sprite("FlyingReward", prefabs);
        // The flying reward carries a FeedingApple, as the fish's apple and the carrot's reward
        // do.
        local.flyingRewardPrefab.AddComponent<FeedingApple>();

        // The background, storm and cloud nodes are non-UI children of the island root. The storm
        // and cloud layers start switched off.
        local.staticBackground = Node("StaticBackground", island, false).AddComponent<SpriteRenderer>();
        local.giantBackground = Blank;
        local.overlayStorm = Node("Storm", island, false);
        local.overlayStorm.SetActive(false);
        local.giantCloudLayers = Node("GiantClouds", island, false);
        local.giantCloudLayers.SetActive(false);
        // The islandName text, reference pixel and UI helpers are canvas children, so they wake in
        // the Canvas step, before LocalMapScene itself.
        local.islandName = Text("IslandName", canvas);
        local.referenceBottomPixel = Node("ReferenceBottomPixel", canvas).transform as RectTransform;
        local.uiNavHelper = Node("UINavHelper", canvas).AddComponent<UINavHelper>();
        // The nav helper and info display are switched off, so their scripts do not run Awake
        // until something activates them.
        local.uiNavHelper.gameObject.SetActive(false);
        local.genericInfoDisplay = Node("GenericInfoDisplay", canvas).AddComponent<GenericInfoDisplay>();
        local.genericInfoDisplay.gameObject.SetActive(false);
        GameObject tip = Node("GameTip", canvas);
        tip.SetActive(false);
        local.gameTip = tip.AddComponent<GameTip>();
        // The hint menu is built under the inactive tip, so it waits for the tip to be shown.
        local.gameTip.hintMenu = Menu("HintMenu", tip);
    }

    /// <summary>
    /// A building: sprite, a child icon with its glow, the paths "" and "visitLeft" (markets also
    /// "npc1"/"npc2"), and the component its type needs.
    /// </summary>
    private GameObject BuildingPrefab(string type)
    {
        // The prefab is named after the bare type, without the prefix used for the display keys.
        GameObject b = Sprite(type, prefabs);
        b.AddComponent<BuildingCoordinateAdjuster>();
        // The icon is a child sprite of the building, and its glow is a further child that starts
        // switched off.
        SpriteRenderer icon = Sprite("Icon", b).GetComponent<SpriteRenderer>();
        BuildingInteractionIcon interaction = icon.gameObject.AddComponent<BuildingInteractionIcon>();
        interaction.pressedSprite = Blank;
        interaction.glow = Sprite("Glow", icon.gameObject).GetComponent<SpriteRenderer>();
        interaction.glow.gameObject.SetActive(false);
        WaypointPathHolder paths = b.AddComponent<WaypointPathHolder>();
        // The "Door" path is the holder's default path, and its only waypoint is also where a
        // market's crates stand.
        paths.path = Path("Door", b);
        WaypointPath visit = Path("VisitLeft", b), npc = Path("Npc", b);
        // Every building type gets all three named entries, not markets alone, and npc1 and npc2
        // share the same Npc path object.
        paths.possiblePaths = new[] { Named("visitLeft", visit), Named("npc1", npc), Named("npc2", npc) };
        // Each Path holds exactly one waypoint, so index 0 is the visit path's single point. It
        // becomes the chop spot for gathering buildings.
        Waypoint visitPoint = visit.pathWaypoints[0];
        // The type checks compare bare type names, matching the names taken from BuildingTypes.
        if (type == "tradepost") b.AddComponent<TradePost>();
        if (type == "market")
        {
            CrateStorage crates = b.AddComponent<CrateStorage>();
            // A 4 × 3 crate grid gives the market room for 12 crates.
            crates.cratesPerRow = 4;
            crates.maxCrateRows = 3;
            crates.activeWaypoint = paths.path.pathWaypoints[0];
            // Traders stand on the Npc path's waypoint, the same point both npc1 and npc2 lead to.
            b.AddComponent<Market>().tradeWaypoint = npc.pathWaypoints[0];
        }
        if (Gathered.ContainsKey(type))
        {
            // Only the six types listed in Gathered reach this branch, each given the resource
            // string mapped to it and its own template for the resource item.
            ResourceGatheringPoint point = b.AddComponent<ResourceGatheringPoint>();
            point.resource_type = Gathered[type];
            point.chopWaypoint = visitPoint;
            point.resourcePrefab = Sprite("Resource", prefabs);
        }
        if (type == "hugefish")
        {
            // The fish's face parts are plain non-UI children, and its open and close animations
            // are switched-off single-frame sprites.
            FishGod fish = b.AddComponent<FishGod>();
            fish.icon = interaction;
            fish.mouthPos = Node("Mouth", b, false);
            fish.eyeLooks = Node("EyeLooks", b, false);
            fish.eyeNormal = Node("EyeNormal", b, false);
            fish.blush = Node("Blush", b, false);
            fish.overlay = Node("Overlay", b, false);
            fish.openAnimation = Anim("Open", b);
            fish.closeAnimation = Anim("Close", b);
            fish.applePrefab = new[] { Sprite("Apple", prefabs) };
            fish.applePrefab[0].AddComponent<FeedingApple>();
            fish.happyPrefab = Sprite("Heart", prefabs);
        }
        if (type == "carrot")
        {
            SingingCarrot carrot = b.AddComponent<SingingCarrot>();
            carrot.icon = interaction;
            // Reflection gives every public BasicAnimation field of SingingCarrot its own
            // switched-off animation, named after the field.
            foreach (FieldInfo f in typeof(SingingCarrot).GetFields().Where(f => f.FieldType == typeof(BasicAnimation)))
            {
                f.SetValue(carrot, Anim(f.Name, b));
            }
            // There are four voice clips, four colours, four note buttons in CarrotMinigameMenu
            // and four note sprites, so the counts match.
            carrot.carrotVoice = new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
            // The Ah voices and the player responses are the same array instance as carrotVoice,
            // not copies.
            carrot.carrotVoiceAh = carrot.playerResponses = carrot.carrotVoice;
            carrot.colorCodes = new[] { Color.white, Color.white, Color.white, Color.white };
            FlyingNote note = Sprite("Note", prefabs).AddComponent<FlyingNote>();
            note.sr = note.GetComponent<SpriteRenderer>();
            note.outlineSr = Sprite("Outline", note.gameObject).GetComponent<SpriteRenderer>();
            // Both sprite lists point at one four-element array of the shared Blank sprite.
            note.variations = note.outlineVariations = Enumerable.Repeat(Blank, 4).ToArray();
            carrot.notePrefab = note.gameObject;
            carrot.rewardPrefab = Sprite("Reward", prefabs);
            carrot.rewardPrefab.AddComponent<FeedingApple>();
        }
        // The tower gets six upgrade sprites, all of them the shared Blank.
        if (type == "lighthouse") b.AddComponent<OldTower>().upgradeLevels = Enumerable.Repeat(Blank, 6).ToArray();
        return b;
    }

    private void BuildUi(Canvas mainCanvas)
    {
        // Every node here is a child of the canvas, so these scripts wake in the Canvas root's
        // step.
        EffectDirector effects = Node("EffectDirector", canvas).AddComponent<EffectDirector>();
        effects.uiEffectHolder = Node("Effects", canvas);
        effects.uiGoldPanel = Node("GoldPanel", canvas);
        effects.uiTicketPanel = Node("TicketPanel", canvas);
        effects.uiFuelPanel = Node("FuelPanel", canvas);
        effects.errorHintPrefab = Hint<BasicHint>("ErrorHint").gameObject;
        effects.priceHintPrefab = Hint<BasicHint>("PriceHint").gameObject;
        ResourceCostHint costHint = Hint<ResourceCostHint>("CostHint");
        // The cost hint gets three resource images, each with an Amount text child.
        costHint.resourceImage = Enumerable.Range(0, 3).Select(i => Img("Cost" + i, costHint.gameObject)).ToArray();
        foreach (Image image in costHint.resourceImage) Text("Amount", image.gameObject);
        effects.resourceCostHintPrefab = costHint.gameObject;
        // Each burst particle is an Image prefab whose BurstParticle is pointed at that same
        // Image.
        effects.uiBurstParticlePrefab = Particle("Burst");
        effects.uiBurstParticlePrefabNoGlow = Particle("BurstNoGlow");
        effects.flyingFuelPrefab = Img("FlyingFuel", prefabs).gameObject;
        effects.flyingCoinPrefab = Img("FlyingCoin", prefabs).gameObject;
        effects.flyingTicketPrefab = Img("FlyingTicket", prefabs).gameObject;
        effects.takenQuestFlyingPrefab = Img("FlyingQuest", prefabs).gameObject;
        effects.thinkingPrefab = Sprite("Thinking", prefabs);
        // The flying text template carries both an icon image and a text child.
        FlyUpText flyingText = Node("FlyingText", prefabs).AddComponent<FlyUpText>();
        flyingText.resourceImage = Img("Icon", flyingText.gameObject);
        flyingText.rText = Text("Text", flyingText.gameObject);
        effects.flyingTextPrefab = flyingText.gameObject;

        ToastPanel toast = Node("ToastPanel", canvas).AddComponent<ToastPanel>();
        toast.toastText = Text("Text", toast.gameObject);
        toast.img = toast.gameObject.AddComponent<Image>();
        ModalMenu modal = Node("ModalMenu", canvas).AddComponent<ModalMenu>();
        modal.yesButton = Node("Yes", modal.gameObject).AddComponent<Button>();
        modal.noButton = Node("No", modal.gameObject).AddComponent<Button>();
        // The modal's dialog rect is its own transform, which is a RectTransform because Node
        // builds UI nodes by default.
        modal.dialogMenu = modal.transform as RectTransform;
        modal.desc = Text("Desc", modal.gameObject);
        modal.yesText = Text("YesText", modal.gameObject);
        modal.noText = Text("NoText", modal.gameObject);
        FactionPanel faction = Node("FactionPanel", canvas).AddComponent<FactionPanel>();
        faction.toastText = Text("Text", faction.gameObject);
        faction.privilegeText = Text("Privilege", faction.gameObject);
        faction.img = faction.gameObject.AddComponent<Image>();
        // The progress bar image sits under an intermediate Progress node.
        faction.progressBar = Img("Bar", Node("Progress", faction.gameObject));
        CarrotMinigameMenu carrotMenu = Node("CarrotMinigameMenu", canvas).AddComponent<CarrotMinigameMenu>();
        carrotMenu.choiceMenu = Menu("Choices", carrotMenu.gameObject);
        carrotMenu.buttons = Enumerable.Range(0, 4).Select(i => Img("Note" + i, carrotMenu.choiceMenu.gameObject).gameObject.AddComponent<Button>()).ToArray();
        carrotMenu.noteSprites = Enumerable.Range(0, 4).Select(i => Img("NoteSprite" + i, carrotMenu.gameObject)).ToArray();
        UILookup lookup = Node("UILookup", canvas).AddComponent<UILookup>();
        // There is one entry for each SHIP_ADDON value, so the lookup has a sprite for every
        // addon.
        lookup.moduleSprites = Enum.GetValues(typeof(ShipData.SHIP_ADDON)).Cast<ShipData.SHIP_ADDON>()
            .Select(a => new UILookup.ShipModuleSprite { addon = a, sprite = Blank }).ToArray();
        // The display's text is a separate canvas child, not a child of the ObjectiveInfoDisplay
        // node.
        Node("ObjectiveInfoDisplay", canvas).AddComponent<ObjectiveInfoDisplay>().displayText = Text("Text", canvas);
    }

    private void BuildControls(Canvas mainCanvas)
    {
        // controls was assigned in Build just before this method is called.
        ResourceGatheringSceneControls c = controls;
        c.mainCanvas = mainCanvas;
        c.ffButton = Img("FFButton", canvas).gameObject.AddComponent<Button>();
        c.quickNavButton = Node("QuickNavButton", canvas);
        c.selectedBuildingDisplay = Node("SelectedBuilding", canvas).AddComponent<CurrentBuildingInfoDisplay>();
        // The rect is the display's own transform, which is a RectTransform from Node.
        c.selectedBuildingDisplay.rt = c.selectedBuildingDisplay.transform as RectTransform;
        c.selectedBuildingDisplay.title = Text("Title", c.selectedBuildingDisplay.gameObject);
        c.shipInfoMenu = Node("ShipInfoMenu", canvas).AddComponent<ShipInfoMenu>();
        GameObject crew = Node("Crew", c.shipInfoMenu.gameObject);
        // The crew display starts switched off inside the ship info menu.
        crew.SetActive(false);
        HumanDisplayUI human = c.shipInfoMenu.humanDisplay = crew.AddComponent<HumanDisplayUI>();
        human.crewOnBoard = Text("OnBoard", crew);
        human.crewNeeded = Text("Needed", crew);
        human.crewMax = Text("Max", crew);

        BottomActionMenu bar = c.bottomActionMenu = Node("BottomActionMenu", canvas).AddComponent<BottomActionMenu>();
        bar.bottomMenu = Menu("Buttons", bar.gameObject);
        // The bar's button menu is kept from hiding on minimise or turn-off.
        bar.bottomMenu.hideOnMinimize = bar.bottomMenu.hideOnTurnOff = false;
        // These are new sprites rather than Blank, so the three are distinct by reference and a
        // test can tell which one a button shows.
        bar.manageIslandSprite = new Sprite(64, 64);
        bar.manageIslandSpritePressed = new Sprite(64, 64);
        bar.buyIslandSprite = new Sprite(64, 64);
        // All five bar buttons are Image children of the bar itself, beside the Buttons menu
        // rather than inside it.
        bar.characterPerkButton = BarButton("Perks", bar);
        bar.priceTableButton = BarButton("Prices", bar);
        bar.questButton = BarButton("Quests", bar);
        bar.manageIslandButton = BarButton("ManageIsland", bar);
        bar.travelButton = BarButton("Travel", bar);

        GameObject intro = Node("IntroDialogMenu", canvas);
        // The intro dialog starts switched off, so its scripts wait until the tutorial opens it.
        intro.SetActive(false);
        IntroDialogMenu dialog = c.tutorialIntroMenu = intro.AddComponent<IntroDialogMenu>();
        dialog.choiceMenu = Menu("Choice", intro);
        dialog.header = Text("Header", intro);
        dialog.message = Text("Message", intro);
        dialog.buttonMessage = Text("ButtonMessage", intro);
        dialog.closeButton = Node("Close", intro);
        dialog.charAnimation = Anim("Character", intro);

        GameObject build = Node("BuildTileMenu", canvas);
        build.SetActive(false);
        BuildTileMenu tiles = c.buildTileMenu = build.AddComponent<BuildTileMenu>();
        tiles.buildingMenu = Menu("Grid", build);
        tiles.exitButton = Img("Exit", tiles.buildingMenu.gameObject).gameObject.AddComponent<Button>();
        tiles.header = Text("Header", build);
        tiles.buildingButtonContainer = Node("Buttons", tiles.buildingMenu.gameObject).transform as RectTransform;
        Button tileButton = Img("BuildTileButton", prefabs).gameObject.AddComponent<Button>();
        // The tile button template starts non-interactable, and each copy carries a
        // MultirowMenuButton and a BuildTileButton whose image is the Picture child.
        tileButton.interactable = false;
        tileButton.gameObject.AddComponent<MultirowMenuButton>();
        tileButton.gameObject.AddComponent<BuildTileButton>().buttonImage = Img("Picture", tileButton.gameObject);
        tiles.buildingButtonPrefab = tileButton.gameObject;

        BuildingInteractionMenu menu = Node("BuildingInteractionMenu", canvas).AddComponent<BuildingInteractionMenu>();
        menu.menuContainer = Node("Container", menu.gameObject).transform;
        // Options are placed into this menu under menuContainer. Options and Press search below
        // menuContainer for BuildingOptionUI components to read captions and send clicks.
        menu.menu = Menu("Options", menu.menuContainer.gameObject);
        menu.header = Text("Header", menu.gameObject);
        menu.characterImage = Img("Character", menu.gameObject);
        menu.fillingText = menu.characterImage.gameObject.AddComponent<GraduallyFillingText>();
        menu.fillingText.message = Text("Line", menu.characterImage.gameObject);
        GameObject option = Node("Option", prefabs);
        option.AddComponent<Button>();
        // Each option copy has a Button beside its BuildingOptionUI, with a caption that Options
        // reads and Press matches.
        BuildingOptionUI optionUi = option.AddComponent<BuildingOptionUI>();
        optionUi.caption = Text("Caption", option);
        optionUi.iconImage = Img("Icon", option);
        menu.optionPrefab = option;
        // The blank label template is just a node with a Text child.
        menu.blankTextPrefab = Node("Label", prefabs);
        Text("Text", menu.blankTextPrefab);

        ContainerControls cc = c.containerControls = Node("ContainerControls", canvas).AddComponent<ContainerControls>();
        // Here the canvas GameObject is assigned, not the Canvas component given to the other
        // scripts.
        cc.mainCanvas = canvas;
        cc.containerOverlay = Img("Overlay", cc.gameObject);
        cc.resourceAssets = ResourceLoader.activeLoader;
        cc.exchangeInfo = Node("ExchangeInfo", cc.gameObject).AddComponent<StorageTooltip>();
        cc.exchangeInfo.header = Text("Header", cc.exchangeInfo.gameObject);
        cc.exchangeInfo.additionalInfo = Text("Info", cc.exchangeInfo.gameObject);
        // The exchange tooltip starts switched off.
        cc.exchangeInfo.gameObject.SetActive(false);
        cc.normalContainerPrefab = ContainerPrefab("Container");
        cc.exchangeContainerPrefab = ContainerPrefab("ExchangeContainer");
        // Only the exchange container template gets the pending-trade component with its Sum text.
        TradePendingContainer pending = cc.exchangeContainerPrefab.AddComponent<TradePendingContainer>();
        pending.display = Text("Sum", pending.gameObject);
    }

    /// <summary>A container panel: background, slot grid menu, header, confirm and close buttons, and its slot prefab.</summary>
    private GameObject ContainerPrefab(string name)
    {
        // The panel template and, further down, its slot template both sit under the prefab
        // holder. For the name "Container" the slot is named "ContainerSlot".
        Image panel = Img(name, prefabs);
        ResourceContainerUI ui = panel.gameObject.AddComponent<ResourceContainerUI>();
        ui.containerMenu = panel.gameObject.AddComponent<GamepadMultiRowMenu>();
        ui.header = Text("Header", panel.gameObject);
        ui.slotContainer = Node("Slots", panel.gameObject).transform as RectTransform;
        ui.ConfirmButton = Node("Confirm", panel.gameObject).AddComponent<Button>();
        ui.CloseButton = Node("Close", panel.gameObject).AddComponent<Button>();
        Image slot = Img(name + "Slot", prefabs);
        slot.gameObject.AddComponent<Button>();
        ResourceSlotUI slotUi = slot.gameObject.AddComponent<ResourceSlotUI>();
        slotUi.activeDisplay = Img("Item", slot.gameObject);
        slotUi.markImage = Img("Mark", slot.gameObject);
        // remainingItems is a plain UI Text, unlike the TextMeshPro text that the Text helper
        // adds.
        slotUi.remainingItems = Node("Amount", slot.gameObject).AddComponent<Text>();
        ui.resourceSlotPrefab = slot.gameObject;
        return panel.gameObject;
    }

    /// <summary>The icon of the first rendered building of that type.</summary>
    public BuildingInteractionIcon Icon(string buildingType) =>
        renderer.islandList.Select(b => b.GetComponentInChildren<BuildingInteractionIcon>(true))
            .First(i => i.islandTile.buildingType == buildingType);

    /// <summary>Opens that building's menu as a click does and runs frames until its options take input.</summary>
    public void OpenMenu(string buildingType)
    {
        // ShowMenu is the icon's own menu call, and up to 120 frames are then run waiting for the
        // menu's options to take input.
        Icon(buildingType).ShowMenu();
        EngineLoop.RunUntil(() => BuildingInteractionMenu.activeMenu.menu.interactable, 120);
    }

    /// <summary>The captions of the building menu's selectable options, top to bottom.</summary>
    public string[] Options() => BuildingInteractionMenu.activeMenu.menuContainer.GetComponentsInChildren<BuildingOptionUI>()
        .Select(o => o.caption.text).ToArray();

    /// <summary>Presses the building menu's option with that caption, as its button does.</summary>
    public void Press(string caption) =>
        BuildingInteractionMenu.activeMenu.menuContainer.GetComponentsInChildren<BuildingOptionUI>()
            .First(o => o.caption.text == caption).OnClick();

    /// <summary>Runs frames until no menu is open (or closing).</summary>
    public static bool MenusClosed() => EngineLoop.RunUntil(() => !MenuManager.currentManager.hasMenuOpen(), 120);

    /// <summary>The text of the toast panel, "" when it is hidden.</summary>
    public static string Toast() => ToastPanel.activeToastPanel.isActiveAndEnabled ? ToastPanel.activeToastPanel.toastText.text : "";

    private GameObject Root(string name, bool ui = false)
    {
        // Root nodes default to non-UI and are created with no parent.
        GameObject o = Node(name, null, ui);
        o.SetActive(false);
        // Because activation follows the list, adding to roots here is what fixes when this
        // object's scripts wake.
        roots.Add(o);
        return o;
    }

    private static GameObject Node(string name, GameObject parent, bool ui = true)
    {
        // ui defaults to true, so a node gets a RectTransform unless the caller passes false, as
        // Root, Sprite and Path do.
        GameObject o = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) o.transform.SetParent(parent.transform);
        return o;
    }

    private static TextMeshProUGUI Text(string name, GameObject parent) => Node(name, parent).AddComponent<TextMeshProUGUI>();

    private static Image Img(string name, GameObject parent) => Node(name, parent).AddComponent<Image>();

    private static GameObject Sprite(string name, GameObject parent)
    {
        // The sprite node is non-UI, and its renderer shows the shared Blank sprite.
        GameObject o = Node(name, parent, false);
        o.AddComponent<SpriteRenderer>().sprite = Blank;
        return o;
    }

    /// <summary>A menu with a selection indicator and no buttons; the scripts add theirs.</summary>
    internal static GamepadMultiRowMenu Menu(string name, GameObject parent)
    {
        GamepadMultiRowMenu menu = Node(name, parent).AddComponent<GamepadMultiRowMenu>();
        // The indicator is a child of the menu and carries a Selector.
        menu.selectionIndicator = Node("SelectionIndicator", menu.gameObject).transform as RectTransform;
        menu.selectionIndicator.gameObject.AddComponent<Selector>();
        return menu;
    }

    /// <summary>
    /// A bar button is an Image child of the bar with a Button on it.
    /// </summary>
    private static Button BarButton(string name, BottomActionMenu bar) => Img(name, bar.gameObject).gameObject.AddComponent<Button>();

    /// <summary>A switched-off one-frame animation.</summary>
    private static BasicAnimation Anim(string name, GameObject parent)
    {
        BasicAnimation anim = Sprite(name, parent).AddComponent<BasicAnimation>();
        // The animation is disabled and has a single frame, so it does nothing until a script
        // enables it.
        anim.enabled = false;
        anim.animTime = 0.1f;
        anim.animationParts = new[] { Blank };
        return anim;
    }

    private static WaypointPath Path(string name, GameObject parent)
    {
        WaypointPath path = Node(name, parent, false).AddComponent<WaypointPath>();
        // Each path gets exactly one waypoint, a non-UI child of the path node.
        path.pathWaypoints.Add(Node("Waypoint", path.gameObject, false).AddComponent<Waypoint>());
        return path;
    }

    private static WaypointPathHolder.WaypointPaths Named(string name, WaypointPath path) => new WaypointPathHolder.WaypointPaths { name = name, path = path };

    private GameObject Walker(string name)
    {
        // Walkers keep their BasicAnimation enabled, unlike Anim, with one Blank frame and
        // returnOnFinish off.
        GameObject o = Sprite(name, prefabs);
        o.AddComponent<Human>();
        o.AddComponent<WaypointFollower>();
        BasicAnimation walk = o.AddComponent<BasicAnimation>();
        walk.animationParts = new[] { Blank };
        walk.returnOnFinish = false;
        return o;
    }

    private T Hint<T>(string name) where T : BasicHint
    {
        // A hint template lives under the prefab holder, with header and body texts as children.
        T hint = Node(name, prefabs).AddComponent<T>();
        hint.header = Text("Header", hint.gameObject);
        hint.text = Text("Text", hint.gameObject);
        return hint;
    }

    private GameObject Particle(string name)
    {
        // The burst template is an Image under the prefab holder.
        Image image = Img(name, prefabs);
        image.gameObject.AddComponent<BurstParticle>().image = image;
        return image.gameObject;
    }
}
