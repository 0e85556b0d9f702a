/*
 * Yes/no dialog that registers with MenuManager when shown and reacts to player 0's confirm and
 * cancel buttons or to direct calls. Show stores the two callbacks. MenuEnable, part of the
 * MenuManager.Menu interface, sets available after 0.4 seconds. Confirm or Cancel clears
 * available, closes the dialog and then runs the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using DG.Tweening;
using Rewired;

public class ModalMenu : MonoBehaviour, MenuManager.Menu {
	public delegate void OnButtonPress();
	public static ModalMenu currentMenu;
	Player inputHandler;
	public Button yesButton;
	public Button noButton;
	public RectTransform dialogMenu;
	OnButtonPress yesBtnPressed;
	OnButtonPress noBtnPressed;
	public TextMeshProUGUI desc;
	public TextMeshProUGUI yesText;
	public TextMeshProUGUI noText;
	/// <summary>
	/// Guards Confirm and Cancel: a press before the delay ends is ignored, and a second press
	/// after closing is dropped.
	/// </summary>
	bool available;
    public bool interactable = true;
    public bool setAsCurrent = true;

	public void Show(string _text, string _yesBtnText, string _noBtnText, OnButtonPress yesBtn, OnButtonPress noBtn = null){
        gameObject.SetActive(true);
        MenuManager.AttemptOpen(this, false);

		if (desc != null) desc.text = _text;

		if (yesText != null) yesText.text = _yesBtnText; 
		if (noText != null) noText.text = _noBtnText;

		yesBtnPressed = yesBtn;
		// noBtn defaults to null, in which case Cancel only closes the dialog.
		noBtnPressed = noBtn;
	}

    public string GetId() {
        return gameObject.name;
    }

	public void MenuDisable(bool minimizing) {
        if (!minimizing) {
            gameObject.SetActive(false);
        }
    }

    public void MenuEnable(bool reopening) {
        gameObject.SetActive(true);
        DOTween.Sequence().AppendInterval(0.4f).OnComplete(() => {
            available = true;
        });
    }

    void Awake() {
        // always should be marked for generalized functionality
        if (setAsCurrent) {
            // If several ModalMenu instances have setAsCurrent, currentMenu points at whichever
            // ran Awake last.
            currentMenu = this;
        }
        inputHandler = ReInput.players.GetPlayer(0);
		gameObject.SetActive(false);
	}

	void Start () {
        // moved logic to Awake - start is too slow to provide concurrenct modals
	}

	void Update(){
		if (available) {
            if (inputHandler.GetButtonDown(PlayerInputAxes.GetConfirmButtonName(0))) {
                Confirm();
            }
            else if (inputHandler.GetButtonDown(PlayerInputAxes.GetCancelButtonName())) {
                Cancel();
            }
        }
    }

    public void Confirm() {
        if (available == false) {
            return;
        }
        available = false;
        MusicHolder.instance.PlayButtonConfirm();
        MenuManager.AttemptClose(this);
        // The object is deactivated before the callback runs, so a callback can show this dialog
        // again with new callbacks.
        gameObject.SetActive(false);

        if (yesBtnPressed != null) yesBtnPressed();
    }

    public void Cancel() {
        if (available == false) {
            return;
        }
        available = false;
        MusicHolder.instance.PlayButtonCancel();
        MenuManager.AttemptClose(this);
        gameObject.SetActive(false);

        if (noBtnPressed != null) noBtnPressed();
    }

    public void SetInteractable(bool isInteractable) {
        interactable = isInteractable;
    }
}
