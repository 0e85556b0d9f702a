/*
 * Builds a price comparison table from a PriceDiscovery and the active GameSession, and slides it
 * in and out as an overlay menu. Init lays out a header row with one icon per discovered resource
 * and pads the rest of that row with "not available" icons. It then adds one row per discovered
 * town with the town name, an optional marker for the current island, the trade post refresh day
 * and one price cell per resource. Header icons and price cells both walk discoveredPrices in the
 * same order, so each cell sits under its own resource's icon. Show runs Init only on its first
 * call; later calls just replay the open animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PriceComparer : MonoBehaviour
{
    public GameObject cityNamePrefab;
    public GameObject priceInfoPrefab;
    public GameObject dayInfoPrefab;
    public GameObject resourceIconPrefab;
    public GameObject missingResourceIconPrefab;
    public GameObject activeCityMarkerPrefab;
    public RectTransform rightPanel;
    public RectTransform bottomPanel;

    public Sprite[] daySprites;
    public Sprite[] priceSprites;
    public Sprite itemNotAvailableSprite;

    public RectTransform overlay;

    /// <summary>
    /// Top y of the town rows; price cells step down 30 per row, e.g. row 2 price cells sit at -76
    /// - 2 - 60 = -138.
    /// </summary>
    private const float BASE_Y = -76;

    private const float BASE_X = 25;
    private const float BASE_RESOURCE_X = 172;
    private const float BASE_RESOURCE_Y = -24;
    private const float RESOURCE_GAP = 58;

    public GamepadMultiRowMenu menu;

    /// <summary>
    /// Set after the first Init and never cleared in this class, so the table is built once and
    /// reused by later Show calls.
    /// </summary>
    private bool initialized;
    
    /**
     * Initialize with discovery data
     */
    public void Init (PriceDiscovery pd, GameSession activeSession)
    {
        int column = 0;

        foreach(KeyValuePair<string, PriceDiscovery.PriceInfo> kvp in pd.discoveredPrices)
        {
            GameObject g = IxnenexPoolManager.Create(resourceIconPrefab, Vector3.zero, Quaternion.identity);
            g.transform.SetParent(overlay);
            g.transform.localScale = Vector3.one;

            // GetComponentsInChildren includes the prefab root, and the resource icon is written
            // to the entry at index 1, so the prefab needs at least two Image components.
            Image[] img = g.GetComponentsInChildren<Image>();

            img[1].sprite = ResourceLoader.activeLoader.GetResource(kvp.Key).icon;

            RectTransform rt = g.transform as RectTransform;
            // Columns sit 58 apart from x 172, e.g. the third resource (column 2) lands at 172 + 116
            // = 288.
            rt.anchoredPosition = new Vector2(BASE_RESOURCE_X + RESOURCE_GAP * column, BASE_RESOURCE_Y);


            column++;
        }

        // Both panels start where the header columns end, 6 units short of the next column; with 4
        // discovered resources that is 172 + 58 * 4 - 6 = 398.
        bottomPanel.sizeDelta = new Vector2(BASE_RESOURCE_X + RESOURCE_GAP * column - 6, bottomPanel.sizeDelta.y);
        rightPanel.offsetMin = new Vector2(BASE_RESOURCE_X + RESOURCE_GAP * column - 6, 12);

        // make all missing resources show up with a "not available" icon
        for (int i = column; i < TradePostTileStruct.possible_resource_ids.Length; i++)
        {
            // Padding continues from the column after the last discovered resource, so with 4
            // discovered out of 6 possible ids these icons fill columns 4 and 5.
            GameObject g = IxnenexPoolManager.Create(missingResourceIconPrefab, Vector3.zero, Quaternion.identity);
            g.transform.SetParent(overlay);
            g.transform.localScale = Vector3.one;

            RectTransform rt = g.transform as RectTransform;
            rt.anchoredPosition = new Vector2(BASE_RESOURCE_X + RESOURCE_GAP * i, BASE_RESOURCE_Y);
        }
        

        for(int i = 0; i < pd.discoveredTowns.Count; i++)
        {
            // init info for each discovered town
            GameObject g = IxnenexPoolManager.Create(cityNamePrefab, Vector3.zero, Quaternion.identity);
            g.transform.SetParent(overlay);
            g.transform.localScale = Vector3.one;

            g.GetComponent<TextMeshProUGUI>().text = activeSession.currentMap.islands[pd.discoveredTowns[i]].name;

            RectTransform rt = g.transform as RectTransform;
            // Name labels step down by their own height plus 2, e.g. a 28-tall label puts row 1 at
            // -76 - 2 - 30 = -108.
            rt.anchoredPosition = new Vector2(BASE_X, BASE_Y-2-(rt.sizeDelta.y+2) * i);

            // The marker appears only on the island screen, and only for the town whose id equals
            // the session's islandId.
            if(activeSession.currentScreen == GameSession.CURRENT_SCREEN.ISLAND)
            {
                if(activeSession.islandId == pd.discoveredTowns[i])
                {

                    // put a marker that this is where we are if we're at the trade post
                    GameObject marker = IxnenexPoolManager.Create(activeCityMarkerPrefab, Vector3.zero, Quaternion.identity);
                    marker.transform.SetParent(overlay);
                    marker.transform.localScale = Vector3.one;

                    RectTransform markerRect = marker.transform as RectTransform;
                    // Right-aligns the marker inside the name label with a 2 unit margin and
                    // lowers it by half its own height.
                    markerRect.anchoredPosition = new Vector2(BASE_X + rt.sizeDelta.x-markerRect.sizeDelta.x-2, BASE_Y - (rt.sizeDelta.y + 2) * i - markerRect.sizeDelta.y / 2);
                }
            }

            // A town without a tradepost tile yields null here, which skips the refresh-day icon
            // and makes every price cell in the row show the not-available sprite.
            TradePostTileStruct tp = activeSession.currentMap.islands[pd.discoveredTowns[i]].GetFirstTileWithType("ixnenex_tradepost") as TradePostTileStruct;

            if(tp != null)
            {
                // init the refresh date
                GameObject gi = IxnenexPoolManager.Create(dayInfoPrefab, Vector3.zero, Quaternion.identity);
                gi.transform.SetParent(overlay);
                gi.transform.localScale = Vector3.one;

                // refreshDay is used directly as an index into daySprites, so it must stay below
                // daySprites.Length.
                gi.GetComponent<Image>().sprite = daySprites[tp.refreshDay];

                rt = gi.transform as RectTransform;
                rt.anchoredPosition = new Vector2(136, BASE_Y - 30 * i);
            }
            

            // Reset so each town's price cells restart at the first header column.
            column = 0;
            // init price info for each discovered price
            foreach(KeyValuePair<string, PriceDiscovery.PriceInfo> kvp in pd.discoveredPrices)
            {
                // price info icons
                GameObject gi = IxnenexPoolManager.Create(priceInfoPrefab, Vector3.zero, Quaternion.identity);
                gi.transform.SetParent(overlay);
                gi.transform.localScale = Vector3.one;

                rt = gi.transform as RectTransform;
                // Cells sit 4 units left of their header icon (168 against 172) and move 58 per
                // column like the header.
                rt.anchoredPosition = new Vector2(168 + RESOURCE_GAP * column, BASE_Y-2-30 * i);

                // find the city's index for this price
                int index = -1;

                if(tp != null)
                {
                    // GetPriceIndex maps the resource id to this trade post's price slot; -1 stays
                    // in place when there is no trade post.
                    index = tp.GetPriceIndex(kvp.Key);
                }

                // A -1 index shows itemNotAvailableSprite; any other index is passed with the
                // resource id to pd.GetPerceivedPriceIndex, whose result selects the entry in
                // priceSprites.
                if(index == -1)
                {
                    // -1 means the trade post in question doesn't have this item...
                    gi.GetComponent<Image>().sprite = itemNotAvailableSprite;
                }
                else
                {
                    // otherwise show the price icon
                    gi.GetComponent<Image>().sprite = priceSprites[pd.GetPerceivedPriceIndex(kvp.Key, index)];
                }

                column++;
            }      
        }


        // The bottom panel's top edge ends just below the last row, e.g. with 3 towns it is -76 -
        // 90 = -166.
        bottomPanel.offsetMax = new Vector2(bottomPanel.offsetMax.x, BASE_Y - 30 * pd.discoveredTowns.Count);

        // The remaining panel edges keep a 12 unit margin from the parent.
        bottomPanel.offsetMin = new Vector2(12, 12);


        rightPanel.offsetMax = new Vector2(-12, -12);
    }

    /**
     * Show from bottom
     */
    public void Show()
    {
        // The selection indicator is hidden during the slide and restored, together with a
        // RefreshIndicator call, in the completion callback.
        menu.selectionIndicator.transform.localScale = Vector3.zero;
        MenuManager.OpenWithOverlay(gameObject, menu.transform.GetChild(0).gameObject, menu, new Vector2(0, -1500), delegate {
            menu.selectionIndicator.transform.localScale = Vector3.one;
            menu.RefreshIndicator();
        });

        if (initialized)
        {
            return;
        }
        else
        {
            // Init reads the active session's discovery data as it stands at the first Show.
            Init(Profile.getInstance().activeSession.priceDiscovery, Profile.getInstance().activeSession);
            initialized = true;
        }
    }

    /**
     * Hide to bottom
     */
    public void Close()
    {
        // Interaction is switched off before the closing slide so no button reacts while the panel
        // moves out; the completion callback does nothing.
        menu.interactable = false;
        menu.selectionIndicator.transform.localScale = Vector3.zero;
        MenuManager.CloseWithOverlay(gameObject, menu.transform.GetChild(0).gameObject, menu, new Vector2(0, -1500), delegate
        {
        }, 0.33f, true);
    }
}
