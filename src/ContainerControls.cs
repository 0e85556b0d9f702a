/*
 * Runs the cargo-transfer panels for three modes: a bazaar trade between the ship and a market, a
 * priced exchange between the ship and a trade post's tile storage, and a plain storage swap. Each
 * Open method stores the ship and the other side's container in shared fields, opens pooled
 * ResourceContainerUI panels through OpenContainer, links them for gamepad border navigation and
 * keeps the caller's callbacks. Slot presses move a stack between containers; if the target can't
 * take it, the stack goes back and a toast is shown. In the exchange, each press also changes a
 * running total kept by TradePendingContainer. The matching Confirm, Cancel or Close method hides
 * hints, returns the panels to the pool, fades the overlay and invokes a stored callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
/// <summary>
/// The private fields are shared by all three modes, so each Open call overwrites the containers,
/// panels and callbacks of whichever mode ran before it.
/// </summary>
public class ContainerControls : MonoBehaviour
{
	/// <summary>
	/// Used for the exchange and storage callbacks; CloseStorage passes a null trade post, and the
	/// other callers pass activeStorage.
	/// </summary>
	public delegate void OnExchangeConfirmed(TradePost targetStorage, ShipData ship);

	/// <summary>
	/// Used for the bazaar callbacks; ConfirmTrade passes the market and ship, while CancelTrade
	/// passes null for both.
	/// </summary>
	public delegate void OnTradeConfirmed(Market targetTradePost, ShipData ship);

	/// <summary>
	/// Every opened panel is parented here, so the canvas positions given to the Open methods are
	/// anchored positions under this canvas.
	/// </summary>
	public GameObject mainCanvas;

	/// <summary>
	/// MarkActive fades this layer in and MarkInactive fades it out; it blocks raycasts only while
	/// a mode is open.
	/// </summary>
	public Image containerOverlay;

	/// <summary>
	/// Every panel except the exchange's player-selling panel is made from this prefab.
	/// </summary>
	public GameObject normalContainerPrefab;

	/// <summary>
	/// The exchange reads TradePendingContainer from the selling panel made from this prefab, so
	/// that component must be on it.
	/// </summary>
	public GameObject exchangeContainerPrefab;

	/// <summary>
	/// Its PriceSetter component is initialized when a new item type is put up for sale in the
	/// bazaar.
	/// </summary>
	public GamepadMultiRowMenu priceSetter;

	/// <summary>
	/// Shown while any mode is open, with a title and text chosen by each Open method.
	/// </summary>
	public StorageTooltip exchangeInfo;

	public ResourceLoader resourceAssets;

	/// <summary>
	/// Ship of the open mode; it goes to the bazaar confirm callback and to CloseStorage's
	/// callback.
	/// </summary>
	private ShipData activeShip;

	/// <summary>
	/// The ship's main container in every mode.
	/// </summary>
	private ResourceContainer tradeContainerShip;

	private ResourceContainerUI shipUi;

	/// <summary>
	/// Only OpenTrade sets this market; bazaar hover prices and price changes go through it.
	/// </summary>
	private Market activeTradePost;

	/// <summary>
	/// The other side of the open mode: the market's container in the bazaar, the trade post tile's
	/// items in the exchange, or the given container in storage mode.
	/// </summary>
	private ResourceContainer tradeContainerIsland;

	/// <summary>
	/// Shows tradeContainerIsland; shipUi shows tradeContainerShip.
	/// </summary>
	private ResourceContainerUI islandUi;

	/// <summary>
	/// Set by OpenTrade; the bazaar methods check both for null before calling them.
	/// </summary>
	private OnTradeConfirmed tradeConfirmedCallback;

	private OnTradeConfirmed tradeCancelledCallback;

	/// <summary>
	/// CancelTradeExchange, CloseStorage and ConfirmTradeExchange call these without a null check,
	/// so a caller must provide both.
	/// </summary>
	private OnExchangeConfirmed exchangeConfirmedCallback;

	private OnExchangeConfirmed exchangeCancelledCallback;

	/// <summary>
	/// Trade post of the exchange mode, supplying merchant items, prices and tax;
	/// OpenStorageExchange leaves it unchanged.
	/// </summary>
	[HideInInspector]
	public TradePost activeStorage;

	/// <summary>
	/// Pending panel with items taken from merchant storage, waiting to be bought.
	/// </summary>
	[HideInInspector]
	public ResourceContainerUI exchangeContainerUIPlayerBuying;

	/// <summary>
	/// Pending panel with ship items offered for sale; its TradePendingContainer holds the net
	/// total for both pending panels.
	/// </summary>
	[HideInInspector]
	public ResourceContainerUI exchangeContainerUIPlayerSelling;

	/// <summary>
	/// Creates a pooled container panel under the main canvas and opens its menu. Every container
	/// opened here has to go through CloseContainer and IxnenexPoolManager.Return.
	/// </summary>
	private ResourceContainerUI OpenContainer(string header, ResourceContainer container, Vector3 canvasPos, ResourceContainerUI.ResourceContainerAction onClick, ResourceContainerUI.ResourceContainerAction onHover, ResourceContainerUI.NormalButtonCallback _confirm, ResourceContainerUI.NormalButtonCallback _cancel, GameObject containerPrefab, bool enableButtons, int maxW = -1)
	{
		// The pool creates the panel at this component's position; the anchored position set next
		// decides where it appears on the canvas.
		GameObject panelObject = IxnenexPoolManager.Create(containerPrefab, base.transform.position, Quaternion.identity);
		panelObject.transform.SetParent(mainCanvas.transform);
		((RectTransform)panelObject.transform).anchoredPosition = canvasPos;
		ResourceContainerUI panel = panelObject.GetComponent<ResourceContainerUI>();
		// Every panel shares the static OnRightClick for marking items and gets the session's
		// marked items; a maxW of -1 is passed on when no width is given.
		panel.Init(header, container, resourceAssets, Profile.getInstance().activeSession.markedItems, maxW, onClick, OnRightClick, onHover, _confirm, _cancel, enableButtons);
		// A pooled panel may still hold border handlers from an earlier use; they are cleared
		// here, and each Open method sets new ones after all of its panels exist.
		panel.containerMenu.onRightBorderReached = null;
		panel.containerMenu.onLeftBorderReached = null;
		panel.containerMenu.onTopBorderReached = null;
		panel.containerMenu.onBottomBorderReached = null;
		MenuManager.AttemptOpen(panel.containerMenu, unique: true);
		return panel;
	}

	/// <summary>
	/// Closes the menu only; each caller then returns the panel object to the pool itself.
	/// </summary>
	public void CloseContainer(ResourceContainerUI rcui)
	{
		// The menu is opened again just before AttemptClose, so the close always acts on a menu
		// that has just been opened.
		MenuManager.AttemptOpen(rcui.containerMenu, unique: true);
		MenuManager.AttemptClose(rcui.containerMenu);
	}

	/// <summary>
	/// Opens the bazaar. Slot presses change the real market and ship containers at once, so the
	/// market stock already differs before ConfirmTrade or CancelTrade is called.
	/// </summary>
	public void OpenTrade(ShipData ship, Vector3 shipCanvasPos, Market tradePost, Vector3 tradeCanvasPos, OnTradeConfirmed _tradeConfirmedCb, OnTradeConfirmed _tradeCancelledCb)
	{
		activeShip = ship;
		ResourceContainer mainShipContainer = ship.mainShipContainer;
		tradeContainerShip = mainShipContainer;
		activeTradePost = tradePost;
		tradeContainerIsland = tradePost.resourceContainer;
		// Only the market panel enables its buttons, but both panels send confirm and cancel to
		// ConfirmTrade and CancelTrade.
		islandUi = OpenContainer(TranslationHandler.Translate("items_to_sell"), tradeContainerIsland, tradeCanvasPos, PressedXTradeIslandContainer, OnMarketSoldItemHover, ConfirmTrade, CancelTrade, normalContainerPrefab, enableButtons: true, -1);
		shipUi = OpenContainer(TranslationHandler.Translate("ship_storage"), mainShipContainer, shipCanvasPos, PressedXTradeShipContainer, OnShipMarketHover, ConfirmTrade, CancelTrade, normalContainerPrefab, enableButtons: false, 5);
		MarkActive();
		exchangeInfo.gameObject.SetActive(true);
		exchangeInfo.Set(TranslationHandler.Translate("bazaar_tooltip"), TranslationHandler.Translate("bazaar_desc"));
		// Pushing right past the ship panel moves focus to the market panel, and pushing left past
		// the market panel moves it back.
		shipUi.containerMenu.onRightBorderReached = PrepareNavigationEvent(islandUi.containerMenu);
		islandUi.containerMenu.onLeftBorderReached = PrepareNavigationEvent(shipUi.containerMenu);
		tradeConfirmedCallback = _tradeConfirmedCb;
		tradeCancelledCallback = _tradeCancelledCb;
	}

	private void MarkActive()
	{
		// MarkInactive passes the last two values in swapped order, which reverses this fade.
		FadeUtil.FadeOutBg(containerOverlay.gameObject, 0.25f, 0.5f, 0f);
		// While the overlay catches raycasts, clicks can't reach the scene behind the panels.
		containerOverlay.raycastTarget = true;
	}

	private void MarkInactive()
	{
		FadeUtil.FadeOutBg(containerOverlay.gameObject, 0.25f, 0f, 0.5f);
		containerOverlay.raycastTarget = false;
	}

	public void OnShipMarketHover(ResourceContainerUI container, int slotNum, int amount)
	{
		// Shows the item name and a sell prompt but no price; the price is chosen later, when
		// PressedXTradeShipContainer opens the price setter.
		EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.priceHintPrefab, EffectDirector.activeDirector.uiEffectHolder.transform as RectTransform, container.GetSlotButtonPosition(slotNum), TranslationHandler.Translate(container.currentContainer.GetItemAt(slotNum).key), TranslationHandler.Translate("sell_item"), closePrevious: true, new Vector2(0.5f, 0f), container.GetButtonObject(slotNum).transform as RectTransform, new Vector2(0.5f, 1.25f));
	}

	public void OnMarketSoldItemHover(ResourceContainerUI container, int slotNum, int amount)
	{
		// The price is looked up by slot index, so it shows whatever ConfirmPrice stored for that
		// market slot.
		EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.priceHintPrefab, EffectDirector.activeDirector.uiEffectHolder.transform as RectTransform, container.GetSlotButtonPosition(slotNum), TranslationHandler.Translate(container.currentContainer.GetItemAt(slotNum).key), activeTradePost.GetPrice(slotNum).ToString(), closePrevious: true, new Vector2(0.5f, 0f), container.GetButtonObject(slotNum).transform as RectTransform, new Vector2(0.5f, 1.25f));
	}

	/// <summary>
	/// Moves amount units from a market slot back into the ship; when the ship can't take them,
	/// they are added back to the market and a toast is shown.
	/// </summary>
	public void PressedXTradeIslandContainer(ResourceContainerUI container, int slotNum, int amount)
	{
		ResourceContainer.StoredItem storedItem = tradeContainerIsland.RemoveAt(slotNum, amount);
		// A null result leaves both containers untouched.
		if (storedItem != null)
		{
			// The resource's stack limit is passed to both the capacity check and the add.
			int maxStackSize = resourceAssets.GetResource(storedItem.key).maxStackSize;
			if (tradeContainerShip.CanAddItem(storedItem.key, storedItem.amount, maxStackSize))
			{
				tradeContainerShip.Add(storedItem.key, storedItem.amount, maxStackSize);
			}
			else
			{
				tradeContainerIsland.Add(storedItem.key, storedItem.amount, maxStackSize);
				ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("storage_container_full"));
			}
		}
	}

	private bool assertObjectSelectionExit(GameObject newObject)
	{
		return false;
	}

	/// <summary>
	/// Puts ship cargo up for sale. If the market already had that item, the stack simply joins it;
	/// if not, the price setter opens for the new stack.
	/// </summary>
	public void PressedXTradeShipContainer(ResourceContainerUI container, int slotNum, int amount)
	{
		ResourceContainer.StoredItem storedItem = tradeContainerShip.RemoveAt(slotNum, amount);
		if (storedItem != null)
		{
			// Checked before the add, because after the add the item is always present.
			bool alreadyOnSale = tradeContainerIsland.hasItem(storedItem.key);
			int maxStackSize = resourceAssets.GetResource(storedItem.key).maxStackSize;
			if (tradeContainerIsland.CanAddItem(storedItem.key, storedItem.amount, maxStackSize))
			{
				if (alreadyOnSale)
				{
					tradeContainerIsland.Add(storedItem.key, storedItem.amount, maxStackSize);
					return;
				}
				ResourceContainer.AddRecord addRecord = tradeContainerIsland.Add(storedItem.key, storedItem.amount, maxStackSize);
				// notAdded counts units the market refused. When it is below the moved amount,
				// some units went in and firstIndex is the slot that gets priced. Example: moving
				// 10 with notAdded 0 opens the setter, and with notAdded 10 it does not.
				if (addRecord.notAdded < storedItem.amount)
				{
					PriceSetter setter = priceSetter.GetComponent<PriceSetter>();
					// The allowed price runs from the base bronze-coin price to twice that, so a
					// base of 40 allows 40 to 80. ConfirmPrice stores the choice and CancelPrice
					// sends the stack back.
					setter.Init(0.5f, resourceAssets.resourceDictionary[storedItem.key].basePriceBronzeCoins, resourceAssets.resourceDictionary[storedItem.key].basePriceBronzeCoins * 2, addRecord.firstIndex, resourceAssets.GetResource(storedItem.key).icon, ConfirmPrice, CancelPrice);
				}
			}
			else
			{
				tradeContainerShip.Add(storedItem.key, storedItem.amount, maxStackSize);
				ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("storage_container_full"));
			}
		}
	}

	/// <summary>
	/// Ends the bazaar without confirming: everything in the market container is moved into the
	/// ship container, and the cancel callback gets nulls.
	/// </summary>
	public void CancelTrade()
	{
		// Hints are anchored to slot buttons of these panels, so they are hidden before the panels
		// go back to the pool.
		EffectDirector.activeDirector.HideHint();
		islandUi.currentContainer.MoveItems(shipUi.currentContainer);
		CloseContainer(shipUi);
		IxnenexPoolManager.Return(shipUi.gameObject);
		CloseContainer(islandUi);
		IxnenexPoolManager.Return(islandUi.gameObject);
		MarkInactive();
		exchangeInfo.gameObject.SetActive(value: false);
		if (tradeCancelledCallback != null)
		{
			tradeCancelledCallback(null, null);
		}
	}

	/// <summary>
	/// Leaves the market container as it is, so items moved there stay on sale, then closes both
	/// panels and passes the market and ship to the callback.
	/// </summary>
	public void ConfirmTrade()
	{
		EffectDirector.activeDirector.HideHint();
		CloseContainer(shipUi);
		IxnenexPoolManager.Return(shipUi.gameObject);
		CloseContainer(islandUi);
		IxnenexPoolManager.Return(islandUi.gameObject);
		MarkInactive();
		exchangeInfo.gameObject.SetActive(value: false);
		if (tradeConfirmedCallback != null)
		{
			tradeConfirmedCallback(activeTradePost, activeShip);
		}
	}

	/// <summary>
	/// Stores the chosen price on the market slot that the price setter was given.
	/// </summary>
	public void ConfirmPrice(int index, PriceSetter.PriceSetting setting)
	{
		activeTradePost.SetPrice(index, setting);
	}

	public void CancelPrice(int index, PriceSetter.PriceSetting setting)
	{
		// Asks for 999999 units from the slot the price setter was given, so the stack placed
		// there goes back to the ship when the player declines to price it.
		ResourceContainer.StoredItem storedItem = tradeContainerIsland.RemoveAt(index, 999999);
		tradeContainerShip.Add(storedItem.key, storedItem.amount, ResourceLoader.GetMaxStackSize(storedItem.key));
	}

	/// <summary>
	/// Each call builds a new UnityEvent, so assigning it to a border replaces the previous handler
	/// instead of adding another one.
	/// </summary>
	private UnityEvent PrepareNavigationEvent(GamepadMultiRowMenu targetMenu)
	{
		UnityEvent navigationEvent = new UnityEvent();
		// The delegate captures targetMenu, so the event keeps focusing that panel until the
		// border is assigned again.
		UnityAction call = delegate
		{
			MenuManager.AttemptOpen(targetMenu, unique: true);
		};
		navigationEvent.AddListener(call);
		return navigationEvent;
	}

	/// <summary>
	/// Opens the priced exchange with four panels: ship cargo, merchant storage, and the pending
	/// buy and sell panels. Items stay in the pending panels until ConfirmTradeExchange moves them
	/// and settles gold, or CloseTradeExchange sends them back.
	/// </summary>
	public void OpenTradeExchange(ShipData ship, Vector3 shipCanvasPos, TradePost storage, Vector3 exchangeCanvasPos, Vector3 tradeCanvasPos, OnExchangeConfirmed _exchangeConfirmedCallback, OnExchangeConfirmed _exchangeCancelledCallback)
	{
		activeShip = ship;
		ResourceContainer mainShipContainer = ship.mainShipContainer;
		tradeContainerShip = mainShipContainer;
		activeStorage = storage;
		tradeContainerIsland = storage.tile.tileItems;
		MarkActive();
		exchangeInfo.gameObject.SetActive(value: true);
		GameSession activeSession = Profile.getInstance().activeSession;
		// The reduced-tax text is shown if the captain has the optimization skill or the tile has
		// a discount. It shows the effective tax ratio as a percentage next to the base income
		// tax, so a ratio of 0.08 shows as 8.
		if (activeSession.captain.gameSkills.availableSkills[GameSkills.OPTIMIZATION_SKILL_ID].level > 0 || activeStorage.tile.discountLevel > 0)
		{
			exchangeInfo.Set(TranslationHandler.Translate("trade"), string.Format(TranslationHandler.Translate("income_tax_reduced"), activeStorage.tile.getTaxRatio(Profile.getInstance().activeSession) * 100f, storage.tile.incomeTax));
		}
		else
		{
			exchangeInfo.Set(TranslationHandler.Translate("trade"), string.Format(TranslationHandler.Translate("income_tax"), storage.tile.incomeTax));
		}
		exchangeContainerUIPlayerBuying = OpenContainer(TranslationHandler.Translate("items_to_buy"), storage.exchangeContainerPlayerBuying, exchangeCanvasPos, PressedXPurchaseContainerStoragePurchase, OnExchangeWindowHover, ConfirmTradeExchange, CancelTradeExchange, normalContainerPrefab, enableButtons: false);
		// The selling panel sits below the buying panel by 50 plus 2.2 times the buying panel's
		// height; a height of 100 puts it 270 units lower. It is the only exchange panel with
		// buttons.
		exchangeContainerUIPlayerSelling = OpenContainer(TranslationHandler.Translate("items_to_sell"), storage.exchangeContainerPlayerSelling, exchangeCanvasPos - new Vector3(0f, 50f + ((RectTransform)exchangeContainerUIPlayerBuying.transform).sizeDelta.y * 2.2f), PressedXSaleContainerStoragePurchase, OnExchangeWindowHover, ConfirmTradeExchange, CancelTradeExchange, exchangeContainerPrefab, enableButtons: true);
		// The merchant storage panel is limited to width 3 and the ship panel to width 5.
		islandUi = OpenContainer(TranslationHandler.Translate("merchant_storage"), tradeContainerIsland, tradeCanvasPos, PressedXStorageContainerStoragePurchase, OnSaleWindowHover, ConfirmTradeExchange, CancelTradeExchange, normalContainerPrefab, enableButtons: false, 3);
		shipUi = OpenContainer(TranslationHandler.Translate("ship_storage"), mainShipContainer, shipCanvasPos, PressedXShipContainerStoragePurchase, OnShipExchangeHover, ConfirmTradeExchange, CancelTradeExchange, normalContainerPrefab, enableButtons: false, 5);
		// Border links: ship right goes to buying; both pending panels go left to the ship and
		// right to merchant storage; buying and selling link up and down; merchant storage left
		// goes to buying.
		shipUi.containerMenu.onRightBorderReached = PrepareNavigationEvent(exchangeContainerUIPlayerBuying.containerMenu);
		exchangeContainerUIPlayerSelling.containerMenu.onRightBorderReached = PrepareNavigationEvent(islandUi.containerMenu);
		exchangeContainerUIPlayerSelling.containerMenu.onLeftBorderReached = PrepareNavigationEvent(shipUi.containerMenu);
		exchangeContainerUIPlayerSelling.containerMenu.onTopBorderReached = PrepareNavigationEvent(exchangeContainerUIPlayerBuying.containerMenu);
		exchangeContainerUIPlayerBuying.containerMenu.onRightBorderReached = PrepareNavigationEvent(islandUi.containerMenu);
		exchangeContainerUIPlayerBuying.containerMenu.onLeftBorderReached = PrepareNavigationEvent(shipUi.containerMenu);
		exchangeContainerUIPlayerBuying.containerMenu.onBottomBorderReached = PrepareNavigationEvent(exchangeContainerUIPlayerSelling.containerMenu);
		islandUi.containerMenu.onLeftBorderReached = PrepareNavigationEvent(exchangeContainerUIPlayerBuying.containerMenu);
		// The pending total gets the same tax ratio that the reduced-tax tooltip shows.
		exchangeContainerUIPlayerSelling.GetComponent<TradePendingContainer>().SetIncomeTax(activeStorage.tile.getTaxRatio(Profile.getInstance().activeSession));
		exchangeConfirmedCallback = _exchangeConfirmedCallback;
		exchangeCancelledCallback = _exchangeCancelledCallback;
	}

	/// <summary>
	/// A positive price ratio means the merchant buys the item, and the hint shows the hovered
	/// amount times the unit price, so 3 units at 12 show 36. Otherwise an error hint says it can't
	/// be sold here.
	/// </summary>
	public void OnShipExchangeHover(ResourceContainerUI container, int slotNum, int amount)
	{
		ResourceContainer.StoredItem itemAt = container.currentContainer.GetItemAt(slotNum);
		if (itemAt != null)
		{
			if (activeStorage.tile.GetPriceRatio(itemAt.key) > 0f)
			{
				EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.priceHintPrefab, EffectDirector.activeDirector.uiEffectHolder.transform as RectTransform, container.GetSlotButtonPosition(slotNum), TranslationHandler.Translate(itemAt.key), (amount * activeStorage.getPrice(itemAt.key)).ToString(), closePrevious: true, new Vector2(0.5f, 0f), container.GetButtonObject(slotNum).transform as RectTransform, new Vector2(0.5f, 1.25f));
			}
			else
			{
				EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.errorHintPrefab, EffectDirector.activeDirector.uiEffectHolder.transform as RectTransform, container.GetSlotButtonPosition(slotNum), TranslationHandler.Translate(container.currentContainer.GetItemAt(slotNum).key), TranslationHandler.Translate("cant_sell_here"), closePrevious: true, new Vector2(0.5f, 0f), container.GetButtonObject(slotNum).transform as RectTransform, new Vector2(0.5f, 1.25f));
			}
		}
	}

	/// <summary>
	/// Opens a free transfer between the ship and a plain container, with no prices, tax or pending
	/// panels; only the storage panel enables buttons.
	/// </summary>
	public void OpenStorageExchange(ShipData ship, Vector3 shipCanvasPos, Vector3 storageCanvasPos, ResourceContainer storage, OnExchangeConfirmed _exchangeConfirmedCallback, OnExchangeConfirmed _exchangeCancelledCallback)
	{
		activeShip = ship;
		ResourceContainer mainShipContainer = ship.mainShipContainer;
		tradeContainerShip = mainShipContainer;
		tradeContainerIsland = storage;
		MarkActive();
		exchangeInfo.gameObject.SetActive(value: true);
		exchangeInfo.Set(TranslationHandler.Translate("storage_tooltip"), TranslationHandler.Translate("storage_desc"));
		// The confirm callback is null here, so this storage view closes only through
		// CloseStorage, which calls the cancel callback stored below.
		shipUi = OpenContainer(TranslationHandler.Translate("ship_storage"), mainShipContainer, shipCanvasPos, PressedXShipContainerStorageExchange, OnItemHover, null, CloseStorage, normalContainerPrefab, enableButtons: false, 5);
		islandUi = OpenContainer(TranslationHandler.Translate("storage_container"), tradeContainerIsland, storageCanvasPos, PressedXStorageContainerStorageExchange, OnItemHover, null, CloseStorage, normalContainerPrefab, enableButtons: true);
		shipUi.containerMenu.onRightBorderReached = PrepareNavigationEvent(islandUi.containerMenu);
		islandUi.containerMenu.onLeftBorderReached = PrepareNavigationEvent(shipUi.containerMenu);
		exchangeConfirmedCallback = _exchangeConfirmedCallback;
		exchangeCancelledCallback = _exchangeCancelledCallback;
	}

	/// <summary>
	/// Used by both pending panels. The value uses the stack's full amount, not the hovered amount,
	/// so 5 units at 10 show 50, and the title shows the count.
	/// </summary>
	public void OnExchangeWindowHover(ResourceContainerUI container, int slotNum, int amount)
	{
		ResourceContainer.StoredItem itemAt = container.currentContainer.GetItemAt(slotNum);
		if (itemAt != null)
		{
			EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.priceHintPrefab, EffectDirector.activeDirector.uiEffectHolder.transform as RectTransform, container.GetSlotButtonPosition(slotNum), TranslationHandler.Translate(itemAt.key) + " (" + itemAt.amount + ")", (itemAt.amount * activeStorage.getPrice(itemAt.key)).ToString(), closePrevious: true, new Vector2(0.5f, 0f), container.GetButtonObject(slotNum).transform as RectTransform, new Vector2(0.5f, 1.25f));
		}
	}

	/// <summary>
	/// Storage mode has no prices, so the hint gives only a label and the item name.
	/// </summary>
	public void OnItemHover(ResourceContainerUI container, int slotNum, int amount)
	{
		ResourceContainer.StoredItem itemAt = container.currentContainer.GetItemAt(slotNum);
		if (itemAt != null)
		{
			EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.errorHintPrefab, EffectDirector.activeDirector.uiEffectHolder.transform as RectTransform, container.GetSlotButtonPosition(slotNum), TranslationHandler.Translate("stored_item"), TranslationHandler.Translate(itemAt.key), closePrevious: true, new Vector2(0.5f, 0f), container.GetButtonObject(slotNum).transform as RectTransform, new Vector2(0.5f, 1.25f));
		}
	}

	/// <summary>
	/// In merchant storage, the value is the hovered amount times the unit price;
	/// OnExchangeWindowHover uses the whole stack instead.
	/// </summary>
	public void OnSaleWindowHover(ResourceContainerUI container, int slotNum, int amount)
	{
		ResourceContainer.StoredItem itemAt = container.currentContainer.GetItemAt(slotNum);
		if (itemAt != null)
		{
			EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.priceHintPrefab, EffectDirector.activeDirector.uiEffectHolder.transform as RectTransform, container.GetSlotButtonPosition(slotNum), TranslationHandler.Translate(itemAt.key), (amount * activeStorage.getPrice(itemAt.key)).ToString(), closePrevious: true, new Vector2(0.5f, 0f), container.GetButtonObject(slotNum).transform as RectTransform, new Vector2(0.5f, 1.25f));
		}
	}

	/// <summary>
	/// The callback runs before CloseTradeExchange, so the pending panels are still filled when it
	/// runs. It gets the session's player ship rather than activeShip.
	/// </summary>
	public void CancelTradeExchange()
	{
		MusicHolder.instance.PlayButtonCancel();
		exchangeCancelledCallback(activeStorage, Profile.getInstance().activeSession.getPlayerShip());
		CloseTradeExchange();
	}

	/// <summary>
	/// Ends storage mode. Transfers were applied as they happened, so nothing is rolled back, and
	/// the callback gets no trade post.
	/// </summary>
	public void CloseStorage()
	{
		MarkInactive();
		exchangeInfo.gameObject.SetActive(value: false);
		EffectDirector.activeDirector.HideHint();
		CloseContainer(shipUi);
		IxnenexPoolManager.Return(shipUi.gameObject);
		CloseContainer(islandUi);
		IxnenexPoolManager.Return(islandUi.gameObject);
		exchangeCancelledCallback(null, activeShip);
	}

	/// <summary>
	/// Rolls back any unconfirmed exchange and closes the four panels. After ConfirmTradeExchange
	/// has emptied the pending panels, these moves have nothing to carry, so confirmed trades close
	/// the same way.
	/// </summary>
	public void CloseTradeExchange()
	{
		EffectDirector.activeDirector.HideHint();
		exchangeInfo.gameObject.SetActive(value: false);
		MarkInactive();
		// Offered items return to the ship and picked purchases return to merchant storage. The
		// total is then cleared so it doesn't carry into the next exchange.
		exchangeContainerUIPlayerSelling.currentContainer.MoveItems(shipUi.currentContainer);
		exchangeContainerUIPlayerBuying.currentContainer.MoveItems(islandUi.currentContainer);
		exchangeContainerUIPlayerSelling.GetComponent<TradePendingContainer>().Clear();
		CloseContainer(shipUi);
		IxnenexPoolManager.Return(shipUi.gameObject);
		CloseContainer(islandUi);
		IxnenexPoolManager.Return(islandUi.gameObject);
		CloseContainer(exchangeContainerUIPlayerBuying);
		IxnenexPoolManager.Return(exchangeContainerUIPlayerBuying.gameObject);
		CloseContainer(exchangeContainerUIPlayerSelling);
		IxnenexPoolManager.Return(exchangeContainerUIPlayerSelling.gameObject);
		// The tutorial check runs after all panels are gone.
		LocalMapScene.instance.CheckShowTutorial();
	}

	/// <summary>
	/// For each slot holding a positive amount, shows a floating +amount with the item's icon. Each
	/// shown stack is 16 world units further along y, so three stacks sit at offsets 0, 16 and 32.
	/// Empty slots don't move the offset.
	/// </summary>
	public void PublishNewItems(ResourceContainer currentContainer, Vector3 position)
	{
		int shownStacks = 0;
		for (int i = 0; i < currentContainer.storageCapacity; i++)
		{
			ResourceContainer.StoredItem itemAt = currentContainer.GetItemAt(i);
			if (itemAt != null && itemAt.amount > 0)
			{
				EffectDirector.activeDirector.CreateFlyingText("+" + itemAt.amount, ResourceLoader.activeLoader.GetResource(itemAt.key).icon, Camera.main.WorldToScreenPoint(position + new Vector3(0f, 16 * shownStacks)), true);
				shownStacks++;
			}
		}
	}

	/// <summary>
	/// Both checks run before any item moves, so a failed check leaves the panels open with their
	/// contents unchanged.
	/// </summary>
	public void ConfirmTradeExchange()
	{
		TradePendingContainer pending = exchangeContainerUIPlayerSelling.GetComponent<TradePendingContainer>();
		Profile profile = Profile.getInstance();
		// The purchase sound plays even when a check below fails.
		MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.purchaseDoneSound, 1f, 1f, 0.5f, true, false, false, false, 0.1f);
		if (!shipUi.currentContainer.CanMoveAllItemsFrom(exchangeContainerUIPlayerBuying.currentContainer))
		{
			ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("dont_have_enough_storage_space"));
			return;
		}
		// The net cost is compared with the player's gold; a zero or negative sum always passes.
		if (pending.sum > profile.activeSession.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD))
		{
			ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("cant_afford_to_buy_items"));
			return;
		}
		// Sold items float up at the building and bought items at the docking ship, each before
		// its pending panel is emptied into its destination.
		PublishNewItems(exchangeContainerUIPlayerSelling.currentContainer, activeStorage.transform.position);
		exchangeContainerUIPlayerSelling.currentContainer.MoveItems(islandUi.currentContainer);
		PublishNewItems(exchangeContainerUIPlayerBuying.currentContainer, LocalMapScene.instance.dockingShip.transform.position);
		exchangeContainerUIPlayerBuying.currentContainer.MoveItems(shipUi.currentContainer);
		// pending.sum is the player's net cost: items taken from the merchant add to it and
		// items offered for sale subtract, so a negative sum means the player is paid and coins
		// fly from the building to the gold panel.
		if (pending.sum < 0)
		{
			EffectDirector.activeDirector.FlyUpCoins(activeStorage.GetComponentInChildren<BuildingInteractionIcon>().gameObject, EffectDirector.activeDirector.uiGoldPanel, 7, 2f);
		}
		else if (pending.sum > 0)
		{
			if (profile.activeSession.tutorialStep == GameSession.TUTORIAL_STEP.VISIT_MARKET)
			{
				profile.activeSession.tutorialStep = GameSession.TUTORIAL_STEP.COMPLETE_QUEST;
			}
			EffectDirector.activeDirector.FlyUpCoins(EffectDirector.activeDirector.uiGoldPanel, activeStorage.GetComponentInChildren<BuildingInteractionIcon>().gameObject, 7, 2f);
		}
		// The net cost is subtracted from the player's money: a sum of 30 takes 30 gold, and a sum
		// of -20 adds 20.
		if (pending.sum != 0)
		{
			profile.activeSession.resources.ChangeMoneyBy(-pending.sum);
		}
		exchangeConfirmedCallback(activeStorage, profile.activeSession.getPlayerShip());
		// The sell task counts as done once no res_wood is left in the ship after the trade.
		if (profile.activeSession.tutorialStep == GameSession.TUTORIAL_STEP.TASK_SELL_WAITING && !shipUi.currentContainer.hasItem("res_wood"))
		{
			profile.activeSession.tutorialStep = GameSession.TUTORIAL_STEP.TASK_SELL_DONE;
		}
		// The pending panels are empty by now, so this only clears the total and closes the
		// panels.
		CloseTradeExchange();
	}

	/// <summary>
	/// Moves a stack from merchant storage into the buying panel and adds amount times unit price
	/// to the pending total; 4 units at 15 add 60.
	/// </summary>
	public void PressedXStorageContainerStoragePurchase(ResourceContainerUI container, int slotNum, int amount)
	{
		if (!assertObjectSelectionExit(container.GetSlot(slotNum).gameObject))
		{
			ResourceContainer.StoredItem storedItem = activeStorage.tile.tileItems.RemoveAt(slotNum, amount);
			if (storedItem != null)
			{
				int maxStackSize = resourceAssets.GetResource(storedItem.key).maxStackSize;
				if (exchangeContainerUIPlayerBuying.currentContainer.CanAddItem(storedItem.key, storedItem.amount, maxStackSize))
				{
					exchangeContainerUIPlayerBuying.currentContainer.Add(storedItem.key, storedItem.amount, maxStackSize);
					exchangeContainerUIPlayerSelling.GetComponent<TradePendingContainer>().Add(storedItem.amount * activeStorage.getPrice(storedItem.key));
				}
				else
				{
					activeStorage.tile.tileItems.Add(storedItem.key, storedItem.amount, maxStackSize);
					ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("storage_container_full"));
				}
			}
		}
	}

	/// <summary>
	/// Moves ship cargo into the selling panel only when the merchant's price ratio for it is
	/// positive; the total gets the negative value, so 4 units at 15 add -60.
	/// </summary>
	public void PressedXShipContainerStoragePurchase(ResourceContainerUI container, int slotNum, int amount)
	{
		if (assertObjectSelectionExit(container.GetSlot(slotNum).gameObject))
		{
			return;
		}
		// The slot is read before anything is removed, so an item the merchant won't buy never
		// leaves the ship.
		ResourceContainer.StoredItem itemAt = shipUi.currentContainer.GetItemAt(slotNum);
		if (itemAt != null && activeStorage.tile.GetPriceRatio(itemAt.key) > 0f)
		{
			itemAt = shipUi.currentContainer.RemoveAt(slotNum, amount);
			if (itemAt != null)
			{
				int maxStackSize = resourceAssets.GetResource(itemAt.key).maxStackSize;
				if (exchangeContainerUIPlayerSelling.currentContainer.CanAddItem(itemAt.key, itemAt.amount, maxStackSize))
				{
					exchangeContainerUIPlayerSelling.currentContainer.Add(itemAt.key, itemAt.amount, maxStackSize);
					exchangeContainerUIPlayerSelling.GetComponent<TradePendingContainer>().Add(-itemAt.amount * activeStorage.getPrice(itemAt.key));
				}
				else
				{
					shipUi.currentContainer.Add(itemAt.key, itemAt.amount, maxStackSize);
					ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("storage_container_full"));
				}
			}
		}
	}

	/// <summary>
	/// Storage mode: moves a ship stack straight into the storage container, with no price
	/// involved.
	/// </summary>
	public void PressedXShipContainerStorageExchange(ResourceContainerUI container, int slotNum, int amount)
	{
		if (assertObjectSelectionExit(container.GetSlot(slotNum).gameObject))
		{
			return;
		}
		ResourceContainer.StoredItem itemAt = shipUi.currentContainer.GetItemAt(slotNum);
		if (itemAt != null)
		{
			itemAt = shipUi.currentContainer.RemoveAt(slotNum, amount);
			if (itemAt != null)
			{
				int maxStackSize = resourceAssets.GetResource(itemAt.key).maxStackSize;
				if (tradeContainerIsland.CanAddItem(itemAt.key, itemAt.amount, maxStackSize))
				{
					tradeContainerIsland.Add(itemAt.key, itemAt.amount, maxStackSize);
				}
				else
				{
					shipUi.currentContainer.Add(itemAt.key, itemAt.amount, maxStackSize);
					ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("storage_container_full"));
				}
			}
		}
	}

	/// <summary>
	/// Storage mode: moves a stack from the storage container into the ship, putting it back if the
	/// ship is full.
	/// </summary>
	public void PressedXStorageContainerStorageExchange(ResourceContainerUI container, int slotNum, int amount)
	{
		if (assertObjectSelectionExit(container.GetSlot(slotNum).gameObject))
		{
			return;
		}
		ResourceContainer.StoredItem itemAt = tradeContainerIsland.GetItemAt(slotNum);
		if (itemAt != null)
		{
			itemAt = tradeContainerIsland.RemoveAt(slotNum, amount);
			if (itemAt != null)
			{
				int maxStackSize = resourceAssets.GetResource(itemAt.key).maxStackSize;
				if (shipUi.currentContainer.CanAddItem(itemAt.key, itemAt.amount, maxStackSize))
				{
					shipUi.currentContainer.Add(itemAt.key, itemAt.amount, maxStackSize);
				}
				else
				{
					tradeContainerIsland.Add(itemAt.key, itemAt.amount, maxStackSize);
					ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("storage_container_full"));
				}
			}
		}
	}

	/// <summary>
	/// Undoes a purchase pick: the stack goes back to merchant storage and Remove gets the same
	/// positive value that the pick added.
	/// </summary>
	public void PressedXPurchaseContainerStoragePurchase(ResourceContainerUI container, int slotNum, int amount)
	{
		ResourceContainer.StoredItem storedItem = exchangeContainerUIPlayerBuying.currentContainer.RemoveAt(slotNum, amount);
		if (storedItem != null)
		{
			int maxStackSize = resourceAssets.GetResource(storedItem.key).maxStackSize;
			if (activeStorage.tile.tileItems.CanAddItem(storedItem.key, storedItem.amount, maxStackSize))
			{
				activeStorage.tile.tileItems.Add(storedItem.key, storedItem.amount, maxStackSize);
				exchangeContainerUIPlayerSelling.GetComponent<TradePendingContainer>().Remove(storedItem.amount * activeStorage.getPrice(storedItem.key));
			}
			else
			{
				exchangeContainerUIPlayerBuying.currentContainer.Add(storedItem.key, storedItem.amount, maxStackSize);
				ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("storage_container_full"));
			}
		}
	}

	/// <summary>
	/// Undoes a sale pick: the stack returns to the ship and Remove gets the same negative value
	/// that PressedXShipContainerStoragePurchase added.
	/// </summary>
	public void PressedXSaleContainerStoragePurchase(ResourceContainerUI container, int slotNum, int amount)
	{
		ResourceContainer.StoredItem storedItem = exchangeContainerUIPlayerSelling.currentContainer.RemoveAt(slotNum, amount);
		if (storedItem != null)
		{
			int maxStackSize = resourceAssets.GetResource(storedItem.key).maxStackSize;
			if (shipUi.currentContainer.CanAddItem(storedItem.key, storedItem.amount, maxStackSize))
			{
				shipUi.currentContainer.Add(storedItem.key, storedItem.amount, maxStackSize);
				exchangeContainerUIPlayerSelling.GetComponent<TradePendingContainer>().Remove(-storedItem.amount * activeStorage.getPrice(storedItem.key));
			}
			else
			{
				exchangeContainerUIPlayerSelling.currentContainer.Add(storedItem.key, storedItem.amount, maxStackSize);
				ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("storage_container_full"));
			}
		}
	}

	/// <summary>
	/// Marks or unmarks the item's key in the session list, which covers every stack of that item,
	/// then sends RC_UI_REFRESH on the container UI channel. It reads only the session and the
	/// given panel, so it can be static.
	/// </summary>
	public static void OnRightClick(ResourceContainerUI container, int slotNum, int amount)
	{
		ResourceContainer.StoredItem itemAt = container.currentContainer.GetItemAt(slotNum);
		if (itemAt != null)
		{
			if (Profile.getInstance().activeSession.markedItems.Contains(itemAt.key))
			{
				Profile.getInstance().activeSession.markedItems.Remove(itemAt.key);
			}
			else
			{
				Profile.getInstance().activeSession.markedItems.Add(itemAt.key);
			}
			SingletonTemplate<ObserverEngine>.instance.SendGameMessage(ResourceContainerUI.RC_UI_CHANNEL, new ObserverEngine.ObserverMessage(ResourceContainerUI.RC_UI_REFRESH));
		}
	}
}
