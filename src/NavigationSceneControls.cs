/*
 * Runs the navigation scene. On wake it records the navigation screen in the session and hides the
 * loading indicator. On start it fades in from black, plays a random map track, shows the map
 * window and connects to game time. Each frame it opens the pause, ship info or bottom action menu
 * from button presses. A new-day message brings up the weekly cost summary, and leaving the scene
 * saves the profile.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NavigationSceneControls : MonoBehaviour, ObserverEngine.ObserverListener
{
	public MapWindow mapWindow;

	public Canvas mainCanvas;
	public ContainerControls containerControls;
	public NewWeekDisplay newWeekDisplay;

	public PauseMenu pauseMenu;
	public BottomActionMenu bottomActionMenu;
	public ShipInfoMenu shipInfoMenu;

	Rewired.Player inputHandler;

	public float hMoveSensitivity = 10.0f;

	// Use this for initialization
	void Awake()
	{
		Debug.Log("Woke up");
		Profile p = Profile.getInstance();
		// SessionChoiceMenu.ContinueGame reads this value to load NavigationScene again when the
		// saved game is resumed.
		p.activeSession.currentScreen = GameSession.CURRENT_SCREEN.NAVIGATION;
		LoadingIndicator.Hide();
		bottomActionMenu.Refresh(true, IslandMapStruct.Ownership.ByAiNonPurchasable, true);
	}

	void Start()
	{
		Debug.Log("Started");
		inputHandler = Rewired.ReInput.players.GetPlayer(0);

		SingletonTemplate<Fader>.instance.SetColor(Color.black);
		SingletonTemplate<Fader>.instance.Fade(mainCanvas.transform as RectTransform, 1.0f, 0.0f, 1.0f);
		
		MusicHandler.currentHandler.Connect(Profile.getInstance().settings);
		// Random.Range with int bounds excludes the upper bound, so any index from 0 to Length - 1
		// can be picked.
		MusicHandler.currentHandler.PlayMusic(MusicHolder.instance.mapSoundtracks[Random.Range(0, MusicHolder.instance.mapSoundtracks.Length)], 1.0f, true, 0.5f);

		mapWindow.Show(false, true, true);

		ConnectToEvents();
		Debug.Log("Start done");
	}

	// Update is called once per frame
	void Update ()
	{
		// Buttons are handled only while fewer than two menus are open. Pause takes precedence
		// over ship info on the same frame because of the else-if.
		if(MenuManager.currentManager.CountOpen() < 2)
		{
			///HANDLE MENU UI INTERACTION
			if(inputHandler.GetButtonDown(PlayerInputAxes.GetPauseButtonName()) && !pauseMenu.isActiveAndEnabled)
			{
				pauseMenu.Show();
			}
			else if(inputHandler.GetButtonDown(PlayerInputAxes.GetR1SpecialName()) && !shipInfoMenu.isOpen)
			{
				shipInfoMenu.Show(Profile.getInstance().activeSession.getPlayerShip());
			}

			if(inputHandler.GetButtonDown(PlayerInputAxes.GetYSpecialButtonName()) && bottomActionMenu.gameObject.activeInHierarchy && !bottomActionMenu.closing)
			{
				bottomActionMenu.Show();
			}
		}
	}

	void ConnectToEvents()
	{
		Profile.getInstance().activeSession.currentMap.ConnectToTimeEvents();
		SingletonTemplate<ObserverEngine>.instance.AddListener("IN_GAME_DAY_TIMER", this);
		// The listener is registered before AdvanceByDay runs. The flag is cleared before
		// advancing, so each flagged entry into the scene advances the timer by one day.
		if(Profile.getInstance().activeSession.dailyActionTaken)
		{
			Profile.getInstance().activeSession.dailyActionTaken = false;
			Profile.getInstance().activeSession.timer.AdvanceByDay();
		}
	}

	public void OnDestroy()
	{
		Profile.getInstance().Save(false);
	}

	public void Receive(ObserverEngine.ObserverMessage message)
	{
		if(message.key == "IN_GAME_TIMER_NEW_DAY" && (int) message.data[0] == 0)
		{
			Profile p = Profile.getInstance();
			GameSession s = p.activeSession;
			float percentage = s.captain.gameSkills.availableSkills[GameSkills.ECONOMICAL_SKILL_ID].getPercentageBasedOnLevelEffects();
			// Each cost is reduced by the economical skill percentage and then truncated by the
			// int cast: salary 10, crew 5 and percentage 0.2 give (int)(50 * 0.8) = 40.
			newWeekDisplay.Show(mapWindow.CheckForLoss, 
			(int) (s.getCrewSalary() * s.getPlayerShip().crew * (1.0f - percentage)), 
			(int) (s.getPlayerShip().maintenanceCost * (1.0f - percentage)), 
			(int) (s.getBaseMaintenance() * (1.0f - percentage)));
		}
	}
}
