/*
 * Upgrade screen where the player picks one of a ship's addon slots and installs a module into it
 * after a confirmation and a payment. Show stores the ship and the list of addons it may offer,
 * builds the slot row through Refresh, and opens slotMenu as an overlay. A slot button calls
 * ChooseModule, which remembers the slot and opens moduleMenu with one button per available addon.
 * A module button calls OnUpgradeRequest, which asks for confirmation, checks cost and uniqueness,
 * pays, installs into the remembered slot and rebuilds the slot row. One extra button after the
 * last slot closes the whole menu.
 */
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShipModuleUpgradeMenu : MonoBehaviour
{
    public GamepadMultiRowMenu slotMenu;

    public Image shipImage;

    public GamepadMultiRowMenu moduleMenu;

    private Player inputHandler;
    private ShipData activeShip;

    /// <summary>
    /// Stays -1 until ChooseModule stores a slot; the purchase callback installs into whatever slot
    /// it holds at confirmation time.
    /// </summary>
    private int currentModuleSlot = -1;

    public ShipSpriteData[] shipSprites;

    public GameObject slotPrefab;
    public GameObject modulePrefab;

    /// <summary>
    /// Replaced on every Show, but module buttons are built from it only while moduleMenu holds
    /// fewer than two children.
    /// </summary>
    public List<ShipData.SHIP_ADDON> availableAddons;

    /// <summary>
    /// Keeps Close from running twice; Close sets it and Show clears it.
    /// </summary>
    bool actionTaken;

    public Canvas canvas;


    private static readonly Vector2 HiddenPos = new Vector2(0, -1024);

    /// <summary>
    /// Pairs a ship type with its sprite; Refresh uses the first match and leaves the previous
    /// sprite if no entry matches.
    /// </summary>
    [Serializable] public struct ShipSpriteData
    {
        public ShipData.SHIP_TYPE shipType;
        public Sprite sprite;
    }

    public void Refresh()
    {
        for(int i = 0; i < shipSprites.Length; i++)
        {
            if(shipSprites[i].shipType == activeShip.shipType)
            {
                shipImage.sprite = shipSprites[i].sprite;
                break;
            }
        }

        Debug.Log("Addon slot amount: " + activeShip.addonSlotAmount);

        // The slot buttons are cleared before they are rebuilt from the ship's current addon
        // slots.
        slotMenu.ClearButtons(true, true);

        // One more button than there are slots, e.g. 3 slots give 4 buttons at x 64, 150, 236 and
        // 322, where index 3 is the close button.
        for (int i = 0; i < activeShip.addonSlotAmount + 1; i++)
        {
            GameObject slotButton = IxnenexPoolManager.Create(slotPrefab, Vector3.zero, Quaternion.identity);
            slotButton.transform.SetParent(slotMenu.transform);

            RectTransform rt = slotButton.transform as RectTransform;
            rt.anchoredPosition = new Vector2(64 + 86 * i, 64);
            slotButton.transform.localScale = Vector3.one;

            if (i < activeShip.addonSlotAmount)
            {
                // no addon installed, set null
                if(activeShip.addonSlots[i].addon != ShipData.SHIP_ADDON.NONE)
                {
                    slotButton.GetComponent<ExistingPartButton>().Init(UILookup.instance.GetModuleIcon(activeShip.addonSlots[i].addon), activeShip, i, ExistingPartButton.OPERATION_MODE.UPGRADE_PANEL, activeShip.addonSlots[i].durability);
                }
                else
                {
                    slotButton.GetComponent<ExistingPartButton>().Init(null, activeShip, i, ExistingPartButton.OPERATION_MODE.UPGRADE_PANEL, -1);
                }
            }
            else
            {
                // extra button after the slots closes the menu
                slotButton.GetComponent<ExistingPartButton>().Init(UILookup.instance.GetModuleIcon(ShipData.SHIP_ADDON.NONE), activeShip, i, ExistingPartButton.OPERATION_MODE.UPGRADE_PANEL, -1);
            }

            // Every button goes into row 0, so the x that ChooseModule receives equals the
            // button's slot index.
            slotButton.GetComponent<MultirowMenuButton>().buttonPressed = ChooseModule;
            slotMenu.Add(slotButton.GetComponent<Button>(), 0);
        }
    }

    // Show this menu
    public void Show(ShipData _ship, List<ShipData.SHIP_ADDON> _availableAddons)
    {
        gameObject.SetActive(true);

        availableAddons = _availableAddons;

        activeShip = _ship;

        // reset the input handler
        inputHandler = ReInput.players.GetPlayer(0);
        actionTaken = false;

        // The selection indicator stays hidden until the opening overlay animation completes.
        slotMenu.selectionIndicator.transform.localScale = Vector3.zero;

        Refresh();

        // The menu slides in from HiddenPos, 1024 units below its rest position, and Close slides
        // it back there.
        MenuManager.OpenWithOverlay(gameObject, slotMenu.gameObject, slotMenu, HiddenPos, delegate
        {
            slotMenu.selectionIndicator.transform.localScale = Vector3.one;
        });
    }

    // Update is called once per frame
    void Update ()
    {
        // allow canceling at any moment
        if (!actionTaken && inputHandler.GetButtonDown(PlayerInputAxes.GetYSpecialButtonName()))
        {            
            Close();
        }
    }
    
    // Close this menu
    public void Close()
    {
        if (!actionTaken)
        {
            slotMenu.interactable = false;

            actionTaken = true;

            // An open module list is closed first so it does not stay on screen after the slot
            // menu leaves.
            if (moduleMenu.gameObject.activeInHierarchy)
            {
                MenuManager.AttemptClose(moduleMenu);
            }

            slotMenu.selectionIndicator.transform.localScale = Vector3.zero;
            MenuManager.CloseWithOverlay(gameObject, slotMenu.gameObject, slotMenu, HiddenPos, null, 0.33f, true);
        }
    }

    public void ChooseModule(int x, int y)
    {
        // Any x at or beyond addonSlotAmount is the extra close button.
        if(x < activeShip.addonSlotAmount)
        {
            currentModuleSlot = x;

            ShowUpgradeableModules();
        }
        else
        {
            Close();
        }
    }

    public void ShowUpgradeableModules()
    {
        // The list is closed and reopened, so choosing another slot while it is visible restarts
        // it.
        HideUpgradeableModules();

        MenuManager.AttemptOpen(moduleMenu, true);

        // Buttons are created only on the first opening; later slot choices reuse them, e.g. 3
        // addons give buttons at y -44, -88 and -132 in rows 0 to 2.
        if (moduleMenu.transform.childCount < 2)
        {
            int y = 0;
            foreach (ShipData.SHIP_ADDON addon in availableAddons)
            {
                // for every module that ship is capable of installing, create the upgrade module
                GameObject moduleButton = IxnenexPoolManager.Create(modulePrefab, Vector3.zero, Quaternion.identity);
                moduleButton.transform.SetParent(moduleMenu.transform);

                RectTransform rt = moduleButton.transform as RectTransform;
                rt.anchoredPosition = new Vector2(16, -44 * (y+1));
                moduleButton.transform.localScale = Vector3.one;

                moduleMenu.Add(moduleButton.GetComponent<Button>(), y);
                moduleButton.GetComponent<UpgradePartButton>().Init(addon, OnUpgradeRequest, UILookup.instance.GetModuleIcon(addon));

                y++;
            }
        }
    }

    public void HideUpgradeableModules()
    {
    
        MenuManager.AttemptClose(moduleMenu);
    }

    public void OnUpgradeRequest(ShipData.SHIP_ADDON addonType)
    {
        // close the thingy
        if(addonType == ShipData.SHIP_ADDON.NONE)
        {
            // NONE only closes the list and rebuilds the slot row.
            HideUpgradeableModules();
            Refresh();
        }
        else
        {
            // show a warning
            Profile p = Profile.getInstance();

            // The confirmation text embeds the module's translated name, and the purchase runs
            // only in the "yes" callback; "no" passes null.
            ModalMenu.currentMenu.Show(string.Format(TranslationHandler.Translate("install_ship_module_confirm"), TranslationHandler.Translate(ShipData.MODULE_PURCHASE_REQUIREMENTS[addonType].name)), "yes", "no", delegate
            {
                // Costs are checked against the session resources and the player ship's main
                // container, which are also what Purchase charges.
                if (ResourceCostHint.CanAfford(ShipData.MODULE_PURCHASE_REQUIREMENTS[addonType].costs, p.activeSession.resources, p.activeSession.getPlayerShip().mainShipContainer))
                {
                    bool buyok = true;
                    // For a unique module the purchase is refused if the player ship already has
                    // that addon.
                    if (ShipData.MODULE_PURCHASE_REQUIREMENTS[addonType].unique)
                    {
                        // double check that we don't add a duplicate item (in case it was changed previously from consumable to unique)
                        if (p.activeSession.getPlayerShip().hasAddon(addonType))
                        {
                            buyok = false;
                            ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("only_one_module_of_that_type_allowed"), false, false);
                        }
                    }
                    if (buyok)
                    {
                        // After payment a purchase sound plays, the addon is installed into
                        // currentModuleSlot, and the list closes before the slot row is rebuilt to
                        // show the new icon.
                        ResourceCostHint.Purchase(ShipData.MODULE_PURCHASE_REQUIREMENTS[addonType].costs, p.activeSession.resources, p.activeSession.getPlayerShip().mainShipContainer);

                        MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.purchaseDoneSound, 1, 1, 1, true, false, false, false, 0.1f);

                        p.activeSession.getPlayerShip().InstallAddon(currentModuleSlot, addonType);
                        HideUpgradeableModules();
                        Refresh();
                    }
                }
                else
                {
                    // A failed cost check only shows a toast and leaves both menus as they are.
                    ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("cant_afford_upgrades"), false, false);
                }
            }, null);
        }
    }
}
