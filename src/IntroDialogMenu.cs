/*
 * Types a dialog body onto the screen one character at a time in Update, then enables the choice
 * menu and close button once the last character appears. Show resets the typing state and slides
 * the panel in. The confirm button, and any Close call made before the text is finished, shorten
 * the per-character delay instead of closing. Close slides the panel out and runs the caller's
 * callback only after the text has finished, and actionTaken keeps that from happening twice.
 */
using UnityEngine;
using Rewired;
using TMPro;

public class IntroDialogMenu : MonoBehaviour
{
    /// <summary>
    /// Off-screen offset used for both the slide-in and the slide-out.
    /// </summary>
    private static readonly Vector2 HiddenPos = new Vector2(0, -1024);

    public GamepadMultiRowMenu choiceMenu;
    public TextMeshProUGUI header;
    public TextMeshProUGUI message;
    public TextMeshProUGUI buttonMessage;
    public GameObject closeButton;

    private Player inputHandler;
    private MenuManager.OnActionCallback onClose;

    public BasicAnimation charAnimation;

    private string plannedText;
    /// <summary>
    /// Index of the next character of plannedText to append.
    /// </summary>
    private int activeSymbol;
    private float defaultCharDelay = 0.04f;
    private float charDelay;

    /// <summary>
    /// Accumulated seconds not yet spent on posting characters; it can go negative after
    /// punctuation.
    /// </summary>
    private float lastCharPostedTime;

    private bool actionTaken;

    public void Show(string headerMsg, string bodyMsg, string buttonMsg, MenuManager.OnActionCallback _onClose)
    {
        charDelay = defaultCharDelay;
        activeSymbol = 0;

        plannedText = bodyMsg;

        gameObject.SetActive(true);
        closeButton.SetActive(true);
        buttonMessage.text = buttonMsg;
        closeButton.SetActive(false);


        onClose = _onClose;

        inputHandler = ReInput.players.GetPlayer(0);
        actionTaken = false;

        Profile profile = Profile.getInstance();

        header.text = headerMsg;

        message.text = string.Empty;

        choiceMenu.selectionIndicator.transform.localScale = Vector3.zero;
        charAnimation.Restart();
        charAnimation.loop = true;
        MenuManager.OpenWithOverlay(gameObject, choiceMenu.gameObject, choiceMenu, HiddenPos, delegate ()
        {
            choiceMenu.interactable = false;
            choiceMenu.selectionIndicator.transform.localScale = Vector3.zero;
        }, new Vector2(0, -220), true);
    }

    public void SpeedUp()
    {
        // Each call quarters the delay, down to a floor of 0.001 s: from 0.04 s it goes to 0.01,
        // then 0.0025, then 0.001.
        charDelay = charDelay / 4;
        charDelay = Mathf.Max(charDelay, 0.001f);

        Debug.Log("Speed up? " + charDelay);
    }


    void Update()
    {
        if (!actionTaken)
        {
            if (inputHandler.GetButtonDown(PlayerInputAxes.GetYSpecialButtonName()))
            {
                Close();
            }
        }

        
        if( inputHandler.GetButtonDown(PlayerInputAxes.GetConfirmButtonName()))
        {
            SpeedUp();
        }

        if (activeSymbol < plannedText.Length)
        {
            // Uses scaled delta time, so typing halts while Time.timeScale is 0.
            lastCharPostedTime += Time.deltaTime;

            // Several characters can post in one frame when the delay is shorter than the frame
            // time; a 0.001 s delay at 60 fps posts about 16 per frame.
            while (lastCharPostedTime > charDelay && activeSymbol < plannedText.Length)
            {
                message.text = message.text + plannedText[activeSymbol];

                lastCharPostedTime -= charDelay;

                if (plannedText[activeSymbol] == '.' || plannedText[activeSymbol] == ',' || plannedText[activeSymbol] == '!')
                {
                    // Punctuation costs two extra delays, so the next character waits three in
                    // total: 0.12 s at the default 0.04 s.
                    lastCharPostedTime -= charDelay * 2.0f;
                }

                activeSymbol++;

                if (activeSymbol >= plannedText.Length)
                {
                    charAnimation.loop = false;
                    charAnimation.Stop();

                    choiceMenu.selectionIndicator.gameObject.SetActive(true);
                    choiceMenu.selectionIndicator.transform.localScale = Vector3.one;
                    choiceMenu.interactable = true;
                    choiceMenu.RefreshIndicator();

                    closeButton.SetActive(true);
                }
            }

        }
    }


    public void Close()
    {
        // Before the text is complete, a close request only speeds up the typing.
        if (!actionTaken && activeSymbol >= plannedText.Length)
        {
            choiceMenu.selectionIndicator.transform.localScale = Vector3.zero;
            choiceMenu.interactable = false;

            actionTaken = true;
            MenuManager.CloseWithOverlay(gameObject, choiceMenu.gameObject, choiceMenu, HiddenPos, onClose, 0.33f, true);
        }
        else
        {
            SpeedUp();
        }
    }
}
