using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Handles the trading for this island.
/// </summary>
public class Market : MonoBehaviour
{
    public delegate void OnTradeFinished(Market market);
    public delegate void OnTradePrepDone();
    public enum Status
    {
        ASSIGNING_ITEMS,
        PREPARING,
        TRADING,
        DONE
    }

    /// <summary>
    /// All the wares this market has to offer.
    /// </summary>
    public ResourceContainer resourceContainer;
    /// <summary>
    /// The container where the crew will bring the items for the trade.
    /// </summary>
    public ResourceContainer confirmedTradeContainer;

    public int peopleAmount;
    public Waypoint tradeWaypoint;

    CrateStorage crateStorage;

    /// <summary>
    /// The local settings for the prices and sale amounts. 
    /// </summary>
    PriceSetter.PriceSetting[] settings;
    /// <summary>
    /// The status of the current Market trade.
    /// </summary>
    Status status;
    /// <summary>
    /// The amount of crew in the process of trading allowed.
    /// </summary>
    int crewInUse = 0;

    /// <summary>
    /// When preparing, the interval of time between each person being sent.
    /// </summary>
    const float INTERVAL_BETWEEN_CREW_ASSIGNMENTS = 0.2f;
    /// <summary>
    /// When trading, intervalt ime between each trader sent.
    /// </summary>
    const float INTERVAL_BETWEEN_TRADER_ASSIGNMENTS = 1.5f;

    /// <summary>
    /// The amount of time since the last crew was sent.
    /// </summary>
    float timeSinceLastCrewSent;

    /// <summary>
    /// Callback for when the trading prep is done.
    /// </summary>
    OnTradePrepDone tradePrepDoneCallback;
    /// <summary>
    /// Called when the trade goes through.
    /// </summary>
    OnTradeFinished tradeFinishedCallback;

    CrewRenderer crewRenderer;
    /// <summary>
    /// The path the crew members followed to get here.
    /// </summary>
    List<Waypoint> tradePrepPath;
    WaypointPathHolder pathHolder;

    /// <summary>
    /// The ship object for the ship offloading things into the market.
    /// </summary>
    ShipData unloadedShip;

    /// <summary>
    /// Both containers and the settings table have eight slots, so a slot index means the same item
    /// in each of them; SetPrice and GetPrice depend on this.
    /// </summary>
    private void Awake()
    {
        resourceContainer = new ResourceContainer(8);
        confirmedTradeContainer = new ResourceContainer(8);
        settings = new PriceSetter.PriceSetting[8];
        for (int i = 0; i < settings.Length; i++)
        {
            settings[i].basePrice = 0;
        }
        crateStorage = GetComponent<CrateStorage>();
        // The crate storage watches the confirmed container, which is the one customers buy from,
        // not the offered wares.
        crateStorage.relevantContainer = confirmedTradeContainer;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The market moves through one state per phase: PREPARING unloads the ship, TRADING sends
        // customers, and DONE stops all Update work.
        if (status == Status.PREPARING)
        {
            arrangePreparations();
        }
        else if (status == Status.TRADING)
        {
            arrangePurchasers();
        }
    }

    public void OpenTradeContainer()
    {
    }

    /// <summary>
    /// Sets the local price for that item index.
    /// </summary>
    public void SetPrice(int itemIndex, PriceSetter.PriceSetting ps)
    {
        settings[itemIndex] = ps;
        ResourceContainer.StoredItem item = resourceContainer.GetItemAt(itemIndex);
        if (item != null)
        {
            settings[itemIndex].key = item.key;
        }
        else
        {
            settings[itemIndex].key = string.Empty;
        }
    }

    /// <summary>
    /// Starts the logic for the Market establishment.
    /// </summary>
    public void StartTradePrep(MarketTileStruct tile, ShipData ship, OnTradePrepDone _tradePrepCallback, OnTradeFinished _tradeFinishedCallback, CrewRenderer _crewRenderer, List<Waypoint> _crewPath)
    {
        // The day's people indicator is scaled by ten, then three to five visitors are removed.
        // For example, an indicator of 2 gives 20 minus 3 to 5, so 15 to 17 visitors. An indicator
        // of 0 gives a negative count, and the trading phase then ends as soon as the crew count
        // is zero.
        peopleAmount = (tile.peopleIndicator[Profile.getInstance().activeSession.timer.day] * 10) - UnityEngine.Random.Range(3, 6); //Randomly remove the amount of people who will be visiting.
        tradeFinishedCallback = _tradeFinishedCallback;
        // Update starts unloading on the next frame. The other fields are set in the same call, so
        // they are ready before that frame.
        status = Status.PREPARING;
        tradePrepDoneCallback = _tradePrepCallback;
        unloadedShip = ship;
        pathHolder = GetComponent<WaypointPathHolder>();
        tradePrepPath = _crewPath;
        crewRenderer = _crewRenderer;
    }
    /// <summary>
    /// Checks the current resource container slot for that item, and gets the local value based on the settings value instead of the raw amount.
    /// </summary>
    public int GetPrice(int slotNum)
    {
        ResourceContainer.StoredItem storedItem = resourceContainer.GetItemAt(slotNum);
        if (storedItem != null)
        {
            string key = storedItem.key;
            return GetSettingOf(key).salePrice;
        }
        return 0;
    }

    /// <summary>
    /// Sends people across the main path, if needed, in order to bring items to the Trade post.
    /// </summary>
    void arrangePreparations()
    {
        // Preparation finishes only when the wares are emptied and every crew member has returned.
        // Otherwise the trade would start while crates are still on the way.
        if (resourceContainer.IsEmpty())
        { //Post preparations complete.
            if (crewInUse == 0)
            {
                status = Status.TRADING;
                // The timer is preset past the trader interval, so the first customer is sent on
                // the first trading frame.
                timeSinceLastCrewSent = INTERVAL_BETWEEN_TRADER_ASSIGNMENTS;
                // The waypoint callback is switched only now, so crew reaching the waypoint during
                // preparation do not count as customers.
                tradeWaypoint.reachWaypointCallback = CustomerVisiting;
                if (tradePrepDoneCallback != null)
                {
                    tradePrepDoneCallback(); //All the setup is complete, let's start trading now.
                }
            }
        }
        else
        {
            // Crew members are sent no faster than every 0.2 seconds, and never more at once than
            // the ship's crew size. ReturnCrew frees a place.
            if (timeSinceLastCrewSent > INTERVAL_BETWEEN_CREW_ASSIGNMENTS
                && crewInUse < unloadedShip.crew)
            { //Pull an item from the storage and send it off to the island.
                timeSinceLastCrewSent = 0f;
                crewInUse += 1;
                // Each crew member carries a whole stack. The container is not empty at this
                // point, so an item is found.
                ResourceContainer.StoredItem firstItem = resourceContainer.RemoveNextItemFromStack(true);
                GameObject human = crewRenderer.CreateHuman(tradePrepPath, tradePrepPath[0].transform.position, firstItem, ReturnCrew);
            }
            else
            { //Update the time between assigning crew.
                timeSinceLastCrewSent += Time.deltaTime;
            }
        }
    }

    void arrangePurchasers()
    {
        if (peopleAmount > 0)
        { //Count down number of people who will visit, and send them here on an interval.
            // If the goods sell out, the remaining visitors are cancelled. The trade can then
            // finish once the customers still walking have returned.
            if (confirmedTradeContainer.ItemAmount() == 0)
            {
                peopleAmount = 0;
                CheckDoneTrade();
            }
            else if (timeSinceLastCrewSent > INTERVAL_BETWEEN_TRADER_ASSIGNMENTS)
            {
                peopleAmount -= 1;
                List<Waypoint> pathToTrader = getRandomTradePath();
                // A customer counts toward crewInUse until ReturnCustomer, which keeps
                // CheckDoneTrade from ending the trade early.
                GameObject customer = crewRenderer.CreateCustomer(pathToTrader, pathToTrader[0].transform.position, ReturnCustomer);
                crewInUse += 1;
                timeSinceLastCrewSent = 0f;
            }
            else
            { //Update the time between assigning crew.
                timeSinceLastCrewSent += Time.deltaTime;
            }
        }
        else
        {
            CheckDoneTrade();
        }
    }

    /// <summary>
    /// A crew member has returned, they are now availailable to be used.
    /// </summary>
    public void ReturnCrew(GameObject crewMan)
    {
        crewInUse -= 1;
        IxnenexPoolManager.Return(crewMan);
    }

    /// <summary>
    /// A person has come back after making no purchase. Destroy the object.
    /// </summary>
    public void ReturnCustomer(GameObject customer)
    {
        // A customer who bought something comes back holding its crate. The crate is reparented
        // and pooled with the customer, so it does not stay in the scene.
        Human human = customer.GetComponent<Human>();
        Human.CarriedItem item = human.TakeItem();
        if (item != null)
        {
            item.crateObject.transform.SetParent(transform);
            IxnenexPoolManager.Return(item.crateObject);
        }
        IxnenexPoolManager.Return(customer);
        crewInUse -= 1;
        CheckDoneTrade();
    }

    public void CheckDoneTrade()
    {
        // The finished callback runs every time this check passes. The status is not tested first.
        if (peopleAmount <= 0 && crewInUse <= 0)
        {
            status = Status.DONE;
            tradeFinishedCallback(this);
        }
    }

    /// <summary>
    /// Gets the randomized path for the trade path.
    /// </summary>
    public List<Waypoint> getRandomTradePath()
    {
        List<Waypoint> ret = new List<Waypoint>();
        //Add both paths together. the first path will start at the merchant then go to the center of the trade area, but the second path will branch out to different market locations FROM that center.
        ret.AddRange(pathHolder.GetPath("npc" + UnityEngine.Random.Range(1, 3)).pathWaypoints);
        ret.AddRange(pathHolder.GetPath("npc" + UnityEngine.Random.Range(1, 3)).getFlippedWaypoints());
        return ret;
    }

    public PriceSetter.PriceSetting GetSettingOf(string key)
    {
        // The key match is exact. An empty key matches any slot whose setting was never given an
        // item.
        for (int i = 0; i < settings.Length; i++)
        {
            if (settings[i].key == key)
            {
                return settings[i];
            }
        }
        // An unknown key falls back to slot 0's setting, not to a zero price.
        return settings[0];
    }

    public void CustomerVisiting(GameObject potentialCustomer)
    {
        Customer customer = potentialCustomer.GetComponent<Customer>();
        if (customer != null && customer.attemptedpurchase == false)
        {
            // The flag makes sure each customer tries to buy only once, even if the waypoint is
            // reached again.
            customer.attemptedpurchase = true;
            int slotNum = confirmedTradeContainer.GetRandomItemIndex();
            if (slotNum != -1)
            {
                IxnenexPoolManager.Create(EffectDirector.activeDirector.thinkingPrefab, customer.transform.position+new Vector3(0, 10), Quaternion.identity);
                // The customer is held for the trader interval, so the thinking effect is visible
                // before the outcome.
                customer.GetComponent<WaypointFollower>().HoldUp(INTERVAL_BETWEEN_TRADER_ASSIGNMENTS, null);
                string key = confirmedTradeContainer.GetItemAt(slotNum).key;
                PriceSetter.PriceSetting setting = GetSettingOf(key);

                //Try to apply the purchase probability.
                if (Random.Range(0f, 1f) < setting.salePercentage + Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.MARKET_SUCCESS_PERCENTAGE_SKILL_ID].getPercentageBasedOnLevelEffects())
                {
                    // The item is removed now, before the purchase animation, so a later customer
                    // cannot buy the same stock. The amount is 1 or 2, and RemoveAt caps it at
                    // what the slot holds.
                    ResourceContainer.StoredItem purchasedItem = confirmedTradeContainer.RemoveAt(slotNum, Random.Range(1, 3));

                    customer.TriggerPurchase(1f, delegate
                    {
                        if (purchasedItem != null)
                        {
                            Human.CarriedItem carriedItem = new Human.CarriedItem();
                            // A stored crate is used only while there are more crates than items
                            // left. Otherwise a new crate is created from the pool.
                            if (crateStorage.crates.Count > confirmedTradeContainer.ItemAmount())
                            {
                                carriedItem.crateObject = crateStorage.TakeCrate();
                            }
                            else
                            {
                                carriedItem.crateObject = IxnenexPoolManager.Create(crewRenderer.cratePrefab, customer.transform.position, Quaternion.identity);
                            }
                            carriedItem.itemData = purchasedItem;
                            carriedItem.crateObject.transform.position = customer.transform.position + new Vector3(0f, 3.5f);
                            customer.GetComponent<Human>().Take(carriedItem);

                           

                            GameObject coin = IxnenexPoolManager.Create(EffectDirector.activeDirector.flyingCoinPrefab, Vector3.zero, Quaternion.identity);
                            coin.transform.SetParent(EffectDirector.activeDirector.uiEffectHolder.transform);
                            coin.transform.localScale = (Vector3.one * 2);
                            coin.transform.position = Camera.main.WorldToScreenPoint(customer.transform.position + new Vector3(0, 5));
                            EffectDirector.SmoothMoveCanvas(coin, EffectDirector.activeDirector.uiGoldPanel.transform.position.x, EffectDirector.activeDirector.uiGoldPanel.transform.position.y, 1f).OnComplete(delegate ()
                            {
                                MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.coinParticleCollisionSound, 1.0f, 1.0f, 1.0f, true, false, false, false, 0.1f);
                                IxnenexPoolManager.Return(coin);
                            });
                            
                            EffectDirector.activeDirector.CreateFlyingText("-" + purchasedItem.amount, ResourceLoader.activeLoader.GetResource(purchasedItem.key).icon, Camera.main.WorldToScreenPoint(customer.transform.position + new Vector3(0, -16f)), false, 2f, delegate
                            {
                                //Check the purchasedItem, apply the sale price, raised by the market price skill.
                                Profile.getInstance().activeSession.resources.ChangeMoneyBy((int)(setting.salePrice * purchasedItem.amount * (1 + Profile.getInstance().activeSession.captain.gameSkills.availableSkills[GameSkills.MARKET_PRICE_SKILL_ID].getPercentageBasedOnLevelEffects())));
                            });
                        }
                    });
                }
                else
                {
                    customer.TriggerCancel(1f);
                }
            }
        }
    }
}
