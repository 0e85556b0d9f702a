/*
 * Shows one cell of a container grid: an item's icon, its count and a mark. Presses, right clicks
 * and selection are reported as the column and row given in Init. These use the callbacks set by
 * the last Init or InitBlank; OnDeselected always hides the active hint.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResourceSlotUI : MonoBehaviour
{
	public delegate void OnClick(int x, int y);

	public Image activeDisplay;
	public Image markImage;

	private ResourceContainer.StoredItem item;

	public Text remainingItems;

	private int indexX;

	private int indexY;

	private OnClick pressCallback;

	private OnClick activeHoverCallback;

	private OnClick rightClickCallback;

	/// <summary>
	/// The mark is left unchanged here, and the caller sets it with SetMark.
	/// </summary>
	public void Init(ResourceContainer.StoredItem _item, Sprite sprite, OnClick _activeCallback, OnClick _rightClickCallback, OnClick _hoverCallback, int _indexX, int _indexY)
	{
		item = _item;
		activeDisplay.gameObject.SetActive(true);
		activeDisplay.sprite = sprite;
		remainingItems.text = item.amount.ToString();
		indexX = _indexX;
		indexY = _indexY;
		pressCallback = _activeCallback;
		activeHoverCallback = _hoverCallback;
		rightClickCallback = _rightClickCallback;
		GetComponent<Button>().interactable = true;
	}

	/// <summary>
	/// The press and right-click callbacks are cleared, so a reused blank slot does nothing when
	/// pressed.
	/// </summary>
	public void InitBlank(OnClick _hoverCallback)
	{
		// indexX and indexY keep their earlier values, so the hover callback receives those, or
		// zero on a slot never given an item.
		remainingItems.text = string.Empty;
		activeDisplay.gameObject.SetActive(false);
		// A blank slot never shows the mark.
		markImage.gameObject.SetActive(false);
		activeHoverCallback = _hoverCallback;
		pressCallback = null;
		rightClickCallback = null;
		GetComponent<Button>().interactable = true;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnPress()
	{
		if (pressCallback != null)
		{
			pressCallback(indexX, indexY);
		}
	}

	public void OnRightClick()
	{
		if (rightClickCallback != null)
		{
			rightClickCallback(indexX, indexY);
		}
	}

	public void OnSelected()
	{
		if (activeHoverCallback != null)
		{
			activeHoverCallback(indexX, indexY);
		}
	}

	public void SetMark(bool marked)
	{
		markImage.gameObject.SetActive(marked);
	}

	public void OnDeselected()
	{
		EffectDirector.activeDirector.HideHint();
	}
}
