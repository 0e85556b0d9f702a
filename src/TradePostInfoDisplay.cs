/*
 * Rebuilds the trade-post panel with a translated title and refresh day. It then adds one pooled
 * row per tradeable item, holding its icon and a price label. The price shown is the one the given
 * PriceDiscovery perceives.
 */
using UnityEngine;
using TMPro;




using System.IO;
using static System.Environment;
using System.Xml.Linq; // for Linq to Xml

public class TradePostInfoDisplay : MonoBehaviour {

    public TextMeshProUGUI name;
    public TextMeshProUGUI newItemsOn;
    public GameObject descriptionPrefab;

    public void Init(TradePostTileStruct tile, PriceDiscovery pd)
    {
        name.text = TranslationHandler.Translate("ixnenex_tradepost");
        newItemsOn.text = string.Format(TranslationHandler.Translate("store_refresh_day"), InGameTimer.GetDayTextIcon(tile.refreshDay));

        // Pooled rows from an earlier Init go back first; the height is 106 plus 32 per item, so 3
        // items give 202.
        Util.ReturnAllChildrenOfType<InfoDayDisplay>(transform);
        (transform as RectTransform).sizeDelta = new Vector2((transform as RectTransform).sizeDelta.x, 100 + tile.tradeableItems.Length * 32 + 6);

        for(int i = 0; i < tile.tradeableItems.Length; ++i)
        {
            GameObject row = IxnenexPoolManager.Create(descriptionPrefab, Vector3.zero, Quaternion.identity);
            row.GetComponent<InfoDayDisplay>().Set(ResourceLoader.activeLoader.GetResource(tile.tradeableItems[i].key).icon);
            // The perceived index may differ from the item's real one; such rows get a (?) after
            // the label.
            int pdPrice = pd.GetPerceivedPriceIndex(tile.tradeableItems[i].key, tile.tradeableItems[i].priceIndex);
            row.GetComponentInChildren<TextMeshProUGUI>().text = TranslationHandler.Translate(getPricingText(pdPrice));
            if(pdPrice != tile.tradeableItems[i].priceIndex)
            {
                TextMeshProUGUI t = row.GetComponentInChildren<TextMeshProUGUI>();
                t.text += "(?)";
            }

            row.transform.SetParent(transform);
            // Scale is reset after reparenting, and rows stack under the title and refresh line,
            // one row height apart.
            row.transform.localScale = Vector2.one;
            (row.transform as RectTransform).anchoredPosition = new Vector2(4, -(name.rectTransform.sizeDelta.y + newItemsOn.rectTransform.sizeDelta.y + (row.transform as RectTransform).sizeDelta.y * i));
        }

    }

    /// <summary>
    /// Maps 0 to 3 onto translation keys; any other index, negative ones included, reads as very
    /// expensive.
    /// </summary>
    public static string getPricingText(int index)
    {
        switch(index)
        {
            case 0:
                return "pricing_cheap";
            case 1:
                return "pricing_below_normal";
            case 2:
                return "pricing_normal";
            case 3:
                return "pricing_expensive";
            default:
                return "pricing_very_expensive";
        }
    }

}
