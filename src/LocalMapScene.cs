/*
 * Runs the island scene the player's ship docks at. Awake reads the current island from the
 * session in the Profile singleton, builds the island through islandRenderer, spawns a docking
 * ship that matches the player's ship type and lays out the parallax layers. ShipDocked is the
 * completion callback handed to that ship: it enables input, marks the ship docked and runs the
 * arrival checks (trade post discovery, auto refuel, tutorial, purchase tip); Start runs the same
 * checks when the ship is already docked. Building actions clear canLeave, and the callbacks they
 * hand to each building set it again. OnDestroy saves the profile and clears every DOTween tween.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LocalMapScene : MonoBehaviour {

    /// <summary>
    /// Inspector pairing of a docking ship prefab with a ship type; Awake spawns the prefab whose
    /// type equals the player's current ship type.
    /// </summary>
    [Serializable]
    public struct DockingShipSelector
    {
        public GameObject dockingShipPrefab;
        public ShipData.SHIP_TYPE dockingShipType;
    }
    
    /// <summary>
    /// Assigned in Awake and replaced by each later Awake; the battery reward callbacks in
    /// LoadBatteries read the docking ship through it when they fire.
    /// </summary>
    public static LocalMapScene instance;
    public IslandRenderer islandRenderer;
    public ResourceGatheringSceneControls sceneControls;
    public CrewRenderer crewRenderer;
    public QuestOfferWindow questWindow;
    public GenericInfoDisplay genericInfoDisplay;
    public TMPro.TextMeshProUGUI islandName;
    public GameTip gameTip;
    /// <summary>
    /// Overwritten in Awake by the pooled instance spawned from possibleDockingShips, so any
    /// inspector value is replaced.
    /// </summary>
    public Docking dockingShip;
    public SpriteRenderer staticBackground;
    public Sprite giantBackground;
    public GameObject overlayStorm;
    public UINavHelper uiNavHelper;

    //Is set on Awake()
    private IslandMapStruct activeIslandStruct;
    
    public ParallaxBackground[] backgrounds;
    public ParallaxBackground[] cloudLayers;
    public GameObject giantCloudLayers;
    /// <summary>
    /// A UI element whose screen position is turned into a world point in InitBackgrounds to give
    /// the vertical anchor of the cloud layers.
    /// </summary>
    public RectTransform referenceBottomPixel;

    public DockingShipSelector[] possibleDockingShips;
    
    /// <summary>
    /// Stays false until Start finishes; ShipDocked skips the arrival checks while it is false
    /// because Start will run them once it sees the ship docked.
    /// </summary>
    private bool started = false;
    public GameObject flyingRewardPrefab;

    /// <summary>
    /// Cleared while a building action runs and set again by that action's completion callback;
    /// each change is followed by RefreshControlsMenu so the controls reflect it.
    /// </summary>
    public bool canLeave = true;
    
    void Awake()
    {
        // Set before anything else so objects created during the rest of Awake can already reach
        // the scene through the static reference.
        instance = this;
        LoadingIndicator.Hide();
        Profile profile = Profile.getInstance();
        
        // The island struct is looked up once by the session's islandId and cached for the whole
        // scene.
        activeIslandStruct = profile.activeSession.currentMap.islands[profile.activeSession.islandId];
            
        profile.activeSession.currentScreen = GameSession.CURRENT_SCREEN.ISLAND;
        islandName.text = activeIslandStruct.name;

        // Only the first tile's building type is checked; a giants or hands building swaps in the
        // giant sprite, a fixed camera background colour and the storm overlay.
        if (activeIslandStruct.tiles[0].buildingType == "ixnenex_giants" ||
            activeIslandStruct.tiles[0].buildingType == "ixnenex_hands")
        {
            staticBackground.sprite = giantBackground;
            Camera.main.backgroundColor = new Color32(47, 55, 82, 255);
            overlayStorm.SetActive(true);
        }
        
        // Must run before the docking ship and background setup, which read islandList[0],
        // firstCalculatedCameraPos and rightBorder from the renderer.
        islandRenderer.Init(activeIslandStruct);

        // The loop does not stop at the first match, so each entry whose type matches is spawned
        // and the last one ends up in dockingShip.
        for (int i = 0; i < possibleDockingShips.Length; i++)
        {
            if (possibleDockingShips[i].dockingShipType == Profile.getInstance().activeSession.getPlayerShip().shipType)
            {
                // Spawned at x = -700 with the prefab's own y and z = 5.
                dockingShip = IxnenexPoolManager.Create(possibleDockingShips[i].dockingShipPrefab,
                    new Vector3(-700, possibleDockingShips[i].dockingShipPrefab.transform.position.y, 5),
                    Quaternion.identity).gameObject.GetComponent<Docking>();
                
                
            }
        }
        
        // ShipDocked is passed as the docking completion callback, and MustDock tells the ship
        // whether this island type needs a real docking.
        dockingShip.Init(Profile.getInstance().activeSession.getPlayerShip(), islandRenderer.islandList[0], islandRenderer.firstCalculatedCameraPos,  ShipDocked, MustDock(activeIslandStruct));
        
        // The fast-forward button is offered only while a docking is still pending;
        // StopDockingAnimation is what skips it.
        if (Profile.getInstance().activeSession.getPlayerShip().docked)
        {
            sceneControls.DisableFFButton();
        }
        else
        {
            sceneControls.EnableFFButton();
        }
        
        InitBackgrounds(activeIslandStruct);
    }

    public void StopDockingAnimation()
    {
        // Complete(true) jumps the docking tween to its end and fires its callbacks, so ShipDocked
        // runs at once; it is skipped when the ship is already docked.
        if(!Profile.getInstance().activeSession.getPlayerShip().docked)
            dockingShip.dockingSequence.Complete(true);
    }
    
    public bool MustDock(IslandMapStruct mapStruct)
    {
        // False only for Lake, HugeFish, Carrot and GiantHands; every other type, for example
        // Market, returns true.
        return mapStruct.islandType != IslandMapStruct.IslandType.Lake && 
               mapStruct.islandType != IslandMapStruct.IslandType.HugeFish && 
               mapStruct.islandType != IslandMapStruct.IslandType.Carrot && 
               mapStruct.islandType != IslandMapStruct.IslandType.GiantHands;
    }

    private void InitBackgrounds(IslandMapStruct mapStruct)
    {
        // Vertical offset for the layers; the top of the regular backgrounds sits 40 units above
        // the camera's orthographic size and their second point uses height/2 = 20. Horizontally
        // each layer spans from -Screen.width/2 to rightBorder + 150 + Screen.width/2, so with
        // width 1920 and rightBorder 3000 it runs from -960 to 4110.
        int height = 40;

        //Backgrounds
        if (mapStruct.islandType != IslandMapStruct.IslandType.Giants && mapStruct.islandType != IslandMapStruct.IslandType.GiantHands)
        {
            for (int i = 0; i < backgrounds.Length; i++)
            {
                backgrounds[i].Init(new Vector2(-Screen.width/2, Camera.main.orthographicSize+height), new Vector2(islandRenderer.rightBorder+150+Screen.width/2, height/2));
            }
        }

        //Cloud layers
        Vector2 referenceBottomPos = Camera.main.ScreenToWorldPoint(referenceBottomPixel.transform.position);
        // Giants and GiantHands use the separate giant cloud group; other types use the regular
        // cloud layers, both with the same horizontal span at referenceBottomPos.y + 40.
        if (mapStruct.islandType != IslandMapStruct.IslandType.Giants && mapStruct.islandType != IslandMapStruct.IslandType.GiantHands)
        {
            for (int i = 0; i < cloudLayers.Length; i++)
            {
                cloudLayers[i].Init(new Vector2(-Screen.width/2, referenceBottomPos.y+height), new Vector2(islandRenderer.rightBorder+150+Screen.width/2, referenceBottomPos.y+height));
            }
        }
        else
        {
            // Activated before the lookup below, since GetComponentsInChildren without arguments
            // skips inactive objects and would find no layers otherwise.
            giantCloudLayers.gameObject.SetActive(true);
            var clouds = giantCloudLayers.GetComponentsInChildren<ParallaxBackground>();
            for (int i = 0; i < clouds.Length; i++)
            {
                clouds[i].Init(new Vector2(-Screen.width/2, referenceBottomPos.y+height), new Vector2(islandRenderer.rightBorder+150+Screen.width/2, referenceBottomPos.y+height));
            }
        }
    }
    
    /// <summary>
    /// Runs after every Awake, so activeIslandStruct is set; it wires music to the profile
    /// settings, picks a soundtrack and, when the ship is already docked, runs the arrival checks
    /// that ShipDocked would otherwise run.
    /// </summary>
    void Start()
    {
        Profile profile = Profile.getInstance();

        MusicHandler.currentHandler.Connect(profile.settings);
        
        Debug.Log("is music playing?" + MusicHandler.currentHandler.musicSource.isPlaying);
        
        PlayProperSoundtrack();

        GameSession activeSession = Profile.getInstance().activeSession;

        if (activeSession.getPlayerShip().docked)
        {
            CheckShowNewTradepost();
            CheckShowTutorial();
            
            // The flag is stored in the profile before showing the tip, so the purchase tip
            // appears at most once per profile.
            if (!Profile.getInstance().islandPurchaseTipShown && activeIslandStruct.ownership == IslandMapStruct.Ownership.Purchasable)
            {
                Profile.getInstance().islandPurchaseTipShown = true;
                gameTip.Show();
            }
        }
        
        started = true;
    }

    private void PlayProperSoundtrack()
    {
        // Ownership is checked before island type, so a Purchasable or ByPlayer Market still gets
        // a purchasable-island track; Random.Range with ints excludes its upper bound, giving an
        // index from 0 to Length - 1.
        if (activeIslandStruct.ownership == IslandMapStruct.Ownership.Purchasable || activeIslandStruct.ownership == IslandMapStruct.Ownership.ByPlayer)
        {   
            MusicHandler.currentHandler.PlayMusic(MusicHolder.instance.purchasableIslandSoundtracks[UnityEngine.Random.Range(0, MusicHolder.instance.purchasableIslandSoundtracks.Length)], 1.0f, true, 0.5f);
        }
        else if(activeIslandStruct.islandType == IslandMapStruct.IslandType.Market)
        {
            MusicHandler.currentHandler.PlayMusic(MusicHolder.instance.marketSoundtrack, 1.0f, true, 0.5f);
        }
        else if(activeIslandStruct.islandType == IslandMapStruct.IslandType.Giants || activeIslandStruct.islandType == IslandMapStruct.IslandType.GiantHands)
        {
            MusicHandler.currentHandler.PlayMusic(MusicHolder.instance.giantSoundtrack, 1.0f, true, 0.5f);
        }
        else
        {
            MusicHolder.instance.PlayRandomSoundtrack(4f);
        }
    }

    private void Update()
    {
        // Space sets the time scale back to normal speed, undoing any other scale set elsewhere.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Time.timeScale = 1.0f;
        }

        // The static background follows the camera in x and y at z = 0, so it stays fixed on
        // screen while the camera pans.
        if (staticBackground.sprite != null)
        {
            staticBackground.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
        }
    }

    
    /// <summary>
    /// Two arrival steps in a row: register the island's trade post with price discovery, then
    /// refuel automatically when the ship has the autocharger addon. playedDiscoveryMessage keeps
    /// the refuel toast from replacing the discovery toast in the same visit.
    /// </summary>
    private void CheckShowNewTradepost()
    {   
        GameSession activeSession = Profile.getInstance().activeSession;
        IslandTileStruct newTradepostTile = activeSession.currentMap.islands[activeSession.islandId].GetFirstTileWithType("ixnenex_tradepost");

        bool playedDiscoveryMessage = false;
        
        if (newTradepostTile != null)
        {   
            // Only a true result from Discover leads to the discovery toast.
            bool freshlyDiscovered = Profile.getInstance().activeSession.priceDiscovery.Discover(newTradepostTile as TradePostTileStruct);
            
            // The toast waits until the tutorial has reached VISIT_MARKET or any later step.
            if(freshlyDiscovered && activeSession.tutorialStep >= GameSession.TUTORIAL_STEP.VISIT_MARKET)
            {   
                playedDiscoveryMessage = true;
                ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("new_trade_post_discovered"), true);
            }
        }
        
        //Autocharger
        if(Profile.getInstance().activeSession.getPlayerShip().hasAddon(ShipData.SHIP_ADDON.AUTOCHARGER))
        {
            GameSession activeSessionCharger = Profile.getInstance().activeSession;
            FuelDepotTileStruct newFuelDepotTile = activeSessionCharger.currentMap.islands[activeSessionCharger.islandId].GetFirstTileWithType("ixnenex_fueldepot") as FuelDepotTileStruct;

            if (newFuelDepotTile != null)
            {
                // Refuels only when the ship lacks fuel and the gold covers at least one unit at
                // the depot's price.
                if(activeSessionCharger.getPlayerShip().getFuelNeeded() > 0)
                {
                    int currentGold = activeSessionCharger.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD);
                    
                    if(currentGold >= newFuelDepotTile.costPerFuel)
                    {
                        // Full cost is price times fuel needed, rounded. With price 5, need 12 and
                        // 100 gold the cost is 60: all 12 units are added and the long animation
                        // plays. With 40 gold the branch below applies instead.
                        int newFuelTotalCost = Mathf.RoundToInt(newFuelDepotTile.costPerFuel * activeSessionCharger.getPlayerShip().getFuelNeeded());

                        if (newFuelTotalCost > currentGold)
                        {
                            // Integer division floors the affordable amount: 40 / 5 = 8 units,
                            // costing 40, which never exceeds the gold held.
                            int possibleRechargeAmount = currentGold / newFuelDepotTile.costPerFuel;
                            newFuelTotalCost = possibleRechargeAmount * newFuelDepotTile.costPerFuel;
                            
                            Profile.getInstance().activeSession.getPlayerShip().AddFuel(possibleRechargeAmount);
                            FuelDepotProcessor.PlayRechargeAnim(3);
                        }
                        else
                        {
                            Profile.getInstance().activeSession.getPlayerShip().AddFuel(activeSessionCharger.getPlayerShip().getFuelNeeded());
                            FuelDepotProcessor.PlayRechargeAnim(6);
                        }
                        // The final cost from either branch is deducted here, once.
                        Profile.getInstance().activeSession.resources.ChangeMoneyBy(-newFuelTotalCost);
                        
                        if (!playedDiscoveryMessage)
                        {
                            // The cost actually paid is formatted into the refuel toast.
                            ToastPanel.activeToastPanel.Show(string.Format(TranslationHandler.Translate("refueled_your_ship"), newFuelTotalCost), true);
                        }
                    }
                }
            }    
        } 
    }
    
    /// <summary>
    /// Docking completion callback; it can fire before Start, which is why the arrival checks below
    /// depend on started.
    /// </summary>
    private void ShipDocked()
    {
        sceneControls.inputEnabled = true;
        // The docked ship's exit path is put at the front of the connector's path list, ahead of
        // every existing path.
        islandRenderer.waypointConnector.connectedPaths.Insert(0,dockingShip.GetComponent<DockedShip>().exitPath);

        GameSession activeSession = Profile.getInstance().activeSession;
        // Setting docked here is what makes Start and StopDockingAnimation treat the docking as
        // finished.
        activeSession.getPlayerShip().docked = true;
        
        if (started)
        {
            CheckShowNewTradepost();
            CheckShowTutorial();
            
            if (!Profile.getInstance().islandPurchaseTipShown && activeIslandStruct.ownership == IslandMapStruct.Ownership.Purchasable)
            {
                Profile.getInstance().islandPurchaseTipShown = true;
                gameTip.Show();
            }
        }

        sceneControls.DisableFFButton();
        sceneControls.RefreshControlsMenu();
        // The scene controls get the island's right border from the renderer.
        sceneControls.rightBorder = islandRenderer.rightBorder;
        
        ObserverEngine.ObserverMessage m = new ObserverEngine.ObserverMessage("ship_docked");
        // Observers on the "ship_info" channel get a "ship_docked" message.
        SingletonTemplate<ObserverEngine>.instance.SendGameMessage("ship_info", m);
    }

    /// <summary>
    /// Starts the market sequence after the trade window is confirmed: the route from the ship to
    /// the trade post is computed, the trade flag is raised and leaving is blocked until the market
    /// calls AllowToLeaveMarket.
    /// </summary>
    public void TradeConfirmed(Market activeTradePost, ShipData ship)
    {
        sceneControls.shipInfoMenu.SetMode(true, true);
        
        List<Waypoint> path = islandRenderer.waypointConnector.GetPathTo(dockingShip.gameObject, activeTradePost.gameObject, true, string.Empty);
        
        Profile profile = Profile.getInstance();
        
        Profile.getInstance().activeSession.dailyActionTaken = true;
        
        // The island's first market tile, cast with as; it is null when that tile is not a
        // MarketTileStruct.
        MarketTileStruct currentMarket = profile.activeSession.currentMap.islands[profile.activeSession.islandId].GetFirstTileWithType("ixnenex_market") as MarketTileStruct;
        
        StartTrade();
        sceneControls.EnableFFButton();
        activeTradePost.StartTradePrep(currentMarket, ship, null, AllowToLeaveMarket, crewRenderer, path);

        canLeave = false;
        sceneControls.RefreshControlsMenu();
    }
    
    /// <summary>
    /// Completion callback from the market: the confirmed goods move into the ship's main container
    /// before leaving is allowed again.
    /// </summary>
    public void AllowToLeaveMarket(Market market)
    {
        sceneControls.DisableFFButton();
        market.confirmedTradeContainer.MoveItems(Profile.getInstance().activeSession.getPlayerShip().mainShipContainer);
        AllowToLeave();
    }

    /// <summary>
    /// Completion callback shared by gathering and used by AllowToLeaveMarket; it restores leaving
    /// and refreshes the menu.
    /// </summary>
    public void AllowToLeave()
    {
        sceneControls.DisableFFButton();
        
        canLeave = true;
        sceneControls.RefreshControlsMenu();
    }

    public void StartTrade()
    {
        //Just assuming there's only one building per island for now
        islandRenderer.islandList[0].GetComponentInChildren<BuildingInteractionIcon>().gameObject.SetActive(false);
        sceneControls.sceneFlags.Add(MarketProcessor.TRADE_FLAG, 1);
    }
    
    /// <summary>
    /// The ship panel and the market panel open at fixed UI offsets; TradeConfirmed runs on confirm
    /// and BazaarExchangeDone restores the ship info menu.
    /// </summary>
    public void OpenTrade(int islandTileIndex, int shipIndex)
    {
        sceneControls.containerControls.OpenTrade(Profile.getInstance().activeSession.ships[shipIndex],
            new Vector3(260, -200), islandRenderer.islandList[islandTileIndex].GetComponent<Market>(), new Vector3(600, -200),TradeConfirmed, BazaarExchangeDone);
    }
    
    public void StartCarrotSong(int islandTileIndex)
    {
        // The carrot faction's relationshipLevel plus 2 is passed to SingMe, so level 1 passes 3;
        // the lambda unblocks leaving when the song ends.
        islandRenderer.islandList[islandTileIndex].GetComponent<SingingCarrot>().SingMe((() => { canLeave = true;
            
            sceneControls.RefreshControlsMenu();
        }),(Profile.getInstance().activeSession.currentMap.factions.availableFactions["ixnenex_carrot"].relationshipLevel+2),3);
        
        canLeave = false;
            sceneControls.RefreshControlsMenu();
    }
    
    public void StartFeeding(int islandTileIndex, int amount)
    {
        // Feeding targets the docking ship's current position; the lambda unblocks leaving when
        // feeding finishes.
        islandRenderer.islandList[islandTileIndex].GetComponent<FishGod>().Feed(dockingShip.transform.position, amount, (() => { 
            
            canLeave = true;
            sceneControls.RefreshControlsMenu();
        
        }));
        
        canLeave = false;
            sceneControls.RefreshControlsMenu();
    }

    public void OpenShipStore(int islandTileIndex)
    {
        Profile profile = Profile.getInstance();
        // The tile at islandTileIndex is cast to ShipVendorTileStruct to read the ship list
        // offered for sale.
        sceneControls.shipPurchaseMenu.Show(profile.activeSession.getPlayerShip(), (profile.activeSession.currentMap.islands[profile.activeSession.islandId].tiles[islandTileIndex] as ShipVendorTileStruct).availableShipList);
    }

    public void OpenShipUpgrade(int islandTileIndex, List<ShipData.SHIP_ADDON> availableAddons)
    {
        Profile profile = Profile.getInstance();
        sceneControls.shipUpgradeMenu.Show(profile.activeSession.getPlayerShip(), availableAddons);
    }
    
    /// <summary>
    /// Runs a gathering trip with a ship module: an observer message goes out, a broken module is
    /// reported by name, and the crew walks the "visitLeft" path to the gathering point.
    /// </summary>
    public void GatherResources(int islandTileIndex, int shipIndex, int gatherAmount, int gatherAmountMin, int gatherAmountMax, ShipData.ModuleUseResponse moduleResponse)
    {
        SingletonTemplate<ObserverEngine>.instance.SendGameMessage("fuel", new ObserverEngine.ObserverMessage("module"));
        
        Profile.getInstance().activeSession.dailyActionTaken = true;
        
        if (moduleResponse.brokenModule != ShipData.SHIP_ADDON.NONE)
        {
            ToastPanel.activeToastPanel.Show(string.Format(TranslationHandler.Translate("module_broke"), TranslationHandler.Translate(ShipData.MODULE_PURCHASE_REQUIREMENTS[moduleResponse.brokenModule].name)), false);
        }

        sceneControls.EnableFFButton();
        
        List<Waypoint> path = islandRenderer.waypointConnector.GetPathTo(dockingShip.gameObject, islandRenderer.islandList[islandTileIndex].gameObject, true, "visitLeft");
        // The captain's gatherer skill level is added to the base amount, so an amount of 5 with
        // skill level 2 gathers 7; the min and max are passed unchanged and AllowToLeave ends the
        // trip.
        islandRenderer.islandList[islandTileIndex].GetComponent<ResourceGatheringPoint>().StartGathering(Profile.getInstance().activeSession.ships[shipIndex].mainShipContainer, Profile.getInstance().activeSession.ships[shipIndex].crew, crewRenderer, path, gatherAmount+Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.GATHERER_SKILL_ID].level,gatherAmountMin, gatherAmountMax, AllowToLeave);

        canLeave = false;
        sceneControls.RefreshControlsMenu();
    }

    public void GatherResourcesExploreIsland(int islandTileIndex, int shipIndex, ResourceContainer preDefinedResources)
    {
        Profile.getInstance().activeSession.dailyActionTaken = true;
        
        GameSession activeSession = Profile.getInstance().activeSession;
        // The tile is flagged before gathering starts, so the flag is set even if the trip is left
        // unfinished.
        activeSession.currentMap.islands[activeSession.islandId].tiles[islandTileIndex].buildingFlags.Add(111);

        sceneControls.EnableFFButton();
        
        List<Waypoint> path = islandRenderer.waypointConnector.GetPathTo(dockingShip.gameObject, islandRenderer.islandList[islandTileIndex].gameObject, true, "visitLeft");
        // Unlike GatherResources, the gathered goods come from the given container instead of
        // amounts and skill.
        islandRenderer.islandList[islandTileIndex].GetComponent<ResourceGatheringPoint>().StartGathering(Profile.getInstance().activeSession.ships[shipIndex].mainShipContainer, preDefinedResources, Profile.getInstance().activeSession.ships[shipIndex].crew, crewRenderer, path, AllowToLeave);

        canLeave = false;
        sceneControls.RefreshControlsMenu();
    }

    public void ExchangeConfirmed(TradePost activeStorage, ShipData ship)
    {
        sceneControls.shipInfoMenu.SetMode(true, true);
        genericInfoDisplay.Hide();
    }

    public void ExchangeCancelled(TradePost activeStorage, ShipData ship)
    {
        sceneControls.shipInfoMenu.SetMode(true, true);
        genericInfoDisplay.Hide();
    }

    /// <summary>
    /// The ship info menu is switched off while the storage exchange is open; ExchangeDone handles
    /// both confirm and cancel and switches it back on.
    /// </summary>
    public void OpenStorage(int islandTileIndex, int shipIndex)
    {        
        sceneControls.shipInfoMenu.SetMode(false, false);
        
        Profile profile = Profile.getInstance();
        sceneControls.containerControls.OpenStorageExchange(Profile.getInstance().activeSession.ships[0],
            new Vector3(260, -200), new Vector3(605, -200), (profile.activeSession.currentMap.islands[profile.activeSession.islandId].tiles[islandTileIndex] as StorageTileStruct).inventory, ExchangeDone, ExchangeDone);
    }
    
    private void ExchangeDone(TradePost targetStorage, ShipData ship)
    {
        sceneControls.shipInfoMenu.SetMode(true, true);
    }
    
    private void BazaarExchangeDone(Market targetTradePost, ShipData ship)
    {
        sceneControls.shipInfoMenu.SetMode(true, true);
    }
    
    /// <summary>
    /// Shows the tile processor's descriptor beside the exchange panels; ExchangeConfirmed and
    /// ExchangeCancelled hide it again.
    /// </summary>
    public void OpenExchange(int islandTileIndex, int shipIndex)
    {
        Profile profile = Profile.getInstance();
        genericInfoDisplay.Show(BuildingProcessorFactory.GetTileProcessor(profile.activeSession.currentMap.islands[profile.activeSession.islandId].tiles[islandTileIndex]).getDescriptor(), new Vector3(850, -370));
        
        sceneControls.containerControls.OpenTradeExchange(Profile.getInstance().activeSession.ships[shipIndex],
            new Vector3(260, -200), islandRenderer.islandList[islandTileIndex].GetComponent<TradePost>(), new Vector3(605, -200), new Vector3(850, -200), ExchangeConfirmed, ExchangeCancelled);
    }

    
    public void OnDestroy()
    {
        // The profile is saved each time the scene is destroyed, and every DOTween tween,
        // including the battery sequence, is cleared.
        Profile.getInstance().Save(false);
        DOTween.Clear();
    }

    /// <summary>
    /// Tutorial state machine: each handled step shows a dialog, may point the navigation helper at
    /// a building icon and advances tutorialStep; steps not listed do nothing.
    /// </summary>
    public void CheckShowTutorial()
    {
        Profile profile = Profile.getInstance();

        switch (profile.activeSession.tutorialStep)
        {
            case GameSession.TUTORIAL_STEP.START_SHOW_INTRO:
                // CheckShowTutorial is the dialog's callback, and the step is advanced to
                // FUEL_THE_SHIP below, so closing the intro shows the fuel step next.
                sceneControls.tutorialIntroMenu.Show(TranslationHandler.Translate("uncle_tutorial_name"),
                                                        TranslationHandler.Translate("show_intro_get_a_ship"),
                                                        TranslationHandler.Translate("button_surprise"), CheckShowTutorial);

                profile.activeSession.tutorialStep = GameSession.TUTORIAL_STEP.FUEL_THE_SHIP;
                break;
            
            case GameSession.TUTORIAL_STEP.FUEL_THE_SHIP:
                sceneControls.tutorialIntroMenu.Show(TranslationHandler.Translate("uncle_tutorial_name"),
                    TranslationHandler.Translate("show_intro_fuel_a_ship"),
                    TranslationHandler.Translate("button_thanks_uncle"), null);

                // Points the navigation helper at the fuel depot's interaction icon;
                // getTileWithType must find that tile for this to work.
                uiNavHelper.Init(islandRenderer.getTileWithType("ixnenex_fueldepot").
                    GetComponentInChildren<BuildingInteractionIcon>().transform.position, false);

                profile.activeSession.tutorialStep = GameSession.TUTORIAL_STEP.FUEL_THE_SHIP_WAIT;
                break;

            case GameSession.TUTORIAL_STEP.GET_GUILD_TASK:
                uiNavHelper.Init(islandRenderer.getTileWithType("ixnenex_tradeguild").
                    GetComponentInChildren<BuildingInteractionIcon>().transform.position, false);

                profile.activeSession.tutorialStep = GameSession.TUTORIAL_STEP.GET_GUILD_TASK_WAIT;
                sceneControls.tutorialIntroMenu.Show(TranslationHandler.Translate("uncle_tutorial_name"),
                    TranslationHandler.Translate("show_intro_get_guild_task"),
                    TranslationHandler.Translate("button_thanks_uncle"), null);
                break;
            
            case GameSession.TUTORIAL_STEP.GOT_GUILD_TASK:
                uiNavHelper.Init(islandRenderer.getTileWithType("ixnenex_tradepost").
                    GetComponentInChildren<BuildingInteractionIcon>().transform.position, false);

                profile.activeSession.tutorialStep = GameSession.TUTORIAL_STEP.VISIT_MARKET;
                // The first quest's target island name is formatted into the dialog text.
                sceneControls.tutorialIntroMenu.Show(TranslationHandler.Translate("uncle_tutorial_name"),
                    string.Format(TranslationHandler.Translate("purchase_market_task"), profile.activeSession.currentMap.islands[profile.activeSession.questList[0].targetIslandId].name),
                    TranslationHandler.Translate("button_thanks_uncle"), sceneControls.RefreshControlsMenu);
                break;

            case GameSession.TUTORIAL_STEP.COMPLETE_QUEST:
                uiNavHelper.Init(sceneControls.bottomActionMenu.transform.position + new Vector3(-32, 32), true);

                profile.activeSession.tutorialStep = GameSession.TUTORIAL_STEP.COMPLETE_QUEST_LANDED;
                sceneControls.tutorialIntroMenu.Show(TranslationHandler.Translate("uncle_tutorial_name"),
                    string.Format(TranslationHandler.Translate("off_to_travel_task"), profile.activeSession.currentMap.islands[profile.activeSession.questList[0].targetIslandId].name),
                    TranslationHandler.Translate("button_thanks_uncle"), sceneControls.RefreshControlsMenu);
                break;
            
            case GameSession.TUTORIAL_STEP.COMPLETE_QUEST_LANDED:
                // Advances only on the first quest's target island; on the capital it only points
                // at the bottom action menu again, and on any other island nothing happens.
                if (profile.activeSession.islandId == profile.activeSession.questList[0].targetIslandId)
                {
                    profile.activeSession.tutorialStep = GameSession.TUTORIAL_STEP.COMPLETE_QUEST_WAITING;
                    sceneControls.tutorialIntroMenu.Show(TranslationHandler.Translate("uncle_tutorial_name"),
                        string.Format(TranslationHandler.Translate("complete_quest_task_city_visit"), profile.activeSession.currentMap.islands[profile.activeSession.questList[0].targetIslandId].name),
                        TranslationHandler.Translate("button_thanks_uncle"), sceneControls.RefreshControlsMenu);
                }
                else if(profile.activeSession.islandId == profile.activeSession.currentMap.capitalIsland.islandId)
                {
                    uiNavHelper.Init(sceneControls.bottomActionMenu.transform.position + new Vector3(-32, 32), true);
                }
                break;

            case GameSession.TUTORIAL_STEP.TASK_SELL:
                profile.activeSession.tutorialStep = GameSession.TUTORIAL_STEP.TASK_SELL_WAITING;
                sceneControls.tutorialIntroMenu.Show(TranslationHandler.Translate("uncle_tutorial_name"),
                    TranslationHandler.Translate("complete_quest_task_done"),
                    TranslationHandler.Translate("button_thanks_uncle"), sceneControls.RefreshControlsMenu);
                break;

            case GameSession.TUTORIAL_STEP.TASK_SELL_DONE:
                profile.activeSession.tutorialStep = GameSession.TUTORIAL_STEP.TUTORIAL_OVER_COMPLETELY;
                // Win condition is checked for null first; a lighthouse goal gets one closing
                // text, any other or no goal the alternative text.
                if (profile.activeSession.currentMap.gamemodeSettings.wincondition != null && profile.activeSession.currentMap.gamemodeSettings.wincondition.conditionType == Wincondition.ConditionType.BUILD_A_LIGHTHOUSE)
                {
                    sceneControls.tutorialIntroMenu.Show(TranslationHandler.Translate("uncle_tutorial_name"),
                        TranslationHandler.Translate("tutorial_complete_whats_next"),
                        TranslationHandler.Translate("button_thanks_uncle"), sceneControls.RefreshControlsMenu);
                }
                else
                {
                    sceneControls.tutorialIntroMenu.Show(TranslationHandler.Translate("uncle_tutorial_name"),
                        TranslationHandler.Translate("tutorial_complete_whats_next_alt"),
                        TranslationHandler.Translate("button_thanks_uncle"), sceneControls.RefreshControlsMenu);
                }
                
                break;
        }
    }

    /// <summary>
    /// Does nothing without a hands tile. Ten batteries go into the ship's container at once; the
    /// sequence then spawns one flying battery every 0.25 s, 2.5 s for all ten, from the hands tile
    /// toward the ship.
    /// </summary>
    public void LoadBatteries()
    {
        GameObject tileObj = islandRenderer.getTileWithType("ixnenex_hands");

        if (tileObj != null)
        {
            Vector3 spawn = tileObj.transform.position;
            Vector3 target = dockingShip.transform.position;

            // The resource's maxStackSize is passed along with the amount of 10.
            Profile.getInstance().activeSession.getPlayerShip().mainShipContainer.Add("res_battery", 10, ResourceLoader.activeLoader.GetResource("res_battery").maxStackSize); //Load batteries

            Sequence sequence = DOTween.Sequence();
            MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.lightningThunder, 0.95f, 1.05f, 0.25f, true);

            int amount = 10;
            for (int i = 0; i < amount; i++)
            {
                sequence.AppendInterval(0.25f);
                sequence.AppendCallback(() =>
                {
                    GameObject newFlyingReward = IxnenexPoolManager.Create(flyingRewardPrefab, spawn, Quaternion.identity);
                    FeedingApple reward = newFlyingReward.GetComponent<FeedingApple>();
                    // The target is read from the docking ship when each callback fires, so every
                    // battery flies to where the ship is at that moment.
                    reward.Init(instance.dockingShip.transform.position, 0.9f);
                    reward.rewardClip = MusicHolder.instance.chargeUpParticleCollisionSound;
                    reward.GetComponent<SpriteRenderer>().sprite = ResourceLoader.activeLoader.GetResource("res_battery").icon;
                });  
            }
        }
    }
    
}
