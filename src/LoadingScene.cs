/*
 * Loads the main menu scene in the background while a progress bar fills, then waits for input
 * before switching. Awake sets the frame rate and cursor and lays out the parallax layers. Start
 * begins the load with activation held back. Update scales the bar, and once loading stalls at 0.9
 * it swaps the bar for a prompt panel. When a controller type is known, it fades to black and lets
 * the scene activate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour {

    AsyncOperation asyncLoad;
    public Image progressBarFront;
    public GameObject anyButtonPanel;
    public Canvas mainCanvas;
    public RectTransform referencePixel;

    private const float FILL_AMOUNT_DONE = 0.9F;

    public Texture2D gameCursor;

    public ParallaxBackground[] backgrounds;
    public ParallaxBackground[] cloudLayers;

    void Awake()
    {
        Application.targetFrameRate = 60;
        Cursor.SetCursor(gameCursor, Vector2.zero, CursorMode.ForceSoftware);

        for (int i = 0; i < backgrounds.Length; i++)
        {
            // Each background spans from minus half the screen width to half the width plus 150,
            // and from the top to the bottom of the orthographic view.
            backgrounds[i].Init(new Vector2(0.0F + (-Screen.width / 2), Camera.main.orthographicSize), new Vector2(150 + (Screen.width / 2), -Camera.main.orthographicSize));
        }

        // Every cloud layer gets the same world height, taken from the reference pixel, for both
        // of its points.
        Vector2 originPos = Camera.main.ScreenToWorldPoint(referencePixel.transform.position);
        for (int i = 0; i < cloudLayers.Length; i++)
        {
            cloudLayers[i].Init(new Vector2(0.0F + (-Screen.width / 2), originPos.y), new Vector2(150 + (Screen.width / 2), originPos.y));
        }
    }

    // Use this for initialization
    void Start () {
        asyncLoad = SceneManager.LoadSceneAsync("MainMenuScene");
        asyncLoad.allowSceneActivation = false;
    }

    /// <summary>
    /// Set once the fade starts, so the fade is not started again on later frames.
    /// </summary>
    bool loadInProgress = false;

    // Update is called once per frame
    void Update () {
        // A window narrower or shorter than 10 pixels is reset to 1280x720 windowed.
        if (Screen.width < 10 || Screen.height < 10)
        {
            Screen.SetResolution(1280, 720, false);
        }
        if (asyncLoad != null)
        {
            // Dividing by 0.9 rescales 0–0.9 to 0–1. For example, progress 0.45 fills half the
            // bar.
            progressBarFront.fillAmount = asyncLoad.progress / FILL_AMOUNT_DONE;
            if (sceneLoaded())
            {
                // This runs once, because hiding the bar's parent makes the bar inactive in the
                // hierarchy.
                if (progressBarFront.gameObject.activeInHierarchy)
                {
                    progressBarFront.transform.parent.gameObject.SetActive(false);
                    anyButtonPanel.gameObject.SetActive(true);
                }
                if (anyButtonPanel.gameObject.activeInHierarchy && ControllerEngine.instance.activeControllerType[0] != ControllerEngine.CONTROL_TYPE.UNDETERMINED && !loadInProgress)
                {
                    LoadingIndicator.Show();
                    anyButtonPanel.gameObject.SetActive(false);
                    loadInProgress = true;
                    Fader.instance.SetColor(Color.black);
                    Fader.instance.FadeNormalCallback(mainCanvas.transform as RectTransform, 0.0F, 1.0F, 1.0F, true, delegate ()
                    {
                        // The scene only switches after the fade completes, so the change happens
                        // behind a black screen.
                        asyncLoad.allowSceneActivation = true;
                    });
                }
            }
        }
    }

    private bool sceneLoaded()
    {
        return asyncLoad.progress >= FILL_AMOUNT_DONE; //Progress stops at 0.9F while scene activation is held back, so we'll have to deal with this
    }

    void OnDestroy()
    {
        // Hides the indicator that was shown when the fade began.
        LoadingIndicator.Hide();
    }

}
