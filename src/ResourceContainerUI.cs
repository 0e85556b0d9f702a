/*
 * Lays out a grid of pooled slot buttons for a ResourceContainer and registers them row by row
 * with a gamepad menu. Slot clicks, right clicks and hovers are passed to the caller's callbacks
 * as a slot index plus an amount set by the held triggers. Init must run first: it stores the
 * callbacks, listens on an observer channel and on the container's change event, and builds the
 * grid through Refresh. After that, RefreshSlots redraws the same slot objects whenever the
 * container changes or a channel message arrives. Slot index and grid position convert as index =
 * col + w * row.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

using Rewired;

public class ResourceContainerUI : MonoBehaviour, ObserverEngine.ObserverListener
{
	/// <summary>
	/// Receive refreshes for any message on this channel, whatever its content.
	/// </summary>
	public static readonly string RC_UI_CHANNEL = "ResourceContainerUI";
	public static readonly string RC_UI_REFRESH = "Refresh";

	/// <summary>
	/// The amount passed is the stack size from GetStackAmount, capped at the item's amount in that
	/// slot.
	/// </summary>
	public delegate void ResourceContainerAction(ResourceContainerUI activeContainer, int slotNum, int amount);
	public delegate void NormalButtonCallback();
	private ResourceContainerAction clickCallback;
	private ResourceContainerAction hoverCallback;
	private ResourceContainerAction rightClickCallback;
	private NormalButtonCallback confirmCallback;
	private NormalButtonCallback cancelCallback;
	public TextMeshProUGUI header;
	public GameObject resourceSlotPrefab;
	public RectTransform slotContainer;
	private Rewired.Player inputHandler;
	public List<ResourceSlotUI> activeSlots = new List<ResourceSlotUI>();
	public ResourceContainer currentContainer;
	private ResourceLoader assetList;
	public float xBorderLen;
	public float yBorderLen;
	public Button ConfirmButton;
	public Button CloseButton;
	public float gap;
	private Image bg;
	public GamepadMultiRowMenu containerMenu;
	private int w;
	private int h;
	/// <summary>
	/// Any value of zero or below means no width limit.
	/// </summary>
	private int maxW = -1;
	private List<string> markedList;
	public RawImage[] horizontalBorders;
	public RawImage[] verticalBorders;
	private bool enableButtons;
	/// <summary>
	/// The confirm and close buttons appear only when enableButtons is true and their callback is
	/// non-null. When isDisplay is true, the menu is opened through MenuManager.
	/// </summary>
	public void Init(string _header, ResourceContainer baseContainer, ResourceLoader _assetList, List<string> _markedItems, int _maxW, ResourceContainerAction onClickCallback, ResourceContainerAction onRightClickCallback, ResourceContainerAction _hoverCallback, NormalButtonCallback _confirmCallback, NormalButtonCallback _cancelCallback, bool _enableButtons, bool isDisplay = false)
	{
		SingletonTemplate<ObserverEngine>.instance.AddListener(RC_UI_CHANNEL, this);
		header.text = _header;
		markedList = _markedItems;
		enableButtons = _enableButtons;
		maxW = _maxW;
		hoverCallback = _hoverCallback;
		clickCallback = onClickCallback;
		rightClickCallback = onRightClickCallback;
		assetList = _assetList;
		inputHandler = ReInput.players.GetPlayer(0);
		// Refresh uses bg and containerMenu, so they are fetched here first if not already
		// assigned.
		if (bg == null)
		{
			bg = GetComponent<Image>();
		}
		if (containerMenu == null)
		{
			containerMenu = GetComponent<GamepadMultiRowMenu>();
		}
		if (currentContainer != null)
		{
			// Unsubscribes from the previous container before switching, so its changes stop
			// redrawing this grid.
			currentContainer.onContainerChanged.RemoveListener(RefreshSlots);
		}
		currentContainer = baseContainer;
		Refresh();
		confirmCallback = _confirmCallback;
		cancelCallback = _cancelCallback;
		if (!enableButtons || confirmCallback == null)
		{
			ConfirmButton.gameObject.SetActive(false);
		}
		else
		{
			ConfirmButton.gameObject.SetActive(true);
		}
		if (!enableButtons || cancelCallback == null)
		{
			CloseButton.gameObject.SetActive(false);
		}
		else
		{
			CloseButton.gameObject.SetActive(true);
		}
		// The listener on the container shown before was removed above, so each change runs
		// RefreshSlots once.
		baseContainer.onContainerChanged.AddListener(new UnityAction(RefreshSlots));
		if (isDisplay)
		{
			MenuManager.AttemptOpen(containerMenu, false);
		}
	}
	/// <summary>
	/// Expects activeSlots to hold one slot for each index below storageCapacity, as Refresh leaves
	/// it. It re-adds each button to the cleared menu and reinitialises the slot with its item or
	/// as blank.
	/// </summary>
	private void RefreshSlots()
	{
		containerMenu.ClearButtons(false, false);
		for (int row = 0; row < h; row++)
		{
			for (int col = 0; col < w; col++)
			{
				int index = col + w * row;
				// The break ends only the current row, so the last row can be partial: with
				// capacity 10 and w 4, row 2 stops at column 2.
				if (index >= currentContainer.storageCapacity)
				{
					break;
				}
				containerMenu.Add(activeSlots[index].GetComponent<Button>(), row);
				// A slot shows an item only if the list reaches that index, the entry is non-null
				// and its amount is above zero.
				if (currentContainer.currentItems.Count > index && currentContainer.currentItems[index] != null && currentContainer.currentItems[index].amount > 0)
				{
					activeSlots[index].Init(currentContainer.currentItems[index], assetList.GetResource(currentContainer.currentItems[index].key).icon, OnButtonClicked, OnRightClicked, OnButtonHover, col, row);
					activeSlots[index].SetMark(markedList.Contains(currentContainer.currentItems[index].key));
				}
				else
				{
					activeSlots[index].InitBlank(HideHint);
				}
			}
		}
	}
	public ResourceSlotUI GetSlot(int slotnum)
	{
		if (slotnum < activeSlots.Count)
		{
			return activeSlots[slotnum];
		}
		return null;
	}
	private void Refresh()
	{
		activeSlots.Clear();
		float slotSize = -1f;
		Util.ReturnAllChildren(slotContainer);
		// Width is capacity / 3 + 1, capped by maxW, and height rounds capacity / w up. Capacity
		// 12 gives w 5, h 3. Capacity 20 with maxW 6 gives w 6, h 4.
		w = currentContainer.storageCapacity / 3 + 1;
		if (maxW > 0 && w > maxW)
		{
			w = maxW;
		}
		h = currentContainer.storageCapacity / w + (currentContainer.storageCapacity % w > 0 ? 1 : 0);
		if (slotSize < 0f)
		{
			// The prefab Image's width is used for both axes, so slots are treated as square.
			slotSize = resourceSlotPrefab.GetComponent<Image>().rectTransform.sizeDelta.x;
		}
		// Each slot takes slotSize + gap plus a border on each side: w 5, slot 32 and gap 4 give
		// 180 + 2 * xBorderLen.
		bg.rectTransform.sizeDelta = new Vector2(w * (gap + slotSize) + xBorderLen * 2f, h * (gap + slotSize) + yBorderLen * 2f);
		foreach (RawImage border in horizontalBorders)
		{
			RectTransform borderTransform = border.transform as RectTransform;
			// Border length covers h - 2 slot pitches, and the uvRect height of h - 2 tiles the
			// texture once per pitch.
			borderTransform.sizeDelta = new Vector2(borderTransform.sizeDelta.x, (slotSize + gap) * (h - 2));
			Rect uv = border.uvRect;
			uv.height = h - 2;
			border.uvRect = uv;
		}
		foreach (RawImage border in verticalBorders)
		{
			RectTransform borderTransform = border.transform as RectTransform;
			borderTransform.sizeDelta = new Vector2((slotSize + gap) * (w - 2), borderTransform.sizeDelta.y);
			Rect uv = border.uvRect;
			uv.width = w - 2;
			border.uvRect = uv;
		}
		containerMenu.ClearButtons(false, false);
		for (int row = 0; row < h; row++)
		{
			for (int col = 0; col < w; col++)
			{
				int index = col + w * row;
				if (index >= currentContainer.storageCapacity)
				{
					break;
				}
				// The creation position does not matter, since the anchored position is set after
				// reparenting.
				GameObject slotObject = IxnenexPoolManager.Create(resourceSlotPrefab, transform.position, Quaternion.identity);
				slotObject.transform.SetParent(slotContainer);
				ResourceSlotUI slot = slotObject.GetComponent<ResourceSlotUI>();
				if (currentContainer.currentItems.Count > index && currentContainer.currentItems[index] != null && currentContainer.currentItems[index].amount > 0)
				{
					slot.Init(currentContainer.currentItems[index], assetList.GetResource(currentContainer.currentItems[index].key).icon, OnButtonClicked, OnRightClicked, OnButtonHover, col, row);
					slot.SetMark(markedList.Contains(currentContainer.currentItems[index].key));
				}
				else
				{
					slot.InitBlank(HideHint);
				}
				// Registers the button under its row, so the gamepad menu navigates in the same
				// grid order.
				containerMenu.Add(slotObject.GetComponent<Button>(), row);
				activeSlots.Add(slot);
				(slotObject.transform as RectTransform).anchoredPosition = new Vector2(xBorderLen + (slotSize + gap) * col, -yBorderLen - (slotSize + gap) * row);
				slotObject.transform.localScale = Vector3.one;
			}
		}
		// The whole panel is drawn at double scale.
		transform.localScale = Vector3.one * 2f;
	}
	public void HideHint(int x, int y)
	{
		EffectDirector.activeDirector.HideHint();
	}
	/// <summary>
	/// L2 alone gives 10, R2 alone 100, both 1000 and neither 1. With R2 held on a stack of 37,
	/// callers pass 37.
	/// </summary>
	private int GetStackAmount()
	{
		if (inputHandler.GetButton(PlayerInputAxes.GetL2SpecialName()))
		{
			if (inputHandler.GetButton(PlayerInputAxes.GetR2SpecialName()))
			{
				return 1000;
			}
			return 10;
		}
		if (inputHandler.GetButton(PlayerInputAxes.GetR2SpecialName()))
		{
			return 100;
		}
		return 1;
	}
	private void OnButtonClicked(int x, int y)
	{
		// x and y are the column and row the slot got in Init, turned back into an index with x +
		// w * y.
		if (y < h && clickCallback != null && currentContainer.currentItems[x + w * y] != null)
		{
			clickCallback(this, x + w * y, Mathf.Min(GetStackAmount(), currentContainer.currentItems[x + w * y].amount));
		}
	}
	private void OnRightClicked(int x, int y)
	{
		// With mouse and keyboard it acts only on the frame the right button is released. Any
		// other controller type acts at once.
		bool mouseAndKeyboard = SingletonTemplate<ControllerEngine>.instance.activeControllerType[0] == ControllerEngine.CONTROL_TYPE.MOUSE_AND_KEYBOARD;
		if ((mouseAndKeyboard && Input.GetMouseButtonUp(1)) || !mouseAndKeyboard)
		{
			if (y < h && rightClickCallback != null && currentContainer.GetItemAt(x + w * y) != null)
			{
				rightClickCallback(this, x + w * y, Mathf.Min(GetStackAmount(), currentContainer.currentItems[x + w * y].amount));
			}
		}
	}
	private void OnButtonHover(int x, int y)
	{
		if (y < h && hoverCallback != null)
		{
			hoverCallback(this, x + w * y, Mathf.Min(GetStackAmount(), currentContainer.currentItems[x + w * y].amount));
		}
	}
	public void ConfirmAction()
	{
		if (confirmCallback != null)
		{
			confirmCallback();
		}
	}
	/// <summary>
	/// Sends the menu cursor's column and row through the right-click path, so a gamepad gets the
	/// same handling.
	/// </summary>
	public void MarkAction()
	{
		OnRightClicked(containerMenu.GetXIndex(), containerMenu.GetYIndex());
	}
	public void CloseAction()
	{
		if (cancelCallback != null)
		{
			cancelCallback();
		}
	}
	public ResourceContainer.StoredItem RemoveLastExistingItem()
	{
		return null;
	}
	public Vector2 GetSlotButtonPosition(int slotNum)
	{
		// Splits a slot index into column and row: with w 5, slot 7 gives (2, 1).
		return containerMenu.GetButtonPosition(slotNum % w, slotNum / w);
	}
	public GameObject GetButtonObject(int slotNum)
	{
		return containerMenu.GetButtonObject(slotNum % w, slotNum / w);
	}
	public void Receive(ObserverEngine.ObserverMessage message)
	{
		RefreshSlots();
	}
	private void OnDestroy()
	{
		// Removes the change listener so the container no longer calls back into a destroyed UI.
		if (currentContainer != null)
		{
			currentContainer.onContainerChanged.RemoveListener(RefreshSlots);
		}
	}
}
