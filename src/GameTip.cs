/*
 * Slides the tip panel in and out with the overlay helpers, using an off-screen offset of (0,
 * -1500).
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTip : MonoBehaviour
{
    public GamepadMultiRowMenu hintMenu;

    void Start()
    {

    }

    public void Show()
    {
        MenuManager.OpenWithOverlay(gameObject, hintMenu.gameObject, hintMenu, new Vector2(0, -1500), delegate ()
        {
            hintMenu.interactable = true;
        });
        // Input stays off until the open callback set above runs.
        hintMenu.interactable = false;
    }

    public void Hide()
    {
        MenuManager.CloseWithOverlay(gameObject, hintMenu.gameObject, hintMenu, new Vector2(0, -1500), delegate ()
        {

        }, 0.33f);
    }
}
