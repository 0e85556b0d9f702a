/*
 * These tests exercise the settings menu opened from the main menu. Volume sliders take effect
 * when their change handlers run and are saved on close. The resolution picker only previews a
 * choice until it is applied to both the screen and the stored settings. Fullscreen toggles the
 * cursor confinement, and a full data reset needs two answers. OpenSettings opens the menu and
 * waits until it takes input before the tests touch it.
 */
using UnityEngine;
using Xunit;

public class SettingsTests
{
    private static SettingsMenu OpenSettings(MainMenuScene scene)
    {
        scene.OpenSettings();
        Assert.True(EngineLoop.RunUntil(() => MenuScenes.IsOpen(scene.settingsMenu), 120));
        return MenuScenes.settings;
    }

    [Fact]
    public void VolumesChangedInSettingsAreAppliedAndSavedWhenTheMenuCloses()
    {
        TestHost.Fresh();
        MainMenuScene scene = MenuScenes.OpenMainMenu();
        SettingsMenu menu = OpenSettings(scene);
        Assert.Equal(1f, menu.soundSlider.value);
        // The default sound volume of 1 appears as 100 in the translated label.
        Assert.Equal(string.Format(TranslationHandler.Translate("sound_volume"), 100), menu.soundText.text);

        // Each slider change is followed by its handler call, and the handler is what applies the
        // value.
        menu.soundSlider.value = 0f;
        menu.ChangeSoundVolume();
        menu.musicSlider.value = 0.4f;
        menu.ChangeMusicVolume();
        Assert.Equal(string.Format(TranslationHandler.Translate("music_volume"), 40), menu.musicText.text);
        Assert.Equal(0.4f, MusicHandler.currentHandler.musicSource.volume);
        // A sound volume of 0 mutes every sfx source.
        Assert.All(MusicHandler.currentHandler.sfxSource, s => Assert.True(s.mute));

        menu.Close();
        Assert.True(EngineLoop.RunUntil(Host.MainMenuOpen, 120));
        // After the profile is forgotten, getInstance reads it back, so these values prove that
        // Close saved them.
        TestHost.ForgetProfile();
        Assert.Equal(0f, Profile.getInstance().settings.soundVolume);
        Assert.Equal(0.4f, Profile.getInstance().settings.musicVolume);
    }

    [Fact]
    public void ResolutionChoiceWrapsBothWaysAndApplyingItOrFullscreenSetsScreenAndSettings()
    {
        TestHost.Fresh();
        SettingsMenu menu = OpenSettings(MenuScenes.OpenMainMenu());
        Settings settings = Profile.getInstance().settings;
        try
        {
            Assert.Equal("1280x720", menu.selectedResolutionText.text);
            Assert.False(menu.resolutionButton.interactable);
            // The list wraps: lowering from 1280x720 gives 1920x1080. Raising twice passes through
            // 1280x720 again and reaches 1600x900.
            menu.LowerResolution();
            Assert.Equal("1920x1080", menu.selectedResolutionText.text);
            Assert.True(menu.resolutionButton.interactable);
            menu.IncreaseResolution();
            menu.IncreaseResolution();
            Assert.Equal("1600x900", menu.selectedResolutionText.text);
            // Picking a resolution does not touch the stored settings, and the apply button is
            // enabled only while the pick differs from the applied one.
            Assert.Equal(1280, settings.screenW);

            menu.ApplyResolution();
            Assert.False(menu.resolutionButton.interactable);
            Assert.Equal((1600, 900), (settings.screenW, settings.screenH));
            Assert.Equal((1600, 900), (Screen.width, Screen.height));
            menu.resolutionSlider.value = 2;
            menu.ChangeResolution();
            Assert.Equal("1920x1080", menu.selectedResolutionText.text);
            // RefreshSettings drops the unapplied slider pick and shows the applied 1600x900
            // again.
            menu.RefreshSettings();
            Assert.Equal("1600x900", menu.selectedResolutionText.text);

            menu.ToggleFullscreen();
            Assert.True(settings.fullScreenMode);
            Assert.True(Screen.fullScreen);
            // Fullscreen confines the cursor, and windowed mode frees it.
            Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
            menu.ToggleFullscreen();
            Assert.False(Screen.fullScreen);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
        }
        finally
        {
            // The screen is restored so that later tests start at 1280x720 whatever assert failed.
            Screen.SetResolution(1280, 720, false);
        }
    }

    [Fact]
    public void FullResetNeedsTwoConfirmationsThenErasesSettingsAndSlotsAndReloadsTheMainMenu()
    {
        TestHost.Fresh();
        SettingsMenu menu = OpenSettings(MenuScenes.OpenMainMenu());
        Profile p = Profile.getInstance();
        p.settings.soundVolume = 0.3f;
        p.sessions[1].gameStarted = true;

        // The first dialog's confirm button is "no".
        menu.ConfirmFullDataReset();
        Assert.Equal(TranslationHandler.Translate("full_reset_confirmation"), MenuScenes.modal.desc.text);
        MenuScenes.WaitForModal();
        // Return confirms the first dialog, and its confirm means no, so the started slot
        // survives.
        EngineLoop.PressReturn();
        EngineLoop.RunFrames(30);
        Assert.True(p.sessions[1].gameStarted);

        menu.ConfirmFullDataReset();
        MenuScenes.WaitForModal();
        // Cancel is the yes answer in both reset dialogs.
        MenuScenes.modal.Cancel();
        Assert.Equal(TranslationHandler.Translate("full_reset_confirmation_really"), MenuScenes.modal.desc.text);
        MenuScenes.WaitForModal();
        MenuScenes.modal.Cancel();

        TestHost.ForgetProfile();
        // After the reload, the sound volume is back to 1 and the slot is unstarted, so both the
        // settings and the slots were erased and saved.
        Assert.Equal(1f, Profile.getInstance().settings.soundVolume);
        Assert.False(Profile.getInstance().sessions[1].gameStarted);
        Assert.True(EngineLoop.RunUntil(() => MenuScenes.SceneIs("MainMenuScene"), 10));
    }
}
