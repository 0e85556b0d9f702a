/*
 * Links one grid button back to its GamepadMultiRowMenu. x, y and parentMenu are assigned by the
 * menu in OnEnable or Add. A pointer entering the button moves the menu's selection to these
 * coordinates. OnClick and OnHover pass the same coordinates to optional delegates.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MultirowMenuButton : MonoBehaviour, IPointerEnterHandler
{
    [HideInInspector]
    public int x, y;
    [HideInInspector]
    public GamepadMultiRowMenu parentMenu;
    [HideInInspector]
    public Button button;
    public delegate void ButtonPressed(int x, int y);
    [HideInInspector]
    public ButtonPressed buttonPressed, buttonHovered;
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Without a Button component, a hover always selects; with one, a hover selects only while
        // it is interactable.
        if (button == null || button.interactable)
        {
            if (parentMenu != null)
            {
                parentMenu.SelectedByMouse(x, y);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClick()
    {
        if(buttonPressed != null)
        {
            buttonPressed(x, y);
        }
    }

    public void OnHover()
    {
        if (buttonHovered != null)
        {
            buttonHovered(x, y);
        }
    }

}
