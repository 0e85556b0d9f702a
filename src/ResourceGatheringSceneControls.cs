/*
 * Drives the docked-island scene: it reads player 0's input, scrolls the camera along the island,
 * tracks the building under the camera and opens the matching menus. Update runs only while no
 * menu is open and works in a fixed order: it handles at most one button, then moves the camera
 * through GetAcceleration and Accelerate, then updates building selection and runs debug cheats.
 * It also listens to ObserverEngine for fuel and quest messages, advances tutorial steps and
 * reschedules RefreshControlsMenu, which decides whether the bottom menu allows leaving. Island
 * and building purchases change the Profile session and refresh the renderer and the camera
 * bounds.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using DG.Tweening;
using Rewired;


public class ResourceGatheringSceneControls : MonoBehaviour, ObserverEngine.ObserverListener {

    /// <summary>
    /// Set in Awake; the last instance to wake replaces any earlier one.
    /// </summary>
    public static ResourceGatheringSceneControls instance;
    public QuestList questList;
    public PriceComparer priceComparer;
    public Button ffButton;
    public GameObject anchorObject;
    public RectTransform resourcePanel;
    public Canvas mainCanvas;
    public ContainerControls containerControls;
    public ShipInfoMenu shipInfoMenu;
    public ShipPurchaseMenu shipPurchaseMenu;
    public ShipModuleUpgradeMenu shipUpgradeMenu;
    public NavigationMenu navMenu;
    public GameObject quickNavButton;
    public CurrentBuildingInfoDisplay selectedBuildingDisplay;
    public CharacterSkillWindow characterPerkWindow;
    public BuildTileMenu buildTileMenu;
    public IntroDialogMenu tutorialIntroMenu;
    public PauseMenu pauseMenu;
    private Player inputHandler;
    public MapWindow mapWindow;

    //Movement
    public float hMoveSensitivity = 10;
    /// <summary>
    /// Extra camera speed added to hMoveSensitivity. It grows in Accelerate, is capped at
    /// MAX_ACCELERATION and decays when the input falls back into the dead zone.
    /// </summary>
    public float hAcceleration;
    private const float MAX_ACCELERATION = 400;


    [HideInInspector] public bool inputEnabled;

    public Dictionary<string, int>
        sceneFlags = new Dictionary<string, int>(); // unique flags that differentiate events in the scene
    public AndroidControls androidControls;
    /// <summary>
    /// Index of the building under the camera, or -1 for none; it holds what GetBuildingAt returned
    /// on the last change.
    /// </summary>
    private int currentSelectedBuilding = -1;

    /// <summary>
    /// The camera's x limit is rightBorder plus BORDER_TRESHOLD; BuildTile refreshes rightBorder
    /// from the renderer after adding a tile.
    /// </summary>
    public float rightBorder;

    private Profile p;
    public BottomActionMenu bottomActionMenu;
    public const int BORDER_TRESHOLD = 150;

    /// <summary>
    /// Runs RefreshControlsMenu before any input is read, so the Profile session and
    /// bottomActionMenu must already be set. It subscribes on two channels, so SendToAllChannels
    /// reaches this object twice.
    /// </summary>
    private void Awake() {
        p = Profile.getInstance();
        instance = this;
        
        RefreshControlsMenu();
        SingletonTemplate<ObserverEngine>.instance.AddListener("fuel",this);
        SingletonTemplate<ObserverEngine>.instance.AddListener(string.Empty, this);
    }

    
    private void Start() {
        inputHandler = inputHandler = ReInput.players.GetPlayer(0);
        SingletonTemplate<Fader>.instance.SetColor(Color.black);
        // Starts the scene from black and fades the overlay from 1 to 0 over 1 second.
        SingletonTemplate<Fader>.instance.Fade(mainCanvas.transform as RectTransform, 1, 0, 1, true);
    }
    private void Update() {
        // Scene input, scrolling, building selection and cheats all pause while any menu is open.
        if (!MenuManager.currentManager.hasMenuOpen()) {
            // The else-if chain handles at most one of these buttons per frame, in this priority
            // order.
            if (inputHandler.GetButtonDown(PlayerInputAxes.GetXSpecialButtonName())) {
                ShowQuickNavMenu();
            }
            else if (inputHandler.GetButtonDown(PlayerInputAxes.GetPauseButtonName())) {

                pauseMenu.Show();
            }
            else if (inputHandler.GetButtonDown(PlayerInputAxes.GetYSpecialButtonName())) {
                // The Y button opens travel only while the bottom action menu is visible.
                if (bottomActionMenu.gameObject.activeInHierarchy) {
                    ShowTravelMenu();
                }
            }
            else if (inputHandler.GetButtonDown(PlayerInputAxes.GetConfirmButtonName()) &&
                currentSelectedBuilding != -1) {

                // While the ship is undocked, confirm skips the docking animation; once docked, it
                // acts like clicking the selected building's interaction icon.
                if (!Profile.getInstance().activeSession.getPlayerShip().docked) {
                    LocalMapScene.instance.StopDockingAnimation();
                }
                else {
                    // currentSelectedBuilding indexes both islandRenderer.islandList and the
                    // island's tiles, so the two lists must stay in the same order.
                    BuildingInteractionIcon buildingInteractionIcon =
                        LocalMapScene.instance.islandRenderer.islandList[currentSelectedBuilding]
                            .GetComponentInChildren<BuildingInteractionIcon>();
                    if (buildingInteractionIcon != null) {
                        buildingInteractionIcon.OnMouseDown();
                    }
                }
            }
			else if (inputHandler.GetButtonDown(PlayerInputAxes.GetR1SpecialName())) {
				Debug.Log("Showing ship info menu. Current manager menu count?"+MenuManager.currentManager.CountOpen());
				shipInfoMenu.Show(Profile.getInstance().activeSession.getPlayerShip());
			}
			else if (inputHandler.GetButtonDown(PlayerInputAxes.GetCancelButtonName())) {
				// Cancel doubles as the fast-forward key: pressing it calls OnFFDown and releasing
				// it calls ONFFUp, in both cases only while the FF button is showing.
				if (ffButton.gameObject.activeInHierarchy) {
					OnFFDown();
				}
            }
            else if (inputHandler.GetButtonUp(PlayerInputAxes.GetCancelButtonName()) && ffButton.gameObject.activeInHierarchy) {
                ONFFUp();
            }


            // Direction and strength in about -1..1, taken from the stick or the mouse edge; it
            // scales the translation below.
            float hAccelerationAndSpeed = GetAcceleration();
            // Movement depends on the built-up hAcceleration, not on the raw input, so the camera
            // moves only once Accelerate has raised it above 0.1.
            if (Mathf.Abs(hAcceleration) > 0.1) {

                // Distance per frame is (hMoveSensitivity + hAcceleration) * deltaTime * input.
                // With 10, 400, a 0.02 s frame and full input, that is 8.2 units.
                Camera.main.transform.Translate(
                    (hMoveSensitivity + hAcceleration) * Time.deltaTime * hAccelerationAndSpeed, 0, 0);

                // Clamps the camera x between 0 and rightBorder + BORDER_TRESHOLD.
                if (Camera.main.transform.position.x < 0) {
                    Camera.main.transform.position = new Vector3(0, Camera.main.transform.position.y,
                        Camera.main.transform.position.z);
                }
                    
                //if it went over right border \ first armor tile, block it off
                else if (Camera.main.transform.position.x > rightBorder+BORDER_TRESHOLD) {
                    Camera.main.transform.position = new Vector3(rightBorder+BORDER_TRESHOLD, Camera.main.transform.position.y,
                        Camera.main.transform.position.z);
                }
            }
            // Acceleration builds or decays only while the ship is docked.
            if (Profile.getInstance().activeSession.getPlayerShip().docked) {
                // Input past the 0.33 dead zone in either direction accelerates; the sign of the
                // input sets the direction.
                if (hAccelerationAndSpeed > .33f) {
                    Accelerate();
                }
                else if (hAccelerationAndSpeed < -.33f) {
                    Accelerate();
                }
                else {
                    // Drops by half its value, or by at least 40, each frame and then clamps at
                    // zero. Example: 100 becomes 50, then 10, then 0.
                    hAcceleration -= Mathf.Max(40f, hAcceleration / 2);
                    if (hAcceleration < 0) {
                        hAcceleration = 0;
                    }
                }
            }

            // Looks up the building at the camera's x, where -1 means none. The display is opened
            // or closed only when the index changes, not on every frame.
            int buildingIndex = LocalMapScene.instance.islandRenderer.GetBuildingAt(Camera.main.transform.position.x, 40f);
            if (buildingIndex != currentSelectedBuilding) {
                if (buildingIndex == -1) {
                    currentSelectedBuilding = buildingIndex;
                    selectedBuildingDisplay.Close();
                }
                else {
                    currentSelectedBuilding = buildingIndex;
                    // The display title is the translated buildingType of the tile at the same
                    // index.
                    selectedBuildingDisplay.Open(
                        TranslationHandler.Translate(p.activeSession
                            .currentMap.islands[p.activeSession.islandId].tiles[currentSelectedBuilding].buildingType));
                }
            }

            // Cheat keys are checked only inside this no-menu branch.
            HandleCheatKeys();
        }
        
    }

    

    public void ShowTravelMenu() {
        LocalMapScene.instance.StopDockingAnimation();
        bottomActionMenu.Show();
    }

    public void HideNavigationMenu() {
        bottomActionMenu.Hide();
    }

    /// <summary>
    /// Returns the horizontal axis unless all of these hold: the axis is inside 0.33, mouse and
    /// keyboard is the active control type, and the window has focus. In that case the mouse
    /// position decides scrolling.
    /// </summary>
    private float GetAcceleration() {
        float axisValue = inputHandler.GetAxis(PlayerInputAxes.GetHMovementAxis());
        if (Mathf.Abs(axisValue) < 0.33f && SingletonTemplate<ControllerEngine>.instance.activeControllerType[0] == ControllerEngine.CONTROL_TYPE.MOUSE_AND_KEYBOARD && Application.isFocused) {
            Vector2 mousePos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            bool isMouseOut = mousePos.x < 0 || mousePos.x > 1 || mousePos.y < 0 || mousePos.y > 1;

            // A cursor outside the viewport gives no scrolling at all, rather than the raw axis.
            if (isMouseOut) {
                return 0;
            }
            
            float mouseScreenX = inputHandler.controllers.Mouse.screenPosition.x;
            // The left tenth of the screen maps from -1 at the screen edge to 0 at the band's
            // inner edge. Example at 1920 wide: x 96 gives -(1 - 960/1920) = -0.5.
            if (mouseScreenX < Screen.width / 10) {
                return -(1 - mouseScreenX * 10/ Screen.width);
            } else if (mouseScreenX > Screen.width * 9 / 10f) {
                // The right tenth maps from 0 at its inner edge to 1 at the screen edge. At 1920
                // wide, x 1824 gives (1824 - 1728) * 10 / 1920 = 0.5. Between the two bands the
                // raw axis is returned.
                mouseScreenX -= Screen.width * 9 / 10f;
                return mouseScreenX * 10 / Screen.width;
            }
        }
        return axisValue;
    }

    /// <summary>
    /// Adds 2 * deltaTime and then grows by 10%, so growth is slow from zero and close to
    /// exponential later, never passing MAX_ACCELERATION. Example: from 0 with a 0.02 s frame, the
    /// first call gives (0 + 0.04) * 1.1 = 0.044.
    /// </summary>
    public void Accelerate() {
        if (hAcceleration < MAX_ACCELERATION) {
            hAcceleration += Time.deltaTime * 2;
            hAcceleration *= 1.1f;
            if (hAcceleration > MAX_ACCELERATION) {
                hAcceleration = MAX_ACCELERATION;
            }
        }
    }

    /// <summary>
    /// Leaving needs the tutorial past VISIT_MARKET, and also fuel unless this island has no
    /// "ixnenex_fueldepot" tile. Music and screen fade over 0.5 s, and the navigation scene loads
    /// when the fade completes.
    /// </summary>
    public void BackToNavigation() {
        GameSession session = Profile.getInstance().activeSession;
        // The tutorial check comes first, so its toast is the one shown when both conditions fail.
        if (session.tutorialStep > GameSession.TUTORIAL_STEP.VISIT_MARKET) {
            if (Profile.getInstance().activeSession.getPlayerShip().hasFuel() || !session.currentMap.islands[session.islandId].HasTile("ixnenex_fueldepot")) {
                EffectDirector.activeDirector.HideHint();

                SingletonTemplate<Fader>.instance.SetColor(Color.black);
                UnityEvent bucket = new UnityEvent();
                bucket.AddListener(() => { SceneManager.LoadSceneAsync("NavigationScene"); });
                MusicHandler.currentHandler.FadeOutMusic(.5f);
                SingletonTemplate<Fader>.instance.Fade(mainCanvas.transform as RectTransform, 0, 1, .5f, true, bucket);
            }
            else {
                ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("refuel_first"));
            }
        }
        else {
            ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("complete_uncles_task_first"));
        }
        
    }


    /// <summary>
    /// Decides only the first argument of bottomActionMenu.Refresh: false in the tutorial ranges
    /// below, otherwise LocalMapScene.instance.canLeave. The island's ownership is passed second in
    /// every branch.
    /// </summary>
    public void RefreshControlsMenu() {
        Profile p = Profile.getInstance();
        // Relies on the declared order of TUTORIAL_STEP values. Steps before COMPLETE_QUEST, or
        // strictly between COMPLETE_QUEST_WAITING and TUTORIAL_OVER_COMPLETELY, pass false.
        if (p.activeSession.tutorialStep < GameSession.TUTORIAL_STEP.COMPLETE_QUEST ||
            (p.activeSession.tutorialStep > GameSession.TUTORIAL_STEP.COMPLETE_QUEST_WAITING && p.activeSession.tutorialStep < GameSession.TUTORIAL_STEP.TUTORIAL_OVER_COMPLETELY)) {
            bottomActionMenu.Refresh(false, p.activeSession.currentMap.islands[p.activeSession.islandId].ownership);
        }
        else {
            // From COMPLETE_QUEST_LANDED up to just before TASK_SELL, being on the first quest's
            // target island also passes false; an empty quest list skips this test.
            if (p.activeSession.tutorialStep >= GameSession.TUTORIAL_STEP.COMPLETE_QUEST_LANDED && p.activeSession.tutorialStep < GameSession.TUTORIAL_STEP.TASK_SELL && p.activeSession.questList.Count > 0 && p.activeSession.islandId == p.activeSession.questList[0].targetIslandId) {
                bottomActionMenu.Refresh( 
                    false, 
                    p.activeSession.currentMap.islands[p.activeSession.islandId].ownership);
            }else {
                bottomActionMenu.Refresh( 
                    LocalMapScene.instance.canLeave, 
                    p.activeSession.currentMap.islands[p.activeSession.islandId].ownership);
            }


        }
        
    }

    public void OpenQuestList() {
        this.questList.Show();
    }

    public void OpenPriceComparer() {
        LocalMapScene.instance.StopDockingAnimation();
        this.priceComparer.Show();
    }

    public void OpenIslandManagement() {
        LocalMapScene.instance.StopDockingAnimation();
        Profile p = Profile.getInstance();
        // An island the player does not own offers a purchase at getIslandPrice. An owned island
        // opens the build menu, which calls BuildTile with the chosen tile name.
        if (p.activeSession.currentMap.islands[p.activeSession.islandId].ownership !=
            IslandMapStruct.Ownership.ByPlayer) {
            //Offer to purchase
            ModalMenu.currentMenu.Show(
                String.Format(TranslationHandler.Translate("purchase_island_message"), getIslandPrice()),
                TranslationHandler.Translate("confirm_purchase"), TranslationHandler.Translate("cancel_purchase"),
                ConfirmIslandPurchase, CancelIslandPurchase);
        }
        else {
            //Offer to build stufff
            buildTileMenu.Show(BuildTile);
        }
    }

    /// <summary>
    /// Fast-forward runs the game at 5x time while docked; while undocked, the same press only
    /// skips the docking animation.
    /// </summary>
    public void OnFFDown() {
        if (Profile.getInstance().activeSession.getPlayerShip().docked) {
            Time.timeScale = 5;
        }
        else {
            LocalMapScene.instance.StopDockingAnimation();
        }
    }

    public void ONFFUp() {
        Time.timeScale = 1;
    }

    /// <summary>
    /// Fixed price per island type, with 200 for any type not listed.
    /// </summary>
    private double getIslandPrice() {
        switch (p.activeSession.currentMap.islands[p.activeSession.islandId].islandType) {
            case IslandMapStruct.IslandType.Apples:
                return 100;
            case IslandMapStruct.IslandType.Forest:
                return 200;
            case IslandMapStruct.IslandType.Sand:
                return 250;
            case IslandMapStruct.IslandType.GemMine:
                return 2500;
            case IslandMapStruct.IslandType.IronMine:
                return 500;
            case IslandMapStruct.IslandType.StoneMine:
                return 350;
        }

        return 200;
    }

    public void ConfirmIslandPurchase() {
        Profile p = Profile.getInstance();
        // The money check and the charge both use getIslandPrice, and the charge is cast to int.
        if (p.activeSession.resources.HasMoney(getIslandPrice())) {
            MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.purchaseDoneSound);
            p.activeSession.resources.ChangeMoneyBy((int) -getIslandPrice());
            p.activeSession.currentMap.islands[p.activeSession.islandId].ownership =
                IslandMapStruct.Ownership.ByPlayer;
            // Refreshes the bottom menu so it reflects the new ownership.
            RefreshControlsMenu();
            AchievementWrapper.Complete(AchievementWrapper.AType.BOUGHT_AN_ISLAND);
        }
        else {
            ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("cant_afford_to_purchase_this_island"));
        }
    }

    public void CancelIslandPurchase() {
        Debug.Log("Denied island purchase");
    }

    /// <summary>
    /// A null entry ends quietly, with nothing charged.
    /// </summary>
    public void BuildTile(string tileName) {
        BuildingRequirements nextTileBuildingRequirements =
            BuildingRequirements.POSSIBLE_BUILDINGS[tileName];
        if (nextTileBuildingRequirements != null) {
            Profile p =
                Profile.getInstance();
            // Costs are checked against the session's resources and the ship's main container, and
            // paid from them, before the tile is created.
            if (ResourceCostHint.CanAfford(nextTileBuildingRequirements.costs,
                p.activeSession.resources, p.activeSession.getPlayerShip().mainShipContainer)) {
                ResourceCostHint.Purchase(
                    nextTileBuildingRequirements.costs,
                    p.activeSession.resources, p.activeSession.getPlayerShip().mainShipContainer);
                buildTileMenu.Close();

                // The same tile struct is added to the island data and to the renderer.
                IslandTileStruct newTile = BuildingProcessorFactory.CreateTileStruct(tileName, 0, p.activeSession.islandId);

                p.activeSession.currentMap.islands[p.activeSession.islandId].AddTile(newTile);
                LocalMapScene.instance.islandRenderer.AddTile(newTile, true);
                // Widens the camera clamp to the renderer's updated right border, then tweens the
                // camera over 0.25 s to the last renderer entry.
                rightBorder = LocalMapScene.instance.islandRenderer.rightBorder;
                Camera.main.transform.DOMoveX(LocalMapScene.instance.islandRenderer.islandList[LocalMapScene.instance.islandRenderer.islandList.Count - 1].transform.position.x, .25f);
            }
            else {
                ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("cant_afford_building"));
            }
        }
    }


    /// <summary>
    /// Each handled key first advances the tutorial if it is waiting on this event, then defers
    /// RefreshControlsMenu and the tutorial check through MenuManager.ScheduleOpen. Other keys are
    /// ignored.
    /// </summary>
    public void Receive(ObserverEngine.ObserverMessage message) {
        if (message.key == "fuel") {
            if (Profile.getInstance().activeSession.tutorialStep == GameSession.TUTORIAL_STEP.FUEL_THE_SHIP_WAIT) {
                Profile.getInstance().activeSession.tutorialStep = GameSession.TUTORIAL_STEP.GET_GUILD_TASK;
            }
            
            MenuManager.ScheduleOpen(() => {
                RefreshControlsMenu();
                LocalMapScene.instance.CheckShowTutorial();
            });
      
        }
        else if (message.key == "QUEST_ACCEPTED") {
            if (Profile.getInstance().activeSession.tutorialStep ==
                GameSession.TUTORIAL_STEP.GET_GUILD_TASK_WAIT) {
                Profile.getInstance().activeSession.tutorialStep = GameSession.TUTORIAL_STEP.GOT_GUILD_TASK;
            }
            
            MenuManager.ScheduleOpen(() => {
                RefreshControlsMenu();
                LocalMapScene.instance.CheckShowTutorial();
            });
        }
        else if (message.key == "QUEST_COMPLETED") {
            if (Profile.getInstance().activeSession.tutorialStep == GameSession.TUTORIAL_STEP.COMPLETE_QUEST_WAITING) {
                // With wood still in the hold, the tutorial moves to TASK_SELL; otherwise it skips
                // the selling step and goes to TASK_SELL_DONE.
                if (Profile.getInstance().activeSession.getPlayerShip().mainShipContainer.CountAmount("res_wood") >
                    0) {
                    Profile.getInstance().activeSession.tutorialStep = GameSession.TUTORIAL_STEP.TASK_SELL;
                }
                else {
                    Profile.getInstance().activeSession.tutorialStep = GameSession.TUTORIAL_STEP.TASK_SELL_DONE;
                }
            }

            MenuManager.ScheduleOpen(() => {
                RefreshControlsMenu();
                LocalMapScene.instance.CheckShowTutorial();
            });
        }
    }

    /// <summary>
    /// Works only in debug builds. G adds 1000 money and 50 guild tickets; H raises every faction
    /// by one relationship level until the level equals its tier count.
    /// </summary>
    public void HandleCheatKeys() {
        if (Debug.isDebugBuild) {
            if (inputHandler.controllers.Keyboard.GetKeyDown(KeyCode.G)) {
                Profile.getInstance().activeSession.resources.ChangeMoneyBy(1000);
                Profile.getInstance().activeSession.resources.ChangeResourceBy(ResourceHolder.RESOURCE_TYPE.GUILD_TICKET,50);
            }

            if (inputHandler.controllers.Keyboard.GetKeyDown(KeyCode.H)) {
                foreach (KeyValuePair<string, FactionRelationship.Faction> factionEntry in Profile.getInstance().activeSession
                    .currentMap.factions.availableFactions)
                {
                    if (factionEntry.Value.relationshipLevel < factionEntry.Value.relationshipTiers.Count)
                    {
                        factionEntry.Value.relationshipLevel++;
                        Debug.Log("Increased fraction " + factionEntry.Value.factionName + " relationship level to " + factionEntry.Value.relationshipLevel);
                    }
                    else
                    {
                        Debug.Log("Fraction " + factionEntry.Value.factionName + " relationship level has already been full("+factionEntry.Value.relationshipLevel+")");
                    }
                }
            }
        }
    }

    public void ShowQuickNavMenu() {
        LocalMapScene.instance.StopDockingAnimation();
        // The quick nav button is hidden and handed to the nav menu together with the renderer.
        quickNavButton.SetActive(false);
        navMenu.Show(LocalMapScene.instance.islandRenderer, quickNavButton);
    }

    public void ShowCharacterInfoMenu() {
        characterPerkWindow.Show(false);
    }

    public void DisableFFButton() {
        // Resets the time scale, so hiding the button while cancel is held cannot leave the game
        // running at 5x.
        Time.timeScale = 1;
        ffButton.gameObject.SetActive(false);
    }

    public void EnableFFButton() {
        ffButton.gameObject.SetActive(true);
        // Fades the button image's alpha to 1 over 0.5 s.
        ffButton.image.DOFade(1, .5f);
    }
}
