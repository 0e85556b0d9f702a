/*
 * Bottom panel for a ship that shows fuel, fuel consumption and one button per addon slot, with
 * optional storage and crew subpanels. Show slides the panel up with DOTween, and Update handles
 * gamepad shortcuts from Rewired player 0 only once the slide has finished. The open state of the
 * panel and of each subpanel is written to the session preferences, and Start reads them back to
 * reopen the same layout. Refresh repositions the subpanels and rebuilds the slot buttons, and it
 * runs after every subpanel toggle and on fuel messages.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class ShipInfoMenu : MonoBehaviour, ObserverEngine.ObserverListener
{
    /// <summary>
    /// True only between the end of the opening slide and the end of the closing slide, so it stays
    /// false while the panel is sliding up.
    /// </summary>
    public bool isOpen { get; private set; }

    private static readonly Vector2 HiddenPos = new Vector2(0, -1024);

    public TextMeshProUGUI fuelIndicatorExplanation;
    public TextMeshProUGUI fuelConsumptionExplanation;

    /// <summary>
    /// These flags gate only the gamepad shortcuts in Update; ToggleStorage and ToggleHumanDisplay
    /// can still be called directly.
    /// </summary>
    private bool canOpenStorage = true;
    private bool canOpenCrew = true;

    private Player inputHandler;
    private ShipData activeShip;
    /// <summary>
    /// Close slides the panel down to this y, while Show slides it up to 0.
    /// </summary>
    private const float HIDDEN_POS_Y = -100;

    public Button toggleButtonImage;
    public Sprite openMenuSprite;
    public Sprite closeMenuSprite;

    public ResourceContainerUI storage;
    public HumanDisplayUI humanDisplay;

    public GameObject slotPrefab;
    bool actionTaken;
    // Use this for initialization
    void Awake()
    {
        isOpen = false;
    }

    private void Start()
    {
        SingletonTemplate<ObserverEngine>.instance.AddListener("fuel", this);
        SingletonTemplate<ObserverEngine>.instance.AddListener("crew", this);

        Profile p = Profile.getInstance();

        // Show must run before the subpanel toggles because both use the activeShip it sets, and
        // it sets that field right away rather than at the end of the slide.
        if(p.activeSession.preferences.bottomShipMenuOpen)
        {
            Show(p.activeSession.getPlayerShip());

            if(p.activeSession.preferences.bottomShipCrewOpen)
            {
                ToggleHumanDisplay();
            }

            if(p.activeSession.preferences.bottomShipStorageOpen)
            {
                ToggleStorage();
            }
        }
    }

    public void Receive(ObserverEngine.ObserverMessage message)
    {
        // Also handles "module", although only "fuel" and "crew" are registered here.
        if(message.key == "fuel" || message.key == "module")
        {
            Refresh();
        }
        else if(message.key == "crew" && humanDisplay.isActiveAndEnabled)
        {
            // A crew message rebuilds the crew view only while that view is visible.
            humanDisplay.Init(activeShip);
        }
    }
    
    public void SetMode(bool _canOpenStorage, bool _canOpenCrew)
    {
        canOpenCrew = _canOpenCrew;
        canOpenStorage = _canOpenStorage;
    }

    // Show this menu
    public void Show(ShipData _ship)
    {
        // The call is ignored while the panel is open, so an open panel keeps its current ship.
        if(!isOpen)
        {
            gameObject.SetActive(true);

            // reset the input handler
            inputHandler = ReInput.players.GetPlayer(0);
            activeShip = _ship;

            actionTaken = true;
            Refresh();
            (transform as RectTransform).DOAnchorPosY(0, 0.25f).SetEase(Ease.InSine).OnComplete(delegate { actionTaken = false; isOpen = true; Profile.getInstance().activeSession.preferences.bottomShipMenuOpen = true; toggleButtonImage.image.sprite = closeMenuSprite;  });
        }
    }

    // refresh 
    public void Refresh()
    {
        if(activeShip != null)
        {
            fuelIndicatorExplanation.text = activeShip.currentFuel.ToString("F1") + "/" + activeShip.maxFuel.ToString("F1");
            fuelConsumptionExplanation.text = activeShip.getFuelConsumptionPerSecond(Profile.getInstance()).ToString("F1");

            RectTransform rt;
            // Subpanels stack upward from y 300, e.g. a storage panel 200 tall sits at 500 and a
            // 150 tall crew panel above it at 650; without storage, the crew panel sits at its
            // height plus 300.
            float y = 300;

            if(storage.isActiveAndEnabled)
            {
                rt = storage.transform as RectTransform;
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.sizeDelta.y + 300);

                y = rt.anchoredPosition.y;
            }

            if(humanDisplay.isActiveAndEnabled)
            {
                rt = humanDisplay.transform as RectTransform;
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.sizeDelta.y + y);
            }

            // Runs before the loop so the slot buttons are rebuilt from the current addonSlots on
            // each Refresh.
            Util.ReturnAllChildrenOfType<ExistingPartButton>(transform);

            for(int i = 0; i < activeShip.addonSlotAmount; i++)
            {
                GameObject slotObject = IxnenexPoolManager.Create(slotPrefab, Vector3.zero, Quaternion.identity);
                slotObject.transform.SetParent(transform);

                RectTransform slotTransform = slotObject.transform as RectTransform;
                // Slot buttons start at x 340 and step 86 apart, e.g. the third slot is at 512.
                slotTransform.anchoredPosition = new Vector2(340 + 86 * i, -9);
                slotObject.transform.localScale = Vector3.one;

                // no addon installed, set null
                if(activeShip.addonSlots[i].addon != ShipData.SHIP_ADDON.NONE)
                {
                    Debug.Log("Initializing addon " + activeShip.addonSlots[i].addon);
                    // An installed addon shows its module icon and current durability.
                    slotObject.GetComponent<ExistingPartButton>().Init(UILookup.instance.GetModuleIcon(activeShip.addonSlots[i].addon), activeShip, i, ExistingPartButton.OPERATION_MODE.SHIP_INFO_PANEL, activeShip.addonSlots[i].durability);
                }
                else
                {
                    Debug.Log("No addon found, making empty spot");
                    // An empty slot gets a null icon and a durability of -1.
                    slotObject.GetComponent<ExistingPartButton>().Init(null, activeShip, i, ExistingPartButton.OPERATION_MODE.SHIP_INFO_PANEL, -1);
                }
            }
        }
    }
    // Update is called once per frame
    private void Update()
    {
        if (isOpen)
        {
            // The else-if chain handles at most one shortcut per frame, and R1 (close) wins over
            // L1 (storage) and L2 (crew).
            if (inputHandler.GetButtonDown(PlayerInputAxes.GetR1SpecialName()))
            {
                Close();
            }
            else if(canOpenStorage && inputHandler.GetButtonDown(PlayerInputAxes.GetL1SpecialName()))
            {
                ToggleStorage();
            }
            else if(canOpenCrew && inputHandler.GetButtonDown(PlayerInputAxes.GetL2SpecialName()))
            {
                ToggleHumanDisplay();
            }
            
        }
    }

    public void Toggle()
    {
        if(isOpen)
        {
            Close();
            // The toggle sprite is set at once here, while Show sets it again only when its slide
            // completes.
            toggleButtonImage.image.sprite = openMenuSprite;
        }
        else
        {
            Show(Profile.getInstance().activeSession.getPlayerShip());
            toggleButtonImage.image.sprite = closeMenuSprite;
        }
    }

    /// <summary>
    /// Each opening re-runs storage.Init on activeShip's main container, so the ship must already
    /// be set by Show; each opening and closing also updates the storage preference flag.
    /// </summary>
    public void ToggleStorage()
    {
        if(storage.isActiveAndEnabled)
        {
            Profile.getInstance().activeSession.preferences.bottomShipStorageOpen = false;
            storage.gameObject.SetActive(false);
        }
        else
        {
            Profile.getInstance().activeSession.preferences.bottomShipStorageOpen = true;
            storage.gameObject.SetActive(true);
            storage.Init(TranslationHandler.Translate("ship_storage_alternative"), activeShip.mainShipContainer, ResourceLoader.activeLoader, Profile.getInstance().activeSession.markedItems, -1, null, ContainerControls.OnRightClick, null, null, null, false, false );
        }

        Refresh();
    }

    /// <summary>
    /// Closing deactivates the crew view; opening only calls Init with activeShip and records the
    /// preference.
    /// </summary>
    public void ToggleHumanDisplay()
    {
        if (humanDisplay.isActiveAndEnabled)
        {
            Profile.getInstance().activeSession.preferences.bottomShipCrewOpen = false;
            humanDisplay.gameObject.SetActive(false);
        }
        else
        {
            Profile.getInstance().activeSession.preferences.bottomShipCrewOpen = true;
            humanDisplay.Init(activeShip);
        }

        Refresh();
    }

    public void Close()
    {
        if(isOpen)
        {
            toggleButtonImage.image.sprite = openMenuSprite;

            // Subpanels are toggled off before the slide, which also clears their preference
            // flags, so the next Start reopens the panel without them.
            if (storage.isActiveAndEnabled)
            {
                ToggleStorage();
            }

            if (humanDisplay.isActiveAndEnabled)
            {
                ToggleHumanDisplay();
            }

            (transform as RectTransform).DOAnchorPosY(HIDDEN_POS_Y, 0.25f).SetEase(Ease.OutSine).OnComplete(delegate 
            { 
                // The panel counts as closed, and its preference is cleared, only once the slide
                // down has finished.
                isOpen = false; 
                Profile.getInstance().activeSession.preferences.bottomShipMenuOpen = false;

                if (storage.isActiveAndEnabled)
                {
                    ToggleStorage();
                }
                if (humanDisplay.isActiveAndEnabled)
                {
                    ToggleHumanDisplay();

                }

            });
        }
    }
}
