/*
 * Rebuilds the storage panel. Old rows go back to the pool, and the occupied inventory slots are
 * counted to size the panel. Each stored item then gets a pooled row with its icon and amount,
 * laid out in two columns.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;




using System.IO;
using static System.Environment;
using System.Xml.Linq; // for Linq to Xml




public class StorageInfoDisplay : MonoBehaviour {

    public TextMeshProUGUI name;
    public GameObject descriptionPrefab;

    public void Init(StorageTileStruct tile)
    {
        name.text = TranslationHandler.Translate("ixnenex_storage");


        // Clears rows from an earlier Init so that a repeated call does not stack them.
        Util.ReturnAllChildrenOfType<InfoDayDisplay>(transform);

        int items = 0;
        for(int i = 0; i < tile.inventory.storageCapacity; ++i)
        {
            if(tile.inventory.GetItemAt(i) != null)
            {
                items++;
            }
        }

        // Height is the title plus 32 per pair of items, rounded up: 5 items give 64 + 32, plus
        // the title and 12.
        transform.localScale = Vector3.one;
        (transform as RectTransform).sizeDelta = new Vector2((transform as RectTransform).sizeDelta.x, name.rectTransform.sizeDelta.y + (items / 2 * 32) + (items % 2 * 32) + 12);
        // Counts only placed rows, so empty slots leave no gaps in the grid.
        int displayed = 0;
        for (int i = 0; i < tile.inventory.storageCapacity; ++i)
        {
            ResourceContainer.StoredItem si = tile.inventory.GetItemAt(i);
            if(si != null)
            {
                GameObject row = IxnenexPoolManager.Create(descriptionPrefab, Vector3.zero, Quaternion.identity);
                row.GetComponent<InfoDayDisplay>().Set(ResourceLoader.activeLoader.GetResource(si.key).icon);
                row.GetComponentInChildren<TextMeshProUGUI>().text = TranslationHandler.Translate(si.amount.ToString());

                // Even counts go left at x 4 and odd counts at x 139, with each pair one row
                // lower; the third item lands on the left, one row height down.
                row.transform.SetParent(transform);
                (row.transform as RectTransform).anchoredPosition = new Vector2(4 + 135 * (displayed % 2), -(name.rectTransform.sizeDelta.y + (row.transform as RectTransform).sizeDelta.y * (displayed / 2)));
                displayed++;

                // Reset for scaling purposes: dragging the thing around sets the scale one way, then the other.
                row.transform.localScale = Vector3.one;
                for(int s = 0; s < row.transform.childCount; ++s)
                {
                    row.transform.GetChild(s).localScale = Vector3.one;
                }
            }
        }
    }
}
