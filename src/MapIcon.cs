/*
 * Passes one island marker's 2D trigger events and its UI select, deselect and click events to
 * callbacks given at setup, tagging each call with the marker's integer id. Init must run before
 * any event arrives. An event whose callback is still null, or was passed as null, does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapIcon : MonoBehaviour
{
    public delegate void OnIslandEntry(int islandId);
    private int id;

    private OnIslandEntry islandEntryCallback;
    private OnIslandEntry islandLeaveCallback;
    private OnIslandEntry islandSelectCallback;
    private OnIslandEntry islandDeselectCallback;
    private OnIslandEntry islandClickCallback;

    public Image icon;
    public TextMeshProUGUI islandName;
    /// <summary>
    /// Stores the id and callbacks, then sizes the icon to twice the sprite's pixel rect and resets
    /// its scale to one. For example, a 16x24 sprite gives a 32x48 rect.
    /// </summary>
    public void Init(int _id, string _name, Sprite iconSprite, OnIslandEntry _onEntry, OnIslandEntry _onLeave, OnIslandEntry _onSelect, OnIslandEntry _onDeselect, OnIslandEntry _onClick)
    {
        id = _id;
        islandName.text = _name;
        islandEntryCallback = _onEntry;
        islandLeaveCallback = _onLeave;
        islandSelectCallback = _onSelect;
        islandDeselectCallback = _onDeselect;
        islandClickCallback = _onClick;
        icon.sprite = iconSprite;
        icon.rectTransform.sizeDelta = new Vector2(iconSprite.rect.width * 2f, iconSprite.rect.height * 2f);
        icon.rectTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// Fires for any 2D collider that enters this marker's trigger; the other collider is never
    /// inspected.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (islandEntryCallback != null)
        {
            islandEntryCallback(id);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (islandLeaveCallback != null)
        {
            islandLeaveCallback(id);
        }
    }

    public void OnSelect()
    {
        if (islandSelectCallback != null)
        {
            islandSelectCallback(id);
        }
    }

    public void OnDeselect()
    {
        if (islandDeselectCallback != null)
        {
            islandDeselectCallback(id);
        }
    }

    public void OnClick()
    {
        if (islandClickCallback != null)
        {
            islandClickCallback(id);
        }
    }
}
