/*
 * Tracks, for each player slot, whether input last came from mouse and keyboard or from a gamepad,
 * and announces each switch. Awake sizes the per-player arrays and binds each slot to its Rewired
 * player before registering the singleton. Update polls slot 0 every frame and shows or hides the
 * cursor. PollForControllerChange picks the active device family, and AssignNewControlType records
 * it and publishes a CHANGE_CONTROLLER message on the CONTROLLERS channel through ObserverEngine.
 */
using UnityEngine;
using TMPro;
using Rewired;

public class ControllerEngine : SingletonTemplate<ControllerEngine> {

	public enum CONTROL_TYPE {
		UNDETERMINED,
		MOUSE_AND_KEYBOARD,
		GAMEPAD
	}
	public enum GAMEPAD_TYPE {
		XBOX,
		PS4,
		SWITCH,
		OTHER
	}

	public CONTROL_TYPE[] activeControllerType { get; private set; }
	public GAMEPAD_TYPE[] activeGamepadType { get; private set; }

	public const int MAX_PLAYER_AMOUNT = 1;
	public const string CONTROLLER_CHANNEL = "CONTROLLERS";
	public const string CONTROLLER_CHANGE = "CHANGE_CONTROLLER";

	/// <summary>
	/// Used as keys into ObserverMessage.data: key 0 holds the CONTROL_TYPE and key 1 holds the
	/// GAMEPAD_TYPE.
	/// </summary>
	public int NEW_CONTROLLER_TYPE = 0;
	public int NEW_GAMEPAD_TYPE = 1;

	public Player[] players;

	private void Awake() {
		if (Screen.fullScreen) {
			Cursor.lockState = CursorLockMode.Confined;
		}
		else {
			Cursor.lockState = CursorLockMode.None;
		}
		activeControllerType = new CONTROL_TYPE[MAX_PLAYER_AMOUNT];
		activeGamepadType = new GAMEPAD_TYPE[MAX_PLAYER_AMOUNT];
		players = new Player[MAX_PLAYER_AMOUNT];
		for (int i = 0; i < activeControllerType.Length; i++) {
			activeControllerType[i] = CONTROL_TYPE.UNDETERMINED;
			players[i] = ReInput.players.GetPlayer(i);
			activeGamepadType[i] = GAMEPAD_TYPE.OTHER;
		}
		
		// Runs after the arrays exist; if this object is a duplicate, the base call destroys it.
		base.Awake();

	}

	private void Start() {
		DontDestroyOnLoad(gameObject);
	}
	void Update() {
		PollForControllerChange(0);
	}

	/// <summary>
	/// Mouse or keyboard buttons win over gamepad input in the same frame, and mouse movement alone
	/// changes nothing. A joystick this player already owns counts on any positive or negative
	/// button; with none owned, a pressed joystick may be claimed through AssignFreeController.
	/// </summary>
	public void PollForControllerChange(int pnum) {
		if (ReInput.controllers.Mouse.GetAnyButton()|| ReInput.controllers.Keyboard.GetAnyButton()) {
			AssignNewControlType(pnum, CONTROL_TYPE.MOUSE_AND_KEYBOARD);
			Cursor.visible = true;
		}
		else if (players[pnum].controllers.joystickCount > 0) {
			if (players[pnum].GetAnyButton() || players[pnum].GetAnyNegativeButton()) {
				Cursor.visible = false;
				AssignNewControlType(pnum, CONTROL_TYPE.GAMEPAD);
			}
		}
		else if (ReInput.controllers.Joysticks.Count > 0) {
			if (AssignFreeController(pnum)) {
				Cursor.visible = false;
				AssignNewControlType(pnum, CONTROL_TYPE.GAMEPAD);
			}
		}

	}

	public void AssignNewControlType(int pnum, CONTROL_TYPE newControlType) {
	
		// Returning on an unchanged type means a message goes out only on a real switch, not on
		// every frame a button is held.
		if (activeControllerType[pnum] == newControlType) {
			return;
		}
		Debug.Log("Changed controller to " + newControlType);
		activeControllerType[pnum] = newControlType;
		if (newControlType == CONTROL_TYPE.GAMEPAD) {
			// Every gamepad is recorded as XBOX; switching back to mouse and keyboard leaves the
			// gamepad type as it was.
			activeGamepadType[pnum] = GAMEPAD_TYPE.XBOX;
		}
		ObserverEngine.ObserverMessage msg = new ObserverEngine.ObserverMessage(CONTROLLER_CHANGE);
		msg.data[NEW_CONTROLLER_TYPE] = activeControllerType[pnum];
		msg.data[NEW_GAMEPAD_TYPE] = activeGamepadType[pnum];

		// SendGameMessage only logs a warning when nothing has registered on CONTROLLERS.
		SingletonTemplate<ObserverEngine>.instance.SendGameMessage(CONTROLLER_CHANNEL,msg);
	}

	/// <summary>
	/// Scans joysticks in order and acts on the first one with a button down: an unassigned one is
	/// given to this player and returns true, and one this player already owns also returns true. A
	/// pressed joystick owned by someone else is skipped and the scan goes on.
	/// </summary>
	public bool AssignFreeController(int pnum) {
		foreach (Joystick j in ReInput.controllers.Joysticks) {
			if (j.GetAnyButton()) {
				if (!ReInput.controllers.IsJoystickAssigned(j)) {
					ReInput.players.GetPlayer(pnum).controllers.AddController(j, true);
					return true;
				}
				else {
					if (players[pnum] != null && (players[pnum].controllers.ContainsController(j))) {
						return true;
					}
				}
			}
		}

		return false;
	}

}
