/*
 * Shows the button-prompt sprite for player pNum that matches the control type and gamepad type
 * recorded by ControllerEngine. Awake caches the Image before Start runs the first Refresh. Start
 * also subscribes to the "CONTROLLERS" channel of ObserverEngine, and every message received
 * re-runs Refresh, so the prompt follows device switches.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonPressTooltip : MonoBehaviour, ObserverEngine.ObserverListener
{
	public int pNum;
	Image img;
	public Sprite NormalTooltip, XBoxTooltip, SwitchTooltip;
	void Awake()
	{
		img = GetComponent<Image>();
	}
	// Start is called before the first frame update
	void Start()
    {
		SingletonTemplate<ObserverEngine>.instance.AddListener("CONTROLLERS", this);
		Refresh();
    }

	/// <summary>
	/// A missing sprite hides the image instead of leaving the previous sprite visible.
	/// </summary>
	void SetIfNotNull(Sprite sprite)
	{
		if (sprite == null)
		{
			img.enabled = false;
			return;
		}

		img.enabled = true;
		img.sprite = sprite;
	}
	void Refresh()
    {
		if (SingletonTemplate<ControllerEngine>.instance.activeControllerType[pNum] == ControllerEngine.CONTROL_TYPE.MOUSE_AND_KEYBOARD)
		{
			// MOUSE AND KEYBOARD
			SetIfNotNull(NormalTooltip);
		}
		else if(SingletonTemplate<ControllerEngine>.instance.activeControllerType[pNum] == ControllerEngine.CONTROL_TYPE.GAMEPAD)
		{
			// GAMEPAD
			switch(SingletonTemplate<ControllerEngine>.instance.activeGamepadType[pNum])
			{
				// Gamepad types other than XBOX and SWITCH match no case, so the image keeps its
				// previous sprite and enabled state.
				case ControllerEngine.GAMEPAD_TYPE.XBOX:
					// XBOX
					SetIfNotNull(XBoxTooltip);
					break;
				case ControllerEngine.GAMEPAD_TYPE.SWITCH:
					// SWITCH
					SetIfNotNull(SwitchTooltip);
					break;
			}
		}
        else
        {
			// Any control type that is neither mouse-and-keyboard nor gamepad hides the prompt.
			img.enabled = false;
		}
    }
	public void Receive(ObserverEngine.ObserverMessage message)
	{
		Refresh();
	}
}
