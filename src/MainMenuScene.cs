/*
 * Drives the title screen. It connects the profile settings to music, shows the early-access panel
 * once per process, then opens the main menu. Menu changes chain MenuManager calls: the old menu
 * closes, and in its callback the next one opens. Each menu's selection indicator stays hidden
 * until its open callback shows and refreshes it. Hovering main-menu rows shifts the
 * verticalAdjustableElements as a parallax. Starting a session either opens session selection or
 * builds a first 6×6 map and loads MapScene behind a fade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class MainMenuScene : MonoBehaviour
{
    public GamepadMultiRowMenu earlyAccessMenu;
    public GamepadMultiRowMenu mainMenu;
    public GamepadMultiRowMenu sessionSelectionMenu;
    public GamepadMultiRowMenu settingsMenu;
    /// <summary>
    /// Element 0 is slid in SelectSession and moved back in BackToMainMenu, where elements 1 and 2
    /// are reordered, so those paths use at least three entries.
    /// </summary>
    public SamePositionRandomFloat[] verticalAdjustableElements;
    /// <summary>
    /// Set in Awake; the last MainMenuScene to wake owns it.
    /// </summary>
    public static MainMenuScene instance;
    
    public Canvas mainCanvas;
    public float maxAdjustment = 20f;

    /// <summary>
    /// Static, so it keeps its value across scene reloads; only the first Start in a process shows
    /// the early-access menu.
    /// </summary>
    public static bool firstLaunch = true;

    private int prevIndex;

    /// <summary>
    /// Passed as the extra position argument to every OpenWithOverlay call for the main menu.
    /// </summary>
    private static Vector2 MAIN_MENU_POS = new Vector2(300f, -130f);

    private const float MAIN_MENU_X = 300f;
    private const float MAIN_MENU_Y = -130f;
    
    /// <summary>
    /// Seconds for the element 0 slide; sibling reordering happens at half this time.
    /// </summary>
    private const float SHIP_ADJUST_TIME = 0.85f;

    public void Adjust(int index, int maxIndex)
    {
        for (int n = 0; n < verticalAdjustableElements.Length; n++)
        {
            // Later array entries move further, for a parallax. With 3 elements and index 2, the
            // offsets are −20/3, −40/3 and −20 over 0.25 s; the integer product is cast to float
            // before dividing by Length.
            verticalAdjustableElements[n].AdjustBasePosBy(0f,(float)((-index)*10*(n+1))/verticalAdjustableElements.Length, .25f);
        }
        prevIndex = index;
    }

    private void Update()
    {

    }

    private void Awake()
    {
        // Hides any loading indicator left over from the previous scene.
        LoadingIndicator.Hide();
        
        Debug.Log("Resolution: " + Screen.currentResolution.width + ":"+ Screen.currentResolution.height);
        //refernce this class as the instance
        instance = this;

        // The indicator stays hidden until OpenMenu's completion callback restores it.
        mainMenu.selectionIndicator.gameObject.SetActive(false);
        
    }

	void Start ()
    {
        // Must precede PlayMusic, which reads the connected interface's music settings.
        MusicHandler.currentHandler.Connect(Profile.getInstance().settings);

        MusicHandler.currentHandler.PlayMusic(MusicHolder.instance.mainmenuSoundtrack);
        
        if (firstLaunch)
        {
            firstLaunch = false;
            // The close callback is empty; CloseEAMenu performs the close and then opens the main
            // menu.
            MenuManager.OpenWithOverlay(earlyAccessMenu.transform.parent.gameObject, 
                earlyAccessMenu.gameObject, earlyAccessMenu, new Vector2(0f, -1500f)
                , delegate
                {
                    
                });
        }
        else
            OpenMenu();
    }

    public void CloseEAMenu()
    {
        MenuManager.CloseWithOverlay(earlyAccessMenu.transform.parent.gameObject,
            earlyAccessMenu.gameObject, earlyAccessMenu, new Vector2(0f, -1500f)
            , delegate
            {
                OpenMenu();
            });
    }

    public void OpenMenu()
    {
        // Arguments are the overlay, the container to slide, the menu, the start offset, the
        // completion callback and the final position.
        MenuManager.OpenWithOverlay(mainMenu.gameObject, mainMenu.transform.GetChild(0).gameObject, mainMenu, new Vector2(300f, -1500f)
            , delegate
            {
                mainMenu.selectionIndicator.transform.localScale = Vector3.one;
                mainMenu.RefreshIndicator();
                mainMenu.RepositionIndicator();
            }, MAIN_MENU_POS);
        // The indicator is scaled to zero rather than deactivated until the open completes; the
        // callback sets scale back to one and repositions it.
        mainMenu.selectionIndicator.transform.localScale = Vector3.zero;

        // The three rows in column 0 report hover through ButtonSelected, whose y argument drives
        // Adjust.
        mainMenu.GetButtonObject(0, 0).GetComponent<MultirowMenuButton>().buttonHovered = new MultirowMenuButton.ButtonPressed(ButtonSelected);
        mainMenu.GetButtonObject(0, 1).GetComponent<MultirowMenuButton>().buttonHovered = new MultirowMenuButton.ButtonPressed(ButtonSelected);
        mainMenu.GetButtonObject(0, 2).GetComponent<MultirowMenuButton>().buttonHovered = new MultirowMenuButton.ButtonPressed(ButtonSelected);
    }

    public void ButtonSelected(int x, int y)
    {
        Adjust(y, 2);
    }
    
    public void ExitGame()
    {
        // The profile is saved before quitting.
        Profile.getInstance().Save(true);
        MusicHolder.instance.PlayButtonConfirm();
        Profile.Quit();
    }
    
    public void SelectSession()
    {
        MusicHolder.instance.PlayButtonConfirm();
        // Slides element 0 240 units to the right over SHIP_ADJUST_TIME while the main menu
        // closes.
        verticalAdjustableElements[0].AdjustBasePosBy(240f, 0f, SHIP_ADJUST_TIME);

        //move to the same position as the other adjustable element that is behind
        DOTween.Sequence().AppendInterval(SHIP_ADJUST_TIME/2f).OnComplete(() =>
        {
            // Halfway through the slide, element 0 becomes the last sibling, so it draws over the
            // other elements.
            verticalAdjustableElements[0].transform.SetAsLastSibling();
        });

        MenuManager.CloseWithOverlay(mainMenu.gameObject, mainMenu.transform.GetChild(0).gameObject, mainMenu, new Vector2(300f, -1500f)
        , delegate 
        {
            // After the first game has started, the session selection menu is offered instead of
            // starting a game directly.
            if(Profile.getInstance().startedFirstGame)
            {
                MenuManager.OpenWithOverlay(sessionSelectionMenu.transform.parent.gameObject, sessionSelectionMenu.transform.GetChild(0).gameObject, sessionSelectionMenu, new Vector2(0f, -1500f)
                , delegate
                {
                    sessionSelectionMenu.selectionIndicator.gameObject.SetActive(true);
                    sessionSelectionMenu.RefreshIndicator();
                });
                // Runs right after the open call, before its callback, so the indicator is hidden
                // while the menu slides in.
                sessionSelectionMenu.selectionIndicator.gameObject.SetActive(false);
            }
            else
            {
                // Set first, so a later visit to this screen takes the session selection branch.
                Profile.getInstance().startedFirstGame = true;
                MusicHolder.instance.PlayButtonConfirm();
                
                // The first session gets a 6×6 generated map with a BuildLighthouseWincondition(5)
                // win condition.
                GameMap.MapSettings mapSettings = new GameMap.MapSettings();
                mapSettings.wincondition = new BuildLighthouseWincondition(5);
                Profile.getInstance().PrepareNewSession(0, true);
                Profile.getInstance().activeSession.AssignMap(MapGenerator.Generate(6, 6, mapSettings));
                Profile.getInstance().activeSession.gameStarted = true;
                LoadingIndicator.Show(TranslationHandler.Translate("loading"));
                
                SingletonTemplate<Fader>.instance.SetColor(Color.black);
                MusicHandler.currentHandler.FadeOutMusic();
                // Fades the black fader from 0 to 1 over one second over the canvas, then loads
                // MapScene asynchronously.
                SingletonTemplate<Fader>.instance.FadeNormalCallback(mainCanvas.transform as RectTransform, 0f, 1f, 1f, true, delegate
                {
                    SceneManager.LoadSceneAsync("MapScene");
                });
            }
        });
    }

    public void OpenSettings()
    {
        MusicHolder.instance.PlayButtonConfirm();
        MenuManager.CloseWithOverlay(mainMenu.gameObject, mainMenu.transform.GetChild(0).gameObject, mainMenu, new Vector2(300f, -1500f)
            , delegate
            {
                MenuManager.OpenWithOverlay(settingsMenu.gameObject, settingsMenu.transform.GetChild(0).gameObject, settingsMenu, new Vector2(0f, -1500f)
                    , delegate
                    {
                        settingsMenu.selectionIndicator.gameObject.SetActive(true);
                        // The settings menu gets CloseSettings as its close action only after it
                        // has fully opened.
                        settingsMenu.GetComponent<SettingsMenu>().Init(CloseSettings);
                        settingsMenu.RefreshIndicator();
                    });
                settingsMenu.selectionIndicator.gameObject.SetActive(false);
            });
    }

    public void CloseSettings()
    {
        MusicHolder.instance.PlayButtonConfirm();
        // Settings did not move element 0, so there is nothing to revert.
        BackToMainMenu(settingsMenu.gameObject, settingsMenu.transform.GetChild(0).gameObject, settingsMenu, false);
    }

    public void BackToMainMenu(GameObject closedMenuOverlay, GameObject menuContainer, GamepadMultiRowMenu closedMenu, bool revertShip)
    {
        if (revertShip)
        {
            // Moves element 0 with zero offsets over SHIP_ADJUST_TIME, then at half time puts
            // elements 1 and 2 back above it.
            verticalAdjustableElements[0].AdjustBasePosBy(0, 0, SHIP_ADJUST_TIME);

            //move to the same position as the other adjustable element that is behind
            DOTween.Sequence().AppendInterval(SHIP_ADJUST_TIME/2f).OnComplete(() =>
            {
                verticalAdjustableElements[1].transform.SetAsLastSibling();
                verticalAdjustableElements[2].transform.SetAsLastSibling();
            });
        }

        // The closed menu slides out first; the main menu opens in its completion callback, and
        // its indicator is hidden until that open finishes.
        MenuManager.CloseWithOverlay(closedMenuOverlay, menuContainer, closedMenu, new Vector2(0f, -1500f)
        , delegate
        {
            MenuManager.OpenWithOverlay(mainMenu.gameObject, mainMenu.transform.GetChild(0).gameObject, mainMenu, new Vector2(300f, -1500f)
                , delegate
                {
                    mainMenu.selectionIndicator.gameObject.SetActive(true);
                    mainMenu.RefreshIndicator();
                }, MAIN_MENU_POS);
            mainMenu.selectionIndicator.gameObject.SetActive(false);
        });
    }

    public void OpenDiscord()
    {
        Application.OpenURL("https://discordapp.com/invite/exampleinvite");
    }

    public void OpenYoutube()
    {
        Application.OpenURL("https://www.youtube.com/c/ExampleStudio");
    }

    public void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/ExampleStudio");
    }

}
