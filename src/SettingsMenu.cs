/*
 * Binds the settings screen to the profile's settings: volume sliders, fullscreen, screen
 * resolution and a two-step full data reset. Awake builds a list of distinct width and height
 * pairs from the display modes. OnEnable caches the profile and fills the volume and resolution
 * controls through RefreshSettings. A chosen resolution is only previewed until ApplyResolution
 * writes it to the settings and the screen. Close saves the profile and calls the callback given
 * to Init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using TMPro;

public class SettingsMenu : MonoBehaviour
{
	[HideInInspector] public bool isOpen = false;
	[HideInInspector] public bool isSubOpen = false;

	public Slider soundSlider;
	public TextMeshProUGUI soundText;
	
	public Slider musicSlider;
	public TextMeshProUGUI musicText;

	public Slider resolutionSlider;

	public Text dialogDurationText;
	public Slider dialogDurationSlider;

	public Text vibration1Text;
	public Slider vibration1Slider;

	public Text vibration2Text;
	public Slider vibration2Slider;

	public Button resolutionButton;

	public delegate void OnClose();
	public OnClose closeCall;

	Resolution[] resolutions;
	/// <summary>
	/// Raw list from Screen.resolutions; resolutions keeps one entry for each run of consecutive
	/// entries with the same width and height.
	/// </summary>
	Resolution[] availableResolutions;
	public TextMeshProUGUI selectedResolutionText;
	[HideInInspector] public int selectedResolutionIndex = 0;

	public Text screenshakeText;
	public CreditsMenu credits;

	public Text settingsTitle;

	Profile profile;

	const int GRAPHICS_SETTING_INDEX = 2;

	int pnum = 0;

	public Text fullscreenText;

	void Awake()
	{
		availableResolutions = Screen.resolutions;
		int resolutionCount = 1;
		// A size is counted only when it differs from the entry before it, so 1280x720, 1280x720,
		// 1920x1080 gives a count of 2.
		for(int i = 1; i < availableResolutions.Length; ++i)
		{
			if(availableResolutions[i].width != availableResolutions[i - 1].width ||
			   availableResolutions[i].height != availableResolutions[i - 1].height)
			{
				++resolutionCount;
			}
		}
		
		resolutions = new Resolution[resolutionCount];
		// Index 0 is copied unconditionally because both comparison loops start at 1.
		resolutions[0] = availableResolutions[0];
		int curResolutionIndex = 1;
		for(int i = 1; i < availableResolutions.Length; ++i)
		{
			if(availableResolutions[i].width != availableResolutions[i - 1].width ||
			   availableResolutions[i].height != availableResolutions[i - 1].height)
			{
				resolutions[curResolutionIndex] = availableResolutions[i];
				++curResolutionIndex;
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Init(OnClose _closeCall)
	{
		closeCall = _closeCall;
	}

	public void Close()
	{
		Profile.getInstance().Save(false);
		// closeCall stays null if Init was never called.
		if(closeCall != null)
		{
			closeCall();
		}
	}

	void ReEnableSettings()
	{
	}

	public void ConfirmFullDataReset()
	{
		// The reset takes two dialogs: this one passes ReallyConfirmReset and the next one passes
		// DoFullReset, each after ReEnableSettings, in the same order as the button labels.
		ModalMenu.currentMenu.Show(TranslationHandler.Translate("full_reset_confirmation"), TranslationHandler.Translate("reset_no"), TranslationHandler.Translate("reset_yes"), ReEnableSettings, ReallyConfirmReset);
		
	}

	public void ReallyConfirmReset()
	{
		ModalMenu.currentMenu.Show(TranslationHandler.Translate("full_reset_confirmation_really"), TranslationHandler.Translate("reset_no_really"), TranslationHandler.Translate("reset_yes_really"), ReEnableSettings, DoFullReset);
	}

	void DoFullReset()
	{
		Profile.getInstance().Reset();
		// Saving right after Reset writes the cleared profile before the main menu scene loads.
		Profile.getInstance().Save(false);

		SceneManager.LoadScene("MainMenuScene");
	}

	public void ToggleFullscreen()
	{
		MusicHolder.instance.PlayButtonConfirm();
		profile.settings.fullScreenMode = !profile.settings.fullScreenMode;
		Screen.fullScreen = profile.settings.fullScreenMode;
		if(profile.settings.fullScreenMode)
		{
			// Confined keeps the cursor inside the game window while the game is fullscreen.
			Cursor.lockState = CursorLockMode.Confined;
		}
		else
		{
			Cursor.lockState = CursorLockMode.None;
		}
	}

	public void ChangeSoundVolume()
	{
		profile.settings.soundVolume = soundSlider.value;
		MusicHandler.RefreshMusicSounds();
		MusicHolder.instance.PlayButtonConfirm();
		// RefreshSettings also reloads the resolution choice from the saved settings and disables
		// the apply button, so a volume change discards a resolution pick that was not applied.
		RefreshSettings();
	}

	public void ChangeMusicVolume()
	{
		profile.settings.musicVolume = musicSlider.value;
		MusicHandler.RefreshMusicSounds();
		MusicHolder.instance.PlayButtonConfirm();
		RefreshSettings();
	}

	public void LowerResolution()
	{
		resolutionButton.interactable = true;
		if(selectedResolutionIndex > 0)
		{
			--selectedResolutionIndex;
		}
		else
		{
			// Wraps around: with three sizes, lowering from index 0 selects index 2.
			// IncreaseResolution wraps the other way.
			selectedResolutionIndex = resolutions.Length - 1;
		}
		RefreshResolutionOptions();
	}

	public void IncreaseResolution()
	{
		resolutionButton.interactable = true;
		++selectedResolutionIndex;
		if(selectedResolutionIndex >= resolutions.Length)
		{
			selectedResolutionIndex = 0;
		}
		RefreshResolutionOptions();
	}

	public void ChangeResolution()
	{
		resolutionButton.interactable = true;
		// RefreshSettings sets the slider range to 0 through resolutions.Length - 1, so the
		// truncated value is a valid index.
		selectedResolutionIndex = (int) resolutionSlider.value;
		RefreshResolutionOptions();
		MusicHolder.instance.PlayButtonConfirm();
	}

	public void RefreshResolutionOptions()
	{
		selectedResolutionText.text = resolutions[selectedResolutionIndex].width + "x" + resolutions[selectedResolutionIndex].height;
	}

	public void ApplyResolution()
	{
		// Stays disabled until another size is chosen, because the current choice now matches the
		// saved setting.
		resolutionButton.interactable = false;
		profile.settings.screenW = resolutions[selectedResolutionIndex].width;
		profile.settings.screenH = resolutions[selectedResolutionIndex].height;
		Screen.SetResolution(profile.settings.screenW, profile.settings.screenH, profile.settings.fullScreenMode);
		MusicHolder.instance.PlayButtonConfirm();
	}

	public void RefreshSettings()
	{
		isSubOpen = true;
		soundSlider.value = profile.settings.soundVolume;
		// The translated text receives a whole percentage, so a volume of 0.756 shows 76.
		soundText.text = string.Format(TranslationHandler.Translate("sound_volume"), (Mathf.RoundToInt(profile.settings.soundVolume * 100.0f)).ToString());
		
		musicSlider.value = profile.settings.musicVolume;
		musicText.text = string.Format(TranslationHandler.Translate("music_volume"), (Mathf.RoundToInt(profile.settings.musicVolume * 100.0f)).ToString());
		
		// Falls back to index 0 when the saved width and height match none of the listed sizes.
		selectedResolutionIndex = 0;
		for(int i = 0; i < resolutions.Length; ++i)
		{
			if(resolutions[i].width == profile.settings.screenW && resolutions[i].height == profile.settings.screenH)
			{
				selectedResolutionIndex = i;
				break;
			}
		}
		resolutionSlider.maxValue = resolutions.Length - 1;
		resolutionSlider.value = selectedResolutionIndex;
		resolutionButton.interactable = false;
		RefreshResolutionOptions();
	}

	public void OnEnable()
	{
		// profile must be set here before RefreshSettings and the other handlers read it.
		profile = Profile.getInstance();
		RefreshSettings();
	}
}
