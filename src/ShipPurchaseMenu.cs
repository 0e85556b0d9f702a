/*
 * Shows a carousel of ships for sale. Show stores the array, resets to the first entry and opens
 * the menu with an overlay. GoLeft and GoRight wrap the index, and Refresh updates the sprite and
 * the stats compared against the player's current ship. ConfirmPurchase checks funds at the
 * discounted price and asks for confirmation in a modal. Accepting the modal runs
 * ConfirmShipPurchase, which deducts the money, replaces the player ship, and fades to black
 * before loading the map scene. The actionTaken flag makes the close path run only once.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class ShipPurchaseMenu : MonoBehaviour {

    /// <summary>
    /// This position is handed to MenuManager as the menu's hidden position when opening and
    /// closing the overlay.
    /// </summary>
    static readonly Vector2 HiddenPos = new Vector2(0, -1024);

    public GamepadMultiRowMenu shipMenu;
    public Image shipImage;
    public ShipStatsDisplay shipStatsDisplay;
    private Player inputHandler;

    private ShipData activeShip;

    private int index = 0;

    [System.Serializable]
    public struct ShipSpriteData
    {
        public ShipData.SHIP_TYPE shipType;
        public Sprite sprite;
    }

    public ShipSpriteData[] shipSprites;

    ShipData[] soldShips;

    private bool actionTaken = false;

    public Canvas canvas;

    public void Refresh()
    {
        Debug.Log("Going through " + shipSprites.Length + " to find relevant ship of " + soldShips[index].shipType);
        // Searches the array in order and takes the first entry whose type matches. If no entry
        // matches, the previous sprite stays on screen.
        for (int a = 0; a < shipSprites.Length; a++) {
            if(shipSprites[a].shipType == soldShips[index].shipType) {
                shipImage.sprite = shipSprites[a].sprite;
                break;
            }
        }
        // Passing the current ship makes the display add its values in parentheses. Passing the
        // discounted price makes it show a percent-off line.
        shipStatsDisplay.Set(soldShips[index], Profile.getInstance().activeSession.getPlayerShip(), getShipPrice(index));
    }

    public void Show(ShipData _ship, ShipData[] _soldShips) {
        index = 0;
        gameObject.SetActive(true);
        Debug.Log("Showing window with " + _soldShips.Length + " ships");
        soldShips = _soldShips;
        inputHandler = ReInput.players.GetPlayer(0);
        actionTaken = false;
        this.activeShip = _ship;
        Refresh();
        MenuManager.OpenWithOverlay(this.gameObject, this.shipMenu.gameObject, this.shipMenu, HiddenPos, () =>
        { 
        });
    }

    private void Update() {
        // inputHandler is only assigned in Show, so Show must run before the first Update. After a
        // close has started, the button is ignored.
        if(!actionTaken && inputHandler.GetButtonDown(PlayerInputAxes.GetYSpecialButtonName())) {
            Close();
        }
    }

    public void Close() {
        if (!actionTaken) {
            // Turning off interaction and setting the flag before closing keeps a second press
            // from starting another close.
            shipMenu.interactable = false;
            actionTaken = true;
            MenuManager.CloseWithOverlay(gameObject, shipMenu.gameObject, shipMenu, HiddenPos);
        }
    }

    public void GoLeft() {
        // Moving left wraps around: with 3 ships, going left from index 0 lands on index 2.
        index--;
        if(index < 0) {
            index = soldShips.Length - 1;
        }
        Refresh();
    }

    public void GoRight() {
        index++;
        if(index >= soldShips.Length) {
            index = 0;
        }
        Refresh();
    }

    public int getShipPrice(int idx) {
        // Relationship tier 2 with the shop faction gives 30% off and tier 1 gives 15% off, so a 1000 price
        // becomes 700 or 850; any other level pays full price.
        if( Profile.getInstance().activeSession.currentMap.factions.availableFactions.ContainsKey("ixnenex_shipshop")) {
            
            FactionRelationship.Faction f = Profile.getInstance().activeSession.currentMap.factions.availableFactions["ixnenex_shipshop"];
            if ( f.relationshipLevel == 2 ) {
                return Mathf.RoundToInt(soldShips[index].shipPrice *0.7f);
            } else if ( f.relationshipLevel == 1 ) {
                return Mathf.RoundToInt(soldShips[index].shipPrice * 0.85f);
            }
        }
        return soldShips[index].shipPrice;
    }

    public void ConfirmPurchase() {
        // Funds are checked against the discounted price, which is the same amount the modal
        // message shows.
        if(Profile.getInstance().activeSession.resources.HasMoney(getShipPrice(index))) {
            ModalMenu.currentMenu.Show(string.Format(TranslationHandler.Translate("purchase_ship_message"), 
            getShipPrice(index)),
            TranslationHandler.Translate("confirm_purchase"),
            TranslationHandler.Translate("cancel_purchase"), ConfirmShipPurchase);
        } else {
            ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("cant_afford_ship"), false);
        }
    }

    public void ConfirmShipPurchase() {
        MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.purchaseDoneSound);
        // Money is deducted at the discounted price before the ship is replaced.
        Profile.getInstance().activeSession.resources.ChangeMoneyBy(-getShipPrice(index));

        ShipData newShip = soldShips[index];

        // The new ship is built fresh from the sold template. Crew carries over but is capped at
        // the new maximum, so 8 crew moving into a ship with a maximum of 6 leaves 6. Fuel starts
        // at half capacity, and the price stored is the discounted one that was paid.
        Profile.getInstance().activeSession.SetPlayerShip(new ShipData(newShip.shipType, newShip.mainShipContainer.storageCapacity, 
        Mathf.Min(Profile.getInstance().activeSession.getPlayerShip().crew, newShip.maxCrew), newShip.optimalCrew, newShip.maxCrew, newShip.maintenanceCost, 
        newShip.maxFuel / 2f, newShip.maxFuel, newShip.getBaseConsumptionPerSecond(), newShip.addonSlotAmount, getShipPrice(index), newShip.shipSpeed), true);
        AchievementWrapper.Complete(AchievementWrapper.AType.BOUGHT_A_SHIP);
        SingletonTemplate<Fader>.instance.SetColor(Color.black);
        UnityEvent cb = new UnityEvent();
        cb.AddListener(() =>   {
            // Setting the time scale back to 1 makes the loaded map scene run at normal speed,
            // whatever scale was in effect before.
            Time.timeScale = 1f;
            SceneManager.LoadScene("MapScene");
        });
        // The scene load runs from cb, which is handed to the fade on this canvas, so the map
        // loads only when the fade triggers it.
        SingletonTemplate<Fader>.instance.Fade(canvas.transform as RectTransform, 0f, 1f, 1f, true, cb);
    }
}
