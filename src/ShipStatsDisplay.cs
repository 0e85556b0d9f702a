/*
 * Fills a stats panel for one ship by translating each label template and inserting the value.
 * When a second ship is given, its values are added in parentheses for comparison. The price line
 * shows either the plain list price or, when an adjusted price is passed, that price with a
 * rounded percent-off figure.
 */
using UnityEngine;
using TMPro;

public class ShipStatsDisplay : MonoBehaviour {

    public TextMeshProUGUI shipSize;
    public TextMeshProUGUI maxShipFuel;
    public TextMeshProUGUI fuelConsumption;
    public TextMeshProUGUI storageSize;
    public TextMeshProUGUI necessaryCrewSize;
    public TextMeshProUGUI maxCrewSize;
    public TextMeshProUGUI maxUpgradeSlots;
    public TextMeshProUGUI goldCost;

    /// <summary>
    /// Rounds to two decimals, so 0.12345 becomes 0.12.
    /// </summary>
    private float formatFuel(float fuel) {
        return Mathf.Round(fuel * 100f)/100;
    }

    public void Set(ShipData original, ShipData comparedWith, int adjustedPrice = -1) {
        shipSize.text = TranslationHandler.Translate(ShipData.ShipTypeToSizeString(original.shipType));
        maxShipFuel.text = string.Format(TranslationHandler.Translate("ship_max_fuel"), Mathf.Round(original.maxFuel).ToString());
        fuelConsumption.text = string.Format(TranslationHandler.Translate("ship_fuel_per_second"), formatFuel(original.getBaseConsumptionPerSecond()).ToString());
        storageSize.text = string.Format(TranslationHandler.Translate("ship_storage_size"), (original.mainShipContainer.storageCapacity).ToString());
        necessaryCrewSize.text = string.Format(TranslationHandler.Translate("ship_necessary_people_size"), (original.optimalCrew).ToString());
        maxCrewSize.text = string.Format(TranslationHandler.Translate("ship_max_people_size"), (original.maxCrew).ToString());
        maxUpgradeSlots.text = string.Format(TranslationHandler.Translate("ship_max_module_slots"), (original.addonSlotAmount).ToString());

        // -1 means no adjusted price was given. Any other value goes through the percent-off
        // template, even if it equals the list price.
        if (adjustedPrice == -1) {
            goldCost.text = original.shipPrice.ToString();
        } else {
            // The percent off comes from the adjusted price over the list price: 700 out of 1000
            // gives 100 - 70 = 30.
            goldCost.text = string.Format(TranslationHandler.Translate("price_x_off"), adjustedPrice, 
            Mathf.RoundToInt(100f - ((float)adjustedPrice / (float)original.shipPrice)* 100f));
        }

        if(comparedWith != null) {
            // The compared fuel keeps two decimals, while the main value above is rounded to a
            // whole number.
            maxShipFuel.text += "(" + formatFuel(comparedWith.maxFuel) + ")";
            fuelConsumption.text += "(" + formatFuel(comparedWith.getBaseConsumptionPerSecond()) + ")";
            storageSize.text += "(" + (comparedWith.mainShipContainer.storageCapacity).ToString() + ")";
            necessaryCrewSize.text += "(" + (comparedWith.optimalCrew).ToString() + ")";
            maxCrewSize.text += "(" + (comparedWith.maxCrew).ToString() + ")";
            maxUpgradeSlots.text += "(" + (comparedWith.addonSlotAmount).ToString() + ")";
        }
    }
}
