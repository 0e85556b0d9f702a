/*
 * Keeps one stack of open menus and a queue of deferred actions for the scene. The static
 * AttemptOpen and AttemptClose route to the currentManager set in Awake, pushing a menu while
 * minimizing the previous top, or popping it only when it is on top and re-enabling the one below.
 * Update runs queued actions one per frame while the stack is empty, and OpenWithOverlay and
 * CloseWithOverlay wrap the push and pop in a slide tween with an optional background fade.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Defines a menu that the MenuManager understands
    /// </summary>
    public interface Menu
    {
        public string GetId();
        public void MenuEnable(bool reopening);
        public void MenuDisable(bool minimizing);
        public void SetInteractable(bool isInteractable);
    }

    /// <summary>
    /// Set by the first MenuManager to wake; every static helper acts on it and does nothing while
    /// it is null.
    /// </summary>
    public static MenuManager currentManager = null;

    ///////////////////////////////////////
    private List<Menu> activeMenus = new List<Menu>();
    /// <summary>
    /// When set, the first manager survives scene loads and any later manager with this flag
    /// destroys its own object.
    /// </summary>
    public bool destroyDuplicates;
    public delegate void OnActionCallback();
    public List<OnActionCallback> scheduledActions = new List<OnActionCallback>();
    ///////////////////////////////////////

    void Awake()
    {
        if (currentManager == null)
        {
            currentManager = this;
            if (destroyDuplicates)
            {
                DontDestroyOnLoad(this.gameObject);
            }
        }
        else if (destroyDuplicates && currentManager != this)
        { 
            Destroy(this.gameObject);
        }
    }
    
    public static void AttemptOpen(Menu newActiveMenu, bool unique = false)
    {
        if (currentManager != null)
        {
            currentManager.Push(newActiveMenu, unique);
        }
    }

    public static void AttemptClose(Menu activeMenu)
    {
        if (currentManager != null)
        {
            currentManager.Pop(activeMenu);
        }
    }



    /// <summary>
    /// Internal "we're trying to open this menu" method
    /// </summary>
    private void Push(Menu newActiveMenu, bool unique = false)
    {
        // If we have an active menu, close it...
        Menu activeMenu = null;
        if (activeMenus.Count > 0)
        {
            // The last list element is the menu on top; opening that same menu again changes
            // nothing and sends no enable or disable calls.
            activeMenu = activeMenus[activeMenus.Count - 1];

            // Also check to see if it's the same menu being opened twice; if so, no-op
            if (activeMenu == newActiveMenu)
            {
                return;
            }
        }

        // Attempts to unlink the menu if it's already open elsewhere in the stack
        if (unique && activeMenus.Contains(newActiveMenu))
        {
            // Without unique, a menu already lower in the stack is added again and appears twice.
            int idx = activeMenus.IndexOf(newActiveMenu);
            activeMenus.RemoveAt(idx);
        }

        activeMenus.Add(newActiveMenu);
        // The previous top is told it is being minimized (true), and the new one that it is not
        // reopening (false).
        if (activeMenu != null)
        {
            activeMenu.MenuDisable(true);
        }

        // Open the new one...
        newActiveMenu.MenuEnable(false);
    }

    private void Pop(Menu activeMenu)
    {
        // Pop if the top of the stack
        if (activeMenus.Count > 0 && activeMenus[activeMenus.Count - 1] == activeMenu)
        {
            // Closing a menu that is not on top is ignored, so menus must close in reverse order
            // of opening.
            activeMenu.MenuDisable(false);
            activeMenus.RemoveAt(activeMenus.Count - 1);
            if (activeMenus.Count > 0)
            {
                // The menu underneath gets MenuEnable(true) to show it is reopening.
                activeMenus[activeMenus.Count - 1].MenuEnable(true);
            }
        }       
    }

    /// <summary>
    /// Runs scheduled actions, but only once there are 0 active menus
    /// </summary>
    void Update()
    {
        if (!this.hasMenuOpen() && this.scheduledActions.Count > 0)
        {
            // Actions run first in, first out, one per frame; if an action opens a menu, the rest
            // wait until the stack is empty again.
            scheduledActions[0].Invoke();
            scheduledActions.RemoveAt(0);
        }
    }

    public static void ScheduleOpen(OnActionCallback openAction)
    {
        if (currentManager != null)
        {
            currentManager.scheduledActions.Add(openAction);
        }
    }
    
    /// <summary>
    /// Helper utility. Returns whether any menu is open
    /// </summary>
    public bool hasMenuOpen()
    {
        return activeMenus.Count > 0;       
    }

    public int CountOpen()
    {
        return activeMenus.Count;
    }

    /**
     * "Hey, here's a generic 'open a menu' function that supports a full-screen overlay if you care to have it
     */
    public static void OpenWithOverlay(GameObject menuOverlay, GameObject menuContainer, Menu activeMenu, Vector2 startPos, OnActionCallback openCallback = null)
    {
        // The short overload slides the container to the origin with the background fade on.
        OpenWithOverlay(menuOverlay, menuContainer, activeMenu, startPos, openCallback, Vector2.zero, true);
    }
    public static void OpenWithOverlay(GameObject menuOverlay, GameObject menuContainer, Menu activeMenu, Vector2 startPos, OnActionCallback openCallback, Vector2 finalPos, bool fadeBg = true)
    {
        menuOverlay.gameObject.SetActive(true);
        if (fadeBg)
        {
            FadeUtil.FadeOutBg(menuOverlay, 0.25f, 0.5f);
        }
        // Pushed without unique, and kept non-interactable until the 0.33 second slide completes.
        AttemptOpen(activeMenu);

        (menuContainer.transform as RectTransform).anchoredPosition = startPos;
        MusicHandler.currentHandler.PlayRandomizedAudio(MusicHolder.instance.menuSlides, 0.95f, 1.05f, 0.5f);
        (menuContainer.transform as RectTransform).DOAnchorPos(finalPos, 0.33f).SetEase(Ease.OutSine).OnComplete(() => {
            activeMenu.SetInteractable(true);
            if (openCallback != null)
            {
                openCallback.Invoke();
            }
        }).SetUpdate(true);
        activeMenu.SetInteractable(false);
    }

    public static void CloseWithOverlay(GameObject menuOverlay, GameObject menuContainer, Menu activeMenu, Vector2 finalPos, OnActionCallback closeCallback = null, float closeTime = 0.33f, bool fadeBg = true)
    {
        if (fadeBg)
        {
            // The fade takes three quarters of the slide time, about 0.25 of the default 0.33
            // seconds.
            FadeUtil.FadeOutBg(menuOverlay, closeTime * 0.75f, 0, 0.5f);
        }
        activeMenu.SetInteractable(false);
        MusicHandler.currentHandler.PlayRandomizedAudio(MusicHolder.instance.menuSlides, 0.95f, 1.05f, 0.5f);
        (menuContainer.transform as RectTransform).DOAnchorPos(finalPos, closeTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            // The menu leaves the stack only after the slide ends, so hasMenuOpen stays true
            // during the close animation.
            AttemptClose(activeMenu);
            menuOverlay.gameObject.SetActive(false);
            if (closeCallback != null)
            {
                closeCallback.Invoke();
            }
        }).SetUpdate(true);
    }

    public Menu getCurrentMenu() {
        if (activeMenus.Count > 0) {
            return activeMenus[activeMenus.Count - 1];
        }
        return null;
    }

}
