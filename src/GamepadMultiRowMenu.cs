/*
 * Drives a grid of Selectables, held as rows, with a Rewired player's movement axes and buttons.
 * It tracks the selected cell in indexX and indexY and moves a selection indicator over that cell.
 * Update counts down the repeat delays and calls GoUp, GoDown, GoLeft or GoRight. These either
 * step a slider or move the index, wrapping or clamping it, and then RepositionIndicator selects
 * the element and places the indicator. Input is read only while interactable is true, which
 * Update sets one frame after TurnOn raises turnOn. MenuManager reaches the menu through
 * MenuEnable and MenuDisable. MultirowMenuButton components learn their grid coordinates from this
 * class and report pointer hovers back through SelectedByMouse.
 */
using System;
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class GamepadMultiRowMenu : MonoBehaviour, MenuManager.Menu
{
    public int pNum;
    /// <summary>
    /// Number of frames left in which Update calls RepositionIndicator again; OnEnable sets it to 2
    /// and RefreshIndicator to 1.
    /// </summary>
    private int reposition = 2;
    [System.Serializable]
    public class ButtonRow
    {
        public Selectable[] buttons;
        public ButtonRow()
        {
            buttons = new Selectable[0];
        }
    } 
    private enum AXIS_ID
    {
        RIGHT = 0,
        LEFT,
        UP,
        DOWN,
        NONE
    };
    public bool hideIndicatorOnDisable = true;
    public bool allowMouseSelection = true;
    public bool resetChoiceOnEnable = true;
    /// <summary>
    /// TurnOn uses this when a menu is reopened, and resetChoiceOnEnable when it is opened fresh.
    /// </summary>
    public bool resetChoiceOnReopen;
    public UnityEvent onleftButton, onRightButton, onUpButton, onDownButton, onRightBorderReached, onLeftBorderReached, onTopBorderReached, onBottomBorderReached, onPauseButton, onCancelButton, onYButton, onTravelButton;
    public bool strictDirectionControls;
    public bool circular = true;
    [HideInInspector]
    public bool interactable;
    [HideInInspector]
    public bool turnOn;
    Player inputHandler;
    bool initialized;
    public bool hideOnMinimize = true, hideOnTurnOff = true;

    public Text title; 
    public ButtonRow[] rows;
    int indexX, indexY;
    public RectTransform selectionIndicator;

    float buttonPressDelay;
    const float BUTTON_SENSITIVITY_DELAY = 0.25f;
    /// <summary>
    /// Seconds left before the stick can move the selection again on each axis; every move resets
    /// the value to ARROW_PRESS_DELAY.
    /// </summary>
    float xArrowPressDelay, yArrowPressDelay;
    public float ARROW_PRESS_DELAY = 0.25f;
    const float SLIDER_SENSITIVITY_DELAY = 0.2f;

    public int GetXIndex()
    {
        return indexX;
    }

    public int GetYIndex()
    {
        return indexY;
    }

    /// <summary>
    /// Decrements the column and clamps it at 0, without moving the indicator.
    /// </summary>
    public void ReduceIndex()
    {
        indexX--;
        if (indexX < 0)
        {
            indexX = 0;
        }
    }
    /// <summary>
    /// Returns with no change when the current row is missing or empty, or the column is past its
    /// end. When the menu is not interactable it hides the indicator. Otherwise it selects the
    /// element, then resizes the indicator to the element's width through Selector.Adjust and moves
    /// it to the element's world position.
    /// </summary>
    public void RepositionIndicator()
    {
        if (rows == null || rows.Length <= indexY || rows[indexY].buttons.Length <= 0)
        {
            return;
        }
        if(interactable == false)
        {
            if (selectionIndicator != null)
            {
                selectionIndicator.gameObject.SetActive(false);
            }
            return;
        }

        if (rows[indexY].buttons.Length <= indexX || rows[indexY].buttons[indexX] == null)
        {
            return;
        }
        if (selectionIndicator != null)
        {
            selectionIndicator.gameObject.SetActive(true);
        }
        rows[indexY].buttons[indexX].Select();
        if (selectionIndicator != null)
        {
            if(!selectionIndicator.gameObject.activeInHierarchy)
            {
                selectionIndicator.gameObject.SetActive(true);
            }
            
            selectionIndicator.GetComponent<Selector>().Adjust((rows[indexY].buttons[indexX].transform as RectTransform).sizeDelta.x, rows[indexY].buttons[indexX].gameObject);
            selectionIndicator.position = (rows[indexY].buttons[indexX].transform as RectTransform).position;
        }
    }

    /// <summary>
    /// Every enable clears interactable, so input waits for TurnOn. Buttons are wired to their
    /// coordinates only on the first enable; buttons added later get their coordinates in Add.
    /// </summary>
    void OnEnable()
    {
        interactable = false;
        inputHandler = ReInput.players.GetPlayer(pNum);
        reposition = 2;
        if (!initialized)
        {
            initialized = true;
            for (int i = 0; i < rows.Length; i++)
            {
                for (int j = 0; j < rows[i].buttons.Length; j++)
                {
                    MultirowMenuButton mmb = rows[i].buttons[j].GetComponent<MultirowMenuButton>();
                    if (mmb != null)
                    {
                        mmb.parentMenu = this;
                        mmb.x = j;
                        mmb.y = i;
                    }

                }
            }
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(reposition > 0)
        {
            RepositionIndicator();
            reposition -= 1;
        }

        // A pending turnOn is consumed here, but the method still returns, so input is first read
        // on the following frame.
        if (!interactable)
        {
            if (turnOn)
            {
                turnOn = false;
                interactable = true;
                RepositionIndicator();
            }
            
            return;
        }
        // Unscaled time keeps the delays counting down when Time.timeScale is 0.
        buttonPressDelay -= Time.unscaledDeltaTime;
        xArrowPressDelay -= Time.unscaledDeltaTime;
        yArrowPressDelay -= Time.unscaledDeltaTime;
        float yaxis = inputHandler.GetAxis(PlayerInputAxes.GetVMovementAxis());
        float xaxis = inputHandler.GetAxis(PlayerInputAxes.GetHMovementAxis());
        // In strict mode, a diagonal push beyond the dead zone on both axes is discarded entirely.
        if (strictDirectionControls && (Mathf.Abs(xaxis) > PlayerInputAxes.DEAD_ZONE) && (Mathf.Abs(yaxis) > PlayerInputAxes.DEAD_ZONE))
        {

            yaxis = 0;
            xaxis = 0;
        }
        if (yaxis > PlayerInputAxes.DEAD_ZONE)
        {
            if (yArrowPressDelay <= 0)
            {
                GoUp();
            }

        }
        else if (yaxis < -PlayerInputAxes.DEAD_ZONE)
        {
            if (yArrowPressDelay <= 0)
            {
                GoDown();
            }

        }
        else
        {

            // With the stick released, each frame removes an extra half delay. With the default
            // 0.25, two idle frames take at least 0.25 off, so the next push moves at once, while
            // a held stick repeats every 0.25 s.
            yArrowPressDelay -= ARROW_PRESS_DELAY / 2.0f;
        }

        if (xaxis > PlayerInputAxes.DEAD_ZONE)
        {
            if (xArrowPressDelay <= 0)
            {
                GoRight();
            }

        }
        else if (xaxis < -PlayerInputAxes.DEAD_ZONE)
        {
            if (xArrowPressDelay <= 0)
            {
                GoLeft();
            }
        }
        else
        {
            xArrowPressDelay -= ARROW_PRESS_DELAY / 2.0f;
        }

        // Checked again because navigation callbacks invoked above may have changed interactable.
        if (interactable)
        {
            // Confirm is tested first; of cancel, pause, X special and Y special only the first
            // one pressed is handled in a frame.
            if (inputHandler.GetButtonDown(PlayerInputAxes.GetConfirmButtonName(pNum)))
            {
                if (rows.Length <= indexY || rows[indexY].buttons.Length <= indexX)
                {
                    return;
                }
                // A Button is clicked only while interactable, a Toggle is flipped whatever its
                // state, and other Selectables such as sliders ignore confirm.
                if (rows[indexY].buttons[indexX] is Button && ((rows[indexY].buttons[indexX] as Button).interactable))
                {
                    (rows[indexY].buttons[indexX] as Button).onClick.Invoke();
                }
                else if (rows[indexY].buttons[indexX] is Toggle)
                {
                    (rows[indexY].buttons[indexX] as Toggle).isOn = !(rows[indexY].buttons[indexX] as Toggle).isOn;

                }
            }
            else if (inputHandler.GetButtonDown(PlayerInputAxes.GetCancelButtonName()))
            {
                if (onCancelButton != null)
                {
                    onCancelButton.Invoke();
                }
            }

            else if (inputHandler.GetButtonDown(PlayerInputAxes.GetPauseButtonName()))
            {
                if (onPauseButton != null)
                {
                    onPauseButton.Invoke();
                }
            }
            else if (inputHandler.GetButtonDown(PlayerInputAxes.GetXSpecialButtonName()))
            {
                if (onTravelButton != null)
                {
                    onTravelButton.Invoke();
                }
            }
            else if (inputHandler.GetButtonDown(PlayerInputAxes.GetYSpecialButtonName()))
            {
                if (onYButton != null)
                {
                    onYButton.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// Rejects a current cell that is out of range. On a Slider it adds a tenth of the range, or 1
    /// with wholeNumbers; for example, a 0 to 50 slider steps by 5. Otherwise it advances the
    /// column, either wrapping to 0 or clamping to the last column, and fires onRightButton or
    /// onRightBorderReached.
    /// </summary>
    public void GoRight()
    {
        if (rows.Length <= indexY || indexX < 0 || indexX >= rows[indexY].buttons.Length)
        {
            Debug.LogWarning("Wrong navigation index x: " + indexX + " index y: " + indexY);
            Debug.LogWarning("Rows length?" + rows.Length + " rows index y length?" + (rows.Length > indexY && indexY >= 0 ? rows[indexY].buttons.Length : 0));
            return;
        }
        if (rows[indexY].buttons[indexX] is Slider)
        {
            Slider s = rows[indexY].buttons[indexX] as Slider;
            float segment = (s.maxValue - s.minValue) / 10.0f;
            if (s.wholeNumbers)
            {
                segment = 1.0f;
            }
            s.value += segment;
        }
        else
        {
            bool sounded = true;
            indexX++;
            if (indexX >= rows[indexY].buttons.Length)
            {
                if (circular)
                {
                    indexX = 0;
                }
                else
                {
                    indexX = rows[indexY].buttons.Length - 1;
                    // A clamped move counts as hitting the border, so the border event fires
                    // instead of the move event.
                    sounded = false;
                }

            }

            if (sounded && onRightButton != null)
            {
                onRightButton.Invoke();
            }
            else if (!sounded && onRightBorderReached != null)
            {
                Debug.Log("Right border reached");
                onRightBorderReached.Invoke();
            }
            Debug.Log("New index?" + indexX);
            RepositionIndicator();
        }

        // Reset after a slider step too, so holding the stick steps the slider at the same rate.
        xArrowPressDelay = ARROW_PRESS_DELAY;
    }

    /// <summary>
    /// Moves one row down. onDownButton fires only when the index wraps from the last row to the
    /// first, and onBottomBorderReached only when it clamps there; an ordinary move within the grid
    /// fires neither. The column is then clamped to the new row, e.g. column 3 into a two-button
    /// row becomes column 1.
    /// </summary>
    public void GoDown()
    {
        if (rows.Length <= indexY || indexX < 0 || indexX >= rows[indexY].buttons.Length)
        {
            Debug.LogWarning("Wrong navigation index x: " + indexX + " index y: " + indexY);
            return;
        }
        yArrowPressDelay = ARROW_PRESS_DELAY;

        bool sounded = true;
        indexY++;
        if (indexY >= rows.Length)
        {
            if (circular)
            {
                indexY = 0;
            }
            else
            {
                indexY = rows.Length - 1;
                sounded = false;
            }

            if (sounded && onDownButton != null)
            {
                Debug.Log("Down " + gameObject.name);
                onDownButton.Invoke();
            }
            else if (!sounded && onBottomBorderReached != null)
            {
                onBottomBorderReached.Invoke();
            }
        }

        if (rows.Length > 0 && rows[indexY].buttons.Length <= indexX)
        {
            indexX = rows[indexY].buttons.Length - 1;
        }
        RepositionIndicator();
    }

    /// <summary>
    /// Mirror of GoDown: onUpButton fires only on wrapping from the top row to the bottom, and
    /// onTopBorderReached only on clamping at row 0. The column is again clamped to the width of
    /// the new row.
    /// </summary>
    public void GoUp()
    {
        if (rows.Length <= indexY || indexX < 0 || indexX >= rows[indexY].buttons.Length)
        {
            Debug.LogWarning("Wrong navigation index x: " + indexX + " index y: " + indexY);
            return;
        }
        yArrowPressDelay = ARROW_PRESS_DELAY;

        indexY--;
        bool sounded = true;
        if (indexY < 0)
        {
            if (circular)
            {
                indexY = rows.Length - 1;
            }
            else
            {
                indexY = 0;
                sounded = false;
            }

            if (sounded && onUpButton != null)
            {
                Debug.Log("Up " + gameObject.name);
                onUpButton.Invoke();
            }
            else if (!sounded && onTopBorderReached != null)
            {
                onTopBorderReached.Invoke();
            }
        }

        if (rows[indexY].buttons.Length <= indexX)
        {
            indexX = rows[indexY].buttons.Length - 1;
        }
        RepositionIndicator();
    }

    /// <summary>
    /// Mirror of GoRight: a Slider loses one step, and any other element moves one column left,
    /// wrapping to the last column or clamping at 0.
    /// </summary>
    public void GoLeft()
    {
        if (rows.Length <= indexY || indexX < 0 || indexX >= rows[indexY].buttons.Length)
        {
            Debug.LogWarning("Wrong navigation index x: " + indexX + " index y: " + indexY);
            return;
        }
        if (rows[indexY].buttons[indexX] is Slider)
        {
            Slider s = rows[indexY].buttons[indexX] as Slider;

            float segment = (s.maxValue - s.minValue) / 10.0f;
            if (s.wholeNumbers)
            {
                segment = 1.0f;
            }
            s.value -= segment;
        }
        else
        {
            indexX--;
            bool sounded = true;
            if (indexX < 0)
            {
                if (circular)
                {
                    indexX = rows[indexY].buttons.Length - 1;
                }
                else
                {
                    indexX = 0;
                    sounded = false;
                }

            }

            if (sounded && onleftButton != null)
            {
                Debug.Log("Left" + gameObject.name);
                onleftButton.Invoke();
            }
            else if (!sounded && onLeftBorderReached != null)
            {
                onLeftBorderReached.Invoke();
            }
            RepositionIndicator();
        }

        xArrowPressDelay = ARROW_PRESS_DELAY;
    }

    /// <summary>
    /// Coordinates come from MultirowMenuButton; if they do not index a button, RepositionIndicator
    /// leaves the selection as it is.
    /// </summary>
    public void SelectedByMouse(int _indexX, int _indexY)
    {
        if (allowMouseSelection)
        {
            indexX = _indexX;
            indexY = _indexY;
            RepositionIndicator();
        }
    }

    /// <summary>
    /// Only raises the request flag; the menu becomes interactable in the next Update. A fresh open
    /// resets to cell 0,0 when resetChoiceOnEnable is set, and a reopen does so when
    /// resetChoiceOnReopen is set.
    /// </summary>
    public void TurnOn(bool reopening)
    {
        turnOn = true;
        if (selectionIndicator != null)
        {
            selectionIndicator.gameObject.SetActive(true);
        }
        if ((resetChoiceOnEnable && !reopening) || (reopening && resetChoiceOnReopen))
        {
            indexX = 0;
            indexY = 0;
        }
    }
    /// <summary>
    /// Unlike TurnOn, this takes effect immediately.
    /// </summary>
    public void TurnOff()
    {
        turnOn = false;
        interactable = false;
        if (hideIndicatorOnDisable && selectionIndicator != null)
        {
            selectionIndicator.gameObject.SetActive(false);
        }
    }

    public string GetId()
    {
        return gameObject.name;
    }

    #region Menu
    public void MenuEnable(bool reopening)
    {
        gameObject.SetActive(true);
        if (selectionIndicator != null)
        {
            selectionIndicator.gameObject.SetActive(true);
        }
        TurnOn(reopening);
    }

    public void MenuDisable(bool minimizing)
    {
        if (selectionIndicator != null)
        {
            selectionIndicator.gameObject.SetActive(false);
        }
        TurnOff();
        // A close deactivates the object only when hideOnTurnOff is set, a minimize only when
        // hideOnMinimize is set.
        if (((!minimizing) && hideOnTurnOff) || (minimizing && hideOnMinimize))
        {
            gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Grows rows to rowIndex + 1 when needed, fills any new slots with empty rows, then appends
    /// the button. For example, Add(b, 2) on a one-row menu gives three rows, leaves row 1 empty,
    /// and puts b at column 0 of row 2. The button's MultirowMenuButton, if any, gets the new
    /// column and the row.
    /// </summary>
    public void Add(Selectable newButton, int rowIndex = 0)
    {
        if (rows.Length <= rowIndex)
        {
            Array.Resize(ref rows, rowIndex + 1);
            for (int i = 0; i < rows.Length; i++)
            {
                if (rows[i] == null)
                {
                    rows[i] = new ButtonRow();
                }
            }
        }
        Array.Resize(ref rows[rowIndex].buttons, rows[rowIndex].buttons.Length + 1);
        rows[rowIndex].buttons[rows[rowIndex].buttons.Length - 1] = newButton;
        MultirowMenuButton mmb = newButton.GetComponent<MultirowMenuButton>();
        if (mmb != null)
        {
            mmb.parentMenu = this;
            mmb.x = rows[rowIndex].buttons.Length - 1;
            mmb.y = rowIndex;
        }
    }
    /// <summary>
    /// Schedules one reposition in the next Update. Moving the indicator to the last sibling makes
    /// it draw above the other children of its parent.
    /// </summary>
    public void RefreshIndicator()
    {
        reposition = 1;
        if(selectionIndicator != null)
        {
            selectionIndicator.transform.SetAsLastSibling();
        }
    }
    /// <summary>
    /// Either pools or destroys the button objects when actuallyRemoveButtons is set, then empties
    /// rows. indexX and indexY keep their values.
    /// </summary>
    public void ClearButtons(bool actuallyRemoveButtons = false, bool returnToPool = false)
    {
        for (int i = 0; i < rows.Length; i++)
        {
            for (int j = 0; j < rows[i].buttons.Length; j++)
            {
                if (actuallyRemoveButtons)
                {
                    if (returnToPool)
                    {
                        IxnenexPoolManager.Return(rows[i].buttons[j].gameObject);
                    }
                    else
                    {
                        Destroy(rows[i].buttons[j].gameObject);
                    }
                }
                rows[i].buttons[j] = null;
            }
        }
        Array.Resize(ref rows, 0);
    }

    /// <summary>
    /// Sets the column as given; the indicator moves on the next Update.
    /// </summary>
    public void SetX(int newX)
    {
        indexX = newX;
        RefreshIndicator();
    }

    /// <summary>
    /// Returns the button's world position, or Vector2.zero when x or y is past the end.
    /// </summary>
    public Vector2 GetButtonPosition(int x, int y)
    {
        if (rows.Length > y && rows[y].buttons.Length > x)
        {
            return (rows[y].buttons[x].transform as RectTransform).position;
        }
        Debug.Log("Button position not found");
        return Vector2.zero;
    }

    public GameObject GetButtonObject(int x, int y)
    {
        if (rows.Length > y && rows[y].buttons.Length > x)
        {
            return rows[y].buttons[x].gameObject;
        }
        Debug.Log("Button not found");
        return null;
    }
    
    /// <summary>
    /// Enabling goes through TurnOn(false), so resetChoiceOnEnable can send the selection back to
    /// 0,0.
    /// </summary>
    public void SetInteractable(bool isInteractable)
    {
        interactable = isInteractable;
        if(interactable)
        {
            TurnOn(false);
            RefreshIndicator();
        }
        else
        {
            TurnOff();
        }
    }
}
