/*
 * Fills the market panel with a translated title, then one visitor label per day.
 */
using UnityEngine;
using TMPro;


using static System.Environment;
using System.Xml.Linq; // for Linq to Xml

public class MarketInfoDisplay : MonoBehaviour {

    public TextMeshProUGUI name;
    public GameObject[] days;

    public static readonly string[] peopleIndicatorAmounts = new string[] { "a_few_visitors","several_visitors", "pack_of_visitors", "horde_of_visitors", "swarm_of_visitors" };

    public void Init(MarketTileStruct tile)
    {
        name.text = TranslationHandler.Translate("ixnenex_bazaar");

        // Indicator values are 1-based, so 1 picks a_few_visitors and 5 picks swarm_of_visitors;
        // days needs an entry for each indicator.
        for(int i = 0; i < tile.peopleIndicator.Length; ++i)
        {
            days[i].GetComponentInChildren<TextMeshProUGUI>().text = TranslationHandler.Translate(peopleIndicatorAmounts[tile.peopleIndicator[i] - 1]);
        }


    }
}
