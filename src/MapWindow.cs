/*
 * Runs the world map screen. It builds one pooled marker per island of the current map and moves
 * the player's ship image by stick or by click-to-move, burning fuel and advancing the in-game
 * timer while moving. It starts an island visit by fading out and loading MapScene. Show must run
 * before Update relies on islands and messageYIndex, and it rebuilds every marker and overlay from
 * the profile each time. Markers report trigger entry and exit into activeMapPoints and hover into
 * the anticipated mouse selection, and Update turns these into the visit button and island
 * details. An empty tank falls back to stored fuel, then to a paid tow.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Rewired;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MapWindow : MonoBehaviour, MenuManager.Menu, ObserverEngine.ObserverListener {
	
	[System.Serializable]
	public struct MapPointImage {
		public IslandMapStruct.IslandType islandType;
		public Sprite uiIcon;
	}
	

	public RectTransform mapWindow;
	public GameObject mapPoint;
	public GameObject starMarkPrefab;
	public GameObject ownedIslandPrefab;
    public GameObject mainObjectiveIslandPrefab;

    public GameObject mapPointContainer;
    public RectTransform mapPointOverlayContainer;
    public RectTransform fogOverlayContainer;
    public GameObject ffButton;
    public Image shipImage;
	public FogOfWar fogOfWar;

	public Canvas mainCanvas;
	

	/// <summary>
	/// Off-screen anchored position for the panel; Show and Hide tween between it and basePos over
	/// MAP_APPEAR_TIME seconds.
	/// </summary>
	private Vector3 hiddenMapPos = new Vector3(0, -2048);


	private bool isInteractable;
	/// <summary>
	/// While true, trigger entries and exits are ignored, the move toward the target uses no fuel,
	/// and arrival calls ConfirmVisit.
	/// </summary>
	private bool towing = false;

	public ShipInfoMenu infomenu;

	/// <summary>
	/// Marker objects in the same order as currentMap.islands; each list index is the id passed to
	/// that marker's MapIcon.Init.
	/// </summary>
	private List<GameObject> islands = new List<GameObject>();
	/// <summary>
	/// Ids of markers whose trigger currently holds a collider, added by OnMapPointEntry and
	/// removed by OnMapPointLeave.
	/// </summary>
	private List<int> activeMapPoints = new List<int>();

	private const float MOUSE_SELECTION_DELAY = 0.15f;
	private float lastSelectionTime = 0;
	/// <summary>
	/// Id of the hovered island, or -1 for none; getCurrentMouseSelection reports it only after
	/// MOUSE_SELECTION_DELAY seconds of real time.
	/// </summary>
	private int currentAnticipatedIslandSelectionWithMouse = -1;

	public MapPointImage[] islandIcons;
	public IslandDescriptor islandInfoDisplay;

	
	/// <summary>
	/// Click-to-move target, compared against shipImage.transform.position and not against the
	/// anchored position.
	/// </summary>
	private Vector2 moveTowards = new Vector2();
	private bool isMovingTo = false;
	
	private Profile profile;
	private Player inputHandler;

	/// <summary>
	/// Cooldown in seconds before map movement input is read again; NavigateMap sets it and Update
	/// counts it down.
	/// </summary>
	private float lastButtonPress = 0f;
	private const float BUTTON_PRESS_DELAY = 0.25f;
	private const float MAP_APPEAR_TIME = 0.75f;

	public Button visitButton;
	public TextMeshProUGUI visitText;
	public Button towButton;
	public TextMeshProUGUI towButtonText;
	

	//position for maps
	public Vector2 basePos;

    private Vector2 visitButtonBasePos;

	private bool hideEnabled = false;
	public GameObject indicator;
	public int pointIndex = 0;
	/// <summary>
	/// Island that the visit button and ConfirmVisit act on, or -1 for none.
	/// </summary>
	private int activeSelection = -1;
    private bool loading;
	private bool ffEnabled = false;

	/// <summary>
	/// Island currently shown in islandInfoDisplay, so that DisplayIslandInfo does not rebuild the
	/// same panel every frame.
	/// </summary>
	private int lastInfoDisplayed = -1;

	/// <summary>
	/// Restarted by each RESOURCE_PRODUCED message; when it drops below zero, Update clears the
	/// flying-text stacking in messageYIndex.
	/// </summary>
	public float floatMsgTimer = 0;

	/// <summary>
	/// Per-island count of recent flying texts; each new text is placed 24 canvas-scaled units
	/// higher per earlier one.
	/// </summary>
	public int[] messageYIndex;

	/// <summary>
	/// Returns the icon of the first islandIcons entry of that type, else the icon for
	/// IslandType.None.
	/// </summary>
	public Sprite getIcon(IslandMapStruct.IslandType iType) {
		for(int a = 0; a < islandIcons.Length; a++) {
			if(islandIcons[a].islandType == iType) {
				return islandIcons[a].uiIcon;
			}
		}
		return getIcon(IslandMapStruct.IslandType.None);
	}


    /// <summary>
    /// Gives the hovered id only when the active controller is mouse and keyboard and the hover
    /// started more than 0.15 s ago; otherwise it gives -1. For example, a hover begun at t=10.00
    /// gives -1 at t=10.10 and the id at t=10.16.
    /// </summary>
    public int getCurrentMouseSelection()
    {
        if (Time.realtimeSinceStartup - lastSelectionTime > MOUSE_SELECTION_DELAY && SingletonTemplate<ControllerEngine>.instance.activeControllerType[0] == ControllerEngine.CONTROL_TYPE.MOUSE_AND_KEYBOARD)
        {
            return currentAnticipatedIslandSelectionWithMouse;
        }

		return -1;
    }

	/// <summary>
	/// Records the layout base positions before deactivating the object, so that Show can tween
	/// back to them. A spyglass widens the ship's reveal sight to 60, and an empty tank offers the
	/// tow at once.
	/// </summary>
	void Awake() {
        visitButtonBasePos = (visitButton.transform as RectTransform).anchoredPosition;
        basePos = mapWindow.anchoredPosition;
		profile = Profile.getInstance();
		gameObject.SetActive(false);
		visitButton.gameObject.SetActive(false);

		if(Profile.getInstance().activeSession.getPlayerShip().hasAddon(ShipData.SHIP_ADDON.SPYGLASS)) {
			shipImage.GetComponent<Revealer>().sight = 60;
		}

		ShipData playerShip = Profile.getInstance().activeSession.getPlayerShip();
		if(!playerShip.hasFuel()) {
			TowToPortOffer();
		}
	}

	/// <summary>
	/// Opens the menu, slides the panel in or places it at once, and subscribes to observer keys.
	/// It puts the ship at its saved map position, then recreates every marker and overlay from the
	/// current map. Unvisited islands get the None icon.
	/// </summary>
	public void Show(bool _hideEnabled, bool instant, bool connectToResourceProduction) {
		hideEnabled = _hideEnabled;
		MenuManager.AttemptOpen(this, true);

		if(!instant) {
			mapWindow.anchoredPosition = hiddenMapPos;
			mapWindow.DOAnchorPos(basePos, MAP_APPEAR_TIME).SetEase(Ease.OutQuad);
		} else {
			mapWindow.anchoredPosition = basePos;
		}

		SingletonTemplate<ObserverEngine>.instance.AddListener("ISLAND_DATA", this);
		SingletonTemplate<ObserverEngine>.instance.AddListener("IN_GAME_DAY_TIMER", this);

		shipImage.rectTransform.anchoredPosition = Profile.getInstance().activeSession.getPlayerShip().mapPosition;

		// Returning the old objects to the pool first keeps reopens from stacking markers, and
		// clearing islands keeps its indices aligned with the new markers.
		Util.ReturnAllChildren(mapPointContainer.transform);
		Util.ReturnAllChildren(mapPointOverlayContainer);
		Util.ReturnAllChildren(fogOverlayContainer);
		islands.Clear();

		Profile p = Profile.getInstance();
		fogOfWar.LoadRevealMap(ref p.activeSession.currentMap.revealMap);
		for(int a = 0; a < p.activeSession.currentMap.islands.Count; a++) {

			if(p.activeSession.currentMap.islands[a].tiles.Count > 2) {
				Debug.Log("ISLAND ID:" + p.activeSession.currentMap.islands[a].islandId + " ISLAND TILE?" + p.activeSession.currentMap.islands[a].tiles[2].buildingType);
			}

			GameObject marker = IxnenexPoolManager.Create(mapPoint, Vector3.zero, Quaternion.identity);
			marker.transform.SetParent(mapPointContainer.transform);
			(marker.transform as RectTransform).anchoredPosition = new Vector2(p.activeSession.currentMap.islands[a].mapPos.x, p.activeSession.currentMap.islands[a].mapPos.y);
			marker.GetComponent<MapIcon>().Init(a, p.activeSession.currentMap.islands[a].name, getIcon(p.activeSession.currentMap.islands[a].visited ? p.activeSession.currentMap.islands[a].islandType : IslandMapStruct.IslandType.None), OnMapPointEntry, OnMapPointLeave, OnMapPointSelected, OnMapPointDeselected, OnIslandClick);
			islands.Add(marker);
			
			

			// Quest stars sit at (+21, -21) from the island on the fog layer; owned and
			// main-objective marks share the (+21, -32) offset on the point overlay layer.
			if(p.activeSession.IsQuestTarget(a)) {
				GameObject overlay = IxnenexPoolManager.Create(starMarkPrefab, Vector3.zero, Quaternion.identity);
				overlay.transform.SetParent(fogOverlayContainer);
				overlay.transform.localScale = Vector3.one;
				(overlay.transform as RectTransform).anchoredPosition = new Vector2(p.activeSession.currentMap.islands[a].mapPos.x + 21, p.activeSession.currentMap.islands[a].mapPos.y - 21);
			}

			if(p.activeSession.currentMap.islands[a].ownership == IslandMapStruct.Ownership.ByPlayer) {
				GameObject overlay = IxnenexPoolManager.Create(ownedIslandPrefab, Vector3.zero, Quaternion.identity);
				overlay.transform.SetParent(mapPointOverlayContainer);
				overlay.transform.localScale = Vector3.one;
				(overlay.transform as RectTransform).anchoredPosition = new Vector2(p.activeSession.currentMap.islands[a].mapPos.x + 21, p.activeSession.currentMap.islands[a].mapPos.y - 32);
			}

			if(p.activeSession.currentMap.gamemodeSettings.wincondition.GetTargetIslandId(p.activeSession) == p.activeSession.currentMap.islands[a].islandId) {
				GameObject overlay = IxnenexPoolManager.Create(mainObjectiveIslandPrefab, Vector3.zero, Quaternion.identity);
				overlay.transform.SetParent(mapPointOverlayContainer);
				overlay.transform.localScale = Vector3.one;
				(overlay.transform as RectTransform).anchoredPosition = new Vector2(p.activeSession.currentMap.islands[a].mapPos.x + 21, p.activeSession.currentMap.islands[a].mapPos.y - 32);
			}
		}
		// Sized to the island count so that Receive can index it by island id; the controller
		// indicator restarts at island 0.
		messageYIndex = new int[p.activeSession.currentMap.islands.Count];
		pointIndex = 0;
		RefreshIndicator();
	}

	/// <summary>
	/// The menu is closed only when the slide-out tween completes.
	/// </summary>
	public void Hide() {
		mapWindow.DOAnchorPos(hiddenMapPos, MAP_APPEAR_TIME).SetEase(Ease.InQuad).OnComplete(() => {
			MenuManager.AttemptClose(this);
		});
	}

	void Start() {
		inputHandler = ReInput.players.GetPlayer(0);
	}

	void Update() {
		if(floatMsgTimer >= 0) {
			floatMsgTimer -= Time.deltaTime;
			if(floatMsgTimer < 0) {
				for(int a = 0; a < messageYIndex.Length; a++) {
					messageYIndex[a] = 0;
				}
			}
		}
		// While another menu is on top, only the movement cooldown keeps ticking, and input and
		// ship movement are skipped.
		if(MenuManager.currentManager.getCurrentMenu() != this) {
			lastButtonPress -= Time.deltaTime;
			return;
		}
		
		// When hiding is allowed, the special button closes the map; otherwise the ship image's
		// position is written back to the session every frame.
		if(hideEnabled) {
			if(inputHandler.GetButtonDown(PlayerInputAxes.GetXSpecialButtonName())) {
				Hide();
			}
		} else {
			Profile.getInstance().activeSession.ships[0].mapPosition = shipImage.rectTransform.anchoredPosition;
		}

		if(!loading && !towing) {
			if (activeMapPoints.Count > 0 || getCurrentMouseSelection() != -1) {
				Profile p = Profile.getInstance();
				
			
				
					// Of all overlapped islands, the one nearest the ship's anchored position
					// wins; islands at distances 40 and 25 pick the second. A hover on a different
					// island hides the visit button and shows the hovered island's info instead.
					int activeIndex = -1;
				if(activeMapPoints.Count > 0) {

					activeIndex = activeMapPoints[0];
					for(int a = 1; a < activeMapPoints.Count; a++) {
						if(Vector2.Distance(p.activeSession.currentMap.islands[activeMapPoints[a]].mapPos, shipImage.rectTransform.anchoredPosition) < Vector2.Distance(p.activeSession.currentMap.islands[activeIndex].mapPos, shipImage.rectTransform.anchoredPosition)) {
							activeIndex = activeMapPoints[a];
						}
					}
				} 
				
				if(getCurrentMouseSelection() == -1 || getCurrentMouseSelection() == activeIndex) {
					visitButton.gameObject.SetActive(true);
					// The button is lifted 100 units while the ship info menu is open; with no
					// infomenu assigned, its position is left unchanged.
					if(infomenu != null) {
						if(infomenu.isOpen) {
							(visitButton.transform as RectTransform).anchoredPosition = visitButtonBasePos + new Vector2(0, 100);
						} else {
							(visitButton.transform as RectTransform).anchoredPosition = visitButtonBasePos;
						}
						
					}
					visitText.text = string.Format(TranslationHandler.Translate("visit_island"), p.activeSession.currentMap.islands[activeIndex].name);
					activeSelection = activeIndex;
				} else {
					visitButton.gameObject.SetActive(false);
					activeSelection = -1;
					activeIndex = getCurrentMouseSelection();
				}

				DisplayIslandInfo(activeIndex, false);
			}
		}

		// The same special button also hides the map when hiding is allowed, and fast-forwards
		// while held, so the tow here needs the tow button to be showing.
		if(inputHandler.GetButtonDown(PlayerInputAxes.GetConfirmButtonName(0)) && activeSelection != -1) {
			ConfirmVisit();
		} else if(inputHandler.GetButtonDown(PlayerInputAxes.GetXSpecialButtonName()) && towButton.gameObject.activeInHierarchy) {
			TowToPort();
		}

		// Movement is read only once the cooldown is near zero. A frame without movement shows the
		// fast-forward button, and holding the special button or the ffEnabled toggle then
		// advances time.
		if(lastButtonPress <= 0.01f) {
			if(!MoveThroughMap()) {
				ffButton.gameObject.SetActive(true);
				if(inputHandler.GetButton(PlayerInputAxes.GetXSpecialButtonName()) || ffEnabled) {
					TryFastForward();
				}
			} else {
				ffButton.gameObject.SetActive(false);
			}
		} else {
			lastButtonPress -= Time.deltaTime;
		}
	}

	public void FFEnable() {
		ffEnabled = true;
	}

	public void FFDisable() {
		ffEnabled = false;
	}

	/// <summary>
	/// Advances the session timer by four times the frame's delta time, so a 0.125 s frame adds
	/// 0.5.
	/// </summary>
	public void TryFastForward() {
		Profile.getInstance().activeSession.timer.Advance(Time.deltaTime * 4);
	}

	public string GetId()
	{
		return this.gameObject.name;
	}

	public void MenuEnable(bool maximizing)
	{
	    this.gameObject.SetActive(true);
	}

	/// <summary>
	/// Minimizing leaves the map object active; only a full disable deactivates it.
	/// </summary>
	public void MenuDisable(bool minimizing)
	{
		if(!minimizing)
	    	this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Places the controller indicator on island pointIndex with y negated, so mapPos (100, 200)
	/// becomes (100, -200).
	/// </summary>
	public void RefreshIndicator() {
		(indicator.transform as RectTransform).anchoredPosition = new Vector2(profile.activeSession.currentMap.islands[pointIndex].mapPos.x, -profile.activeSession.currentMap.islands[pointIndex].mapPos.y) ;
	}

	/// <summary>
	/// Moves the ship for one frame and returns whether it moved. Because mv is normalized, both
	/// its components fall below 0.33 only when stick input is about zero. Any stick input
	/// therefore overrides click-to-move, except when the tank is empty, so that a tow still
	/// completes.
	/// </summary>
	public bool MoveThroughMap() {
		bool didMove = false;
		float vAxis = inputHandler.GetAxis(PlayerInputAxes.GetVMovementAxis());
		float hAxis = inputHandler.GetAxis(PlayerInputAxes.GetHMovementAxis());
		Vector2 mv = new Vector2(hAxis, vAxis);
		mv.Normalize();

		float oldX = shipImage.transform.position.x;
		ShipData ship = Profile.getInstance().activeSession.getPlayerShip();
		if(isMovingTo && (Mathf.Abs(mv.x) < 0.33f && Mathf.Abs(mv.y) < 0.33f || !ship.hasFuel())) {
			ship.docked = false;
			// The step is multiplied by the canvas scale because this path moves
			// transform.position, while the stick path moves the anchored position.
			shipImage.transform.position = Vector2.MoveTowards(shipImage.transform.position, moveTowards, getShipSpeed() * Time.deltaTime * mainCanvas.transform.localScale.x);
		
			Profile.getInstance().activeSession.timer.Advance(Time.deltaTime);
			didMove = true;
			// Arrival means being within 1 unit of the target; a finished tow then starts the
			// visit at once.
			if(Vector2.Distance(shipImage.transform.position, moveTowards) < 1) {
				isMovingTo = false;
				if(towing) {
					ConfirmVisit();
					towing = false;
				}
			} else {
				float fuelChange = ship.getFuelConsumptionPerSecond(Profile.getInstance());

				if(ship.hasFuel() && !towing) {
					ship.RemoveFuel(fuelChange * Time.deltaTime);
					// Running dry mid-route first tries stored fuel, and EmergencyFuel(true) stops
					// the route only if none was taken.
					if(!ship.hasFuel()) {
						EmergencyFuel(true);
					}
				}
			}
		} else if(ship.hasFuel()) {
			isMovingTo = false;
			if(Mathf.Abs(vAxis) > 0.33f || Mathf.Abs(hAxis) > 0.33f) {
				float fuelChange = ship.getFuelConsumptionPerSecond(Profile.getInstance());

				ship.docked = false;
				Profile.getInstance().activeSession.timer.Advance(Time.deltaTime);
				didMove = true;

				Vector2 newPos = shipImage.rectTransform.anchoredPosition +  mv * getShipSpeed() * Time.deltaTime;
				// The ship moves and burns fuel only if the step stays within 32..652 in x and
				// 32..532 in y. At the edge, time still advances and didMove is still true.
				if(newPos.x >= 32 && newPos.y >= 32 && newPos.x <= 652 && newPos.y <= 532) {
					ship.RemoveFuel(fuelChange * Time.deltaTime);
					shipImage.rectTransform.anchoredPosition += mv * getShipSpeed() * Time.deltaTime;
				}

			}

			if(!ship.hasFuel()) {
				EmergencyFuel(false);
			}
		}

		// Faces the sprite by x movement: scale (2, 2) moving right, (-2, 2) moving left, and
		// unchanged when x holds still.
		if(oldX < shipImage.transform.position.x) {
			shipImage.transform.localScale = Vector2.one * 2;
		} else if(oldX > shipImage.transform.position.x) {
			shipImage.transform.localScale = new Vector2(-2, 2);
		}

		return didMove;
	}

	/// <summary>
	/// Pulls fuel from storage; a result of 0 offers the paid tow, otherwise a toast reports the
	/// amount taken.
	/// </summary>
	private void EmergencyFuel(bool stopMove) {
		int fuel = Profile.getInstance().activeSession.getPlayerShip().TryTakeFuelFromStorage();
		if(fuel == 0) {
			if(stopMove)
				isMovingTo = false;
			TowToPortOffer();
		} else {
			ToastPanel.activeToastPanel.Show(string.Format(TranslationHandler.Translate("took_fuel_from_storage"), fuel), false, false);
		}
	}

	/// <summary>
	/// Costs 10 gold plus a tenth of current gold, using integer division: 0 gold costs 10 and 95
	/// gold costs 19.
	/// </summary>
	int getTowCost() {
		return 10 + Profile.getInstance().activeSession.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD) / 10;
	}


	/// <summary>
	/// Only shows the tow button with its cost; nothing is charged until TowToPort runs.
	/// </summary>
	private void TowToPortOffer() {
		towButton.gameObject.SetActive(true);
		towButtonText.text = string.Format(TranslationHandler.Translate("button_tow_back"), getTowCost());
	}

	/// <summary>
	/// Picks the visited fuel-depot island nearest the ship's anchored position, else the capital.
	/// It charges the tow and checks for defeat, then sets that island's marker as the move target.
	/// MoveThroughMap then runs the route and ends it with ConfirmVisit.
	/// </summary>
	public void TowToPort() {
		towButton.gameObject.SetActive(false);
		GameMap gm = Profile.getInstance().activeSession.currentMap;

		IslandMapStruct iClosest = null;
		towing = true;
		for(int a = 0; a < gm.islands.Count; a++) {
			// Only visited islands with a fuel depot qualify; if none qualify the ship goes to the
			// capital.
			if(gm.islands[a].visited && gm.islands[a].HasTile("ixnenex_fueldepot")) {
				if(iClosest == null || Vector2.Distance(iClosest.mapPos, shipImage.rectTransform.anchoredPosition) > Vector2.Distance(shipImage.rectTransform.anchoredPosition, gm.islands[a].mapPos)) {
					iClosest = gm.islands[a];
				}
			}
		}
		if(iClosest == null)
			iClosest = gm.capitalIsland;

		Profile.getInstance().activeSession.resources.ChangeMoneyBy(-getTowCost());

		CheckForLoss();

		DisableIslandInfo();
		// Indexes islands by islandId, so this relies on each island's islandId matching its
		// position in the list.
		moveTowards = islands[iClosest.islandId].transform.position;
		activeSelection = iClosest.islandId;
		isMovingTo = true;
	}

	/// <summary>
	/// Broadcasts GAME_DEFEAT under the GAME_STATE key whenever gold is negative at the time of the
	/// call.
	/// </summary>
	public void CheckForLoss()
	{
		if(Profile.getInstance().activeSession.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD) < 0) //we were nice and gave the player 0 gold. we will allow them to no longer have money or fuel. we do it this way to avoid the rather odd case where the only option is to pay gold for fuel to tow into a town, and we would just pay them and charge them to tow them back to port
		{
			SingletonTemplate<ObserverEngine>.instance.SendGameMessage("GAME_STATE", new ObserverEngine.ObserverMessage("GAME_DEFEAT"));
		}
	}
	
	/// <summary>
	/// Returns base ship speed times performance ratio times a multiplier of 1 plus 0.1 per speed
	/// skill level plus the sail bonuses. For example, level 3 with both sail addons gives 1 + 0.3
	/// + 0.5 = 1.8.
	/// </summary>
	float getShipSpeed() {
		float mult = 1f;
		int speedLvl = Profile.getInstance().activeSession.captain.gameSkills.GetSkillLevel(GameSkills.SHIP_SPEED_ID);
		if(speedLvl > 0) {
			mult += 0.1f * speedLvl;
		}
		if(Profile.getInstance().activeSession.getPlayerShip().hasAddon(ShipData.SHIP_ADDON.SAILS)) {
			// Each sails addon adds 0.25 to the multiplier.
			mult += 0.25f;
		}
		if(Profile.getInstance().activeSession.getPlayerShip().hasAddon(ShipData.SHIP_ADDON.SAILS_2)) {
			mult += 0.25f;
		}
		return Profile.getInstance().activeSession.getPlayerShip().shipSpeed * Profile.getInstance().activeSession.getPlayerShip().getPerformanceRatio() * mult;
	}

	/// <summary>
	/// Moves the indicator to the nearest other island lying strictly in the pushed direction. It
	/// checks up, down, right and left in that order, so each call uses only one direction. Up
	/// means a smaller mapPos.y, which matches the negated y in RefreshIndicator. Nearness is full
	/// Euclidean distance, and if no island lies that way the indicator stays put while the
	/// cooldown is still set.
	/// </summary>
	public void NavigateMap() {
		float vAxis = inputHandler.GetAxis(PlayerInputAxes.GetVMovementAxis());
		float hAxis = inputHandler.GetAxis(PlayerInputAxes.GetHMovementAxis());
		if(vAxis > 0.33f) {
			//move upwards
			IslandMapStruct currentPoint = profile.activeSession.currentMap.islands[pointIndex];
			IslandMapStruct bestIsland = null;
			int bestPointIndex = -1;
			for(int a = 0; a < profile.activeSession.currentMap.islands.Count; a++) {
				if(a == pointIndex) continue;
				IslandMapStruct next = profile.activeSession.currentMap.islands[a];
				if(next.mapPos.y < currentPoint.mapPos.y) {
					if(bestIsland == null || Vector2.Distance(next.mapPos, currentPoint.mapPos) < Vector2.Distance(bestIsland.mapPos, currentPoint.mapPos)) {
						bestIsland = next;
						bestPointIndex = a;
					}
				}
			}
			if(bestPointIndex != -1) {
				pointIndex = bestPointIndex;
				RefreshIndicator();
			}
			lastButtonPress = BUTTON_PRESS_DELAY;

		} else if(vAxis < -0.33f) {
			lastButtonPress = BUTTON_PRESS_DELAY;
			IslandMapStruct currentPoint = profile.activeSession.currentMap.islands[pointIndex];
			IslandMapStruct bestIsland = null;
			int bestPointIndex = -1;
			for(int a = 0; a < profile.activeSession.currentMap.islands.Count; a++) {
				if(a == pointIndex) continue;
				IslandMapStruct next = profile.activeSession.currentMap.islands[a];
				if(next.mapPos.y > currentPoint.mapPos.y) {
					if(bestIsland == null || Vector2.Distance(next.mapPos, currentPoint.mapPos) < Vector2.Distance(bestIsland.mapPos, currentPoint.mapPos)) {
						bestIsland = next;
						bestPointIndex = a;
					}
				}
			}
			if(bestPointIndex != -1) {
				pointIndex = bestPointIndex;
				RefreshIndicator();
			}
			lastButtonPress = BUTTON_PRESS_DELAY;

		} else if(hAxis > 0.33f) {
			lastButtonPress = BUTTON_PRESS_DELAY;
			
			IslandMapStruct currentPoint = profile.activeSession.currentMap.islands[pointIndex];
			IslandMapStruct bestIsland = null;
			int bestPointIndex = -1;
			for(int a = 0; a < profile.activeSession.currentMap.islands.Count; a++) {
				if(a == pointIndex) continue;
				IslandMapStruct next = profile.activeSession.currentMap.islands[a];
				if(next.mapPos.x > currentPoint.mapPos.x) {
					if(bestIsland == null || Vector2.Distance(next.mapPos, currentPoint.mapPos) < Vector2.Distance(bestIsland.mapPos, currentPoint.mapPos)) {
						bestIsland = next;
						bestPointIndex = a;
					}
				}
			}
			if(bestPointIndex != -1) {
				pointIndex = bestPointIndex;
				RefreshIndicator();
			}
		} else if(hAxis < -0.33f) {
			lastButtonPress = BUTTON_PRESS_DELAY;
			IslandMapStruct currentPoint = profile.activeSession.currentMap.islands[pointIndex];
			IslandMapStruct bestIsland = null;
			int bestPointIndex = -1;
			for(int a = 0; a < profile.activeSession.currentMap.islands.Count; a++) {
				if(a == pointIndex) continue;
				IslandMapStruct next = profile.activeSession.currentMap.islands[a];
				if(next.mapPos.x < currentPoint.mapPos.x) {
					if(bestIsland == null || Vector2.Distance(next.mapPos, currentPoint.mapPos) < Vector2.Distance(bestIsland.mapPos, currentPoint.mapPos)) {
						bestIsland = next;
						bestPointIndex = a;
					}
				}
			}
			if(bestPointIndex != -1) {
				pointIndex = bestPointIndex;
				RefreshIndicator();
			}
			lastButtonPress = BUTTON_PRESS_DELAY;
			lastButtonPress = BUTTON_PRESS_DELAY;
		}
	}

	/// <summary>
	/// Sets a click-to-move target at the pointer's press position; ignored while loading or when
	/// the tank is empty.
	/// </summary>
	public void OnPointerClick(BaseEventData eventData) {
		if (!loading && Profile.getInstance().activeSession.getPlayerShip().hasFuel())
        {
            isMovingTo = true;
            moveTowards = (eventData as PointerEventData).pressPosition;
        }
	}

    /// <summary>
    /// With mouse and keyboard the ship heads for the mouse position, and with other controllers it
    /// heads for the island marker's position.
    /// </summary>
    public void OnIslandClick(int idx)
    {
        if (!loading && Profile.getInstance().activeSession.getPlayerShip().hasFuel())
        {

            if (SingletonTemplate<ControllerEngine>.instance.activeControllerType[0] == ControllerEngine.CONTROL_TYPE.MOUSE_AND_KEYBOARD)
            {
                moveTowards = Input.mousePosition;
            }
            else
            {
                moveTowards = islands[idx].transform.position;
            }
            isMovingTo = true;
        }
    }

    /// <summary>
    /// Ignored while towing, so islands passed during a tow are never added.
    /// </summary>
    public void OnMapPointEntry(int id) {
		if(!towing) {
			activeMapPoints.Add(id);
		}
	}
	/// <summary>
	/// Details are visible for visited islands, or for every island when the ship has a spyglass.
	/// </summary>
	public bool canSeeIslandInfo(int islandId) {
		GameSession gs = Profile.getInstance().activeSession;
		return gs.getPlayerShip().hasAddon(ShipData.SHIP_ADDON.SPYGLASS) || gs.currentMap.islands[islandId].visited;
	}

	/// <summary>
	/// Rebuilds the panel only when the island changes or forced is set, as on each new day. An
	/// island that cannot be seen gets Reset with true and no tile entries.
	/// </summary>
	void DisplayIslandInfo(int id, bool forced = false, bool instant = false) {
		if(id == lastInfoDisplayed && !forced)
			return;
		
		lastInfoDisplayed = id;
		Profile p = Profile.getInstance();
		islandInfoDisplay.gameObject.SetActive(true);
		islandInfoDisplay.Reset(!canSeeIslandInfo(id), p.activeSession.currentMap.islands[id].name, instant);
		if(canSeeIslandInfo(id)) {
			for(int a = 0; a < p.activeSession.currentMap.islands[id].tiles.Count; a++) {
				islandInfoDisplay.Add(BuildingProcessorFactory.GetTileProcessor(p.activeSession.currentMap.islands[id].tiles[a]).getDescriptor(), instant);
			}
		}

	}

	/// <summary>
	/// Needs a selection and no load in progress, then sets loading so that repeated confirms are
	/// ignored. It fades the canvas to black with the music, and only after the fade does it record
	/// the island as current and visited and load MapScene.
	/// </summary>
	public void ConfirmVisit() {
		if(activeSelection != -1 && !loading) {
            Debug.Log("Confirming visit to " + Profile.getInstance().activeSession.currentMap.islands[activeSelection].name);
            isMovingTo = false;
			loading = true;
			SingletonTemplate<Fader>.instance.SetColor(Color.black);
			UnityEvent onFaded = new UnityEvent();
			onFaded.AddListener(() => {
				GameSession gs = Profile.getInstance().activeSession;
                Debug.Log("Active selection index at the time of visit?" + activeSelection);
                // activeSelection is read here, when the fade ends, and not at the moment the
                // visit was confirmed.
                gs.islandId = activeSelection;

				gs.currentMap.islands[activeSelection].visited = true;
				if(Profile.getInstance().activeSession.currentMap.islands[activeSelection].islandType == IslandMapStruct.IslandType.Giants) {
					AchievementWrapper.Complete(AchievementWrapper.AType.FIND_GIANT_ISLAND);
				}
				SceneManager.LoadScene("MapScene");
			});
            MusicHandler.currentHandler.FadeOutMusic(0.5f);
			SingletonTemplate<Fader>.instance.Fade(mainCanvas.transform as RectTransform, 0, 1, 1, true, onFaded);
            
		}
	}

	/// <summary>
	/// Starts the hover delay only for a new island the player can see into, that is a visited one
	/// or any one with a spyglass. Reselecting the same island keeps the original start time.
	/// </summary>
	public void OnMapPointSelected(int id) {
		if(id != currentAnticipatedIslandSelectionWithMouse) {
			if(Profile.getInstance().activeSession.currentMap.islands[id].visited || Profile.getInstance().activeSession.getPlayerShip().hasAddon(ShipData.SHIP_ADDON.SPYGLASS)) {
				lastSelectionTime = Time.realtimeSinceStartup;
				currentAnticipatedIslandSelectionWithMouse = id;
			}			
		}
	}

	/// <summary>
	/// Clears the hover whichever island reports the deselection.
	/// </summary>
	public void OnMapPointDeselected(int id) {
		currentAnticipatedIslandSelectionWithMouse = -1;
	}

	/// <summary>
	/// When the last overlapped island is left, the visit button and the info panel are cleared.
	/// </summary>
	public void OnMapPointLeave(int id) {
		if(!towing) {
			activeMapPoints.Remove(id);

			if(activeMapPoints.Count == 0) {
				DisableIslandInfo();
			}
		}
	}

	/// <summary>
	/// Resetting lastInfoDisplayed makes the next DisplayIslandInfo call rebuild the panel even for
	/// the same island.
	/// </summary>
	public void DisableIslandInfo() {
		visitButton.gameObject.SetActive(false);
		activeSelection = -1;
		islandInfoDisplay.HideAll();
		lastInfoDisplayed = -1;
	}

	public void SetInteractable(bool _isInteractable) {
		isInteractable = _isInteractable;
	}

	/// <summary>
	/// RESOURCE_PRODUCED carries the resource key, the amount and the island id in data[0..2], and
	/// spawns a '+amount' text stacked above that island's marker. IN_GAME_TIMER_NEW_DAY redraws
	/// the selected island's info at once.
	/// </summary>
	public void Receive(ObserverEngine.ObserverMessage message) {
		if(message.key == "RESOURCE_PRODUCED") {
			// Each message restarts the 0.1 s window, and Update clears the stacking once no
			// message has arrived for that long.
			floatMsgTimer = 0.1f;
			int id = (int)message.data[2];
			EffectDirector.activeDirector.CreateFlyingText("+" + ((int)message.data[1]).ToString(), ResourceLoader.activeLoader.GetResource((string)message.data[0]).icon, islands[id].transform.position - new Vector3(0, -24 * mainCanvas.transform.localScale.y * messageYIndex[id]), true, 0.75f, null);
			messageYIndex[id]++;
			
		} else if(message.key == "IN_GAME_TIMER_NEW_DAY") {
			if(activeSelection != -1)
				DisplayIslandInfo(activeSelection, true, true);
		}
	}
}
