/*
 * Renders one selectable row of the building interaction menu. Init sets the caption, stores the
 * click and hover callbacks and picks the icon sprite for the icon type. OnClick plays the confirm
 * sound and runs the click callback if there is one. OnSelect runs the hover callback, and
 * OnDeselect hides the shared hint only when a hover callback exists.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingOptionUI : MonoBehaviour
{
    public TextMeshProUGUI caption;
    public Image iconImage;

    private BuildingProcessor.BuildingOption.Callback clickCallback;
    private BuildingProcessor.BuildingOption.HoverCallback hoverCallback;

    [Serializable]
    public struct IconRecord
    {
        public  BuildingProcessor.BuildingOption.ICON_TYPE iconType;
        public Sprite sprite;
    }
    public IconRecord[] possibleIcons;
    public void Init(BuildingProcessor.BuildingOption.ICON_TYPE icon, string _text, BuildingProcessor.BuildingOption.Callback _callback, BuildingProcessor.BuildingOption.HoverCallback _hoverCallback)
    {
        caption.text = _text;
        clickCallback = _callback;
        hoverCallback = _hoverCallback;
        // Every matching record is applied, so the last match wins. The icon is sized to twice the
        // sprite's pixel rect, so a 16x16 sprite shows at 32x32; with no match, the sprite and
        // size are left unchanged.
        for (int i = 0; i < possibleIcons.Length; i++)
        {
            if (possibleIcons[i].iconType == icon)
            {
                iconImage.sprite = possibleIcons[i].sprite;
                ((RectTransform)iconImage.transform).sizeDelta = new Vector2(iconImage.sprite.rect.width * 2, iconImage.sprite.rect.height * 2);
            }
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClick()
    {
        MusicHolder.instance.PlayButtonConfirm();
        // Rows built without a click action, such as quests not yet ready, still play the confirm
        // sound.
        if (clickCallback != null)
        {
            clickCallback.Invoke();
        }
    }

    public void OnSelect()
    {
        if (hoverCallback  != null )
        {
            hoverCallback.Invoke();
        }
    }

    /// <summary>
    /// Hides the shared hint only for rows whose hover callback could have shown one.
    /// </summary>
    public void OnDeselect()
    {
        if (hoverCallback != null)
        {
            EffectDirector.activeDirector.HideHint();
        }
    }
}
