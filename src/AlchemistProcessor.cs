/*
 * Adds the alchemist building's interaction menu, with two production switches whose on/off flags
 * live on the AlchemistTileStruct. Each option shows the current state in its label, calls a
 * toggle method when chosen and an explain method when explained. A toggle flips its flag,
 * rebuilds the open menu from getBuildingOptions so the label changes, and then shows the
 * explanation for the new state. The descriptor prefab is cached in a static field shared by every
 * instance.
 */
using UnityEngine;

public class AlchemistProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
    public static GameObject alchemistDescPrefab = null;

    /// <summary>
    /// The same struct the base class holds, cast so the production flags can be read. The `as`
    /// cast gives null when the struct is of another type, and every member below reads its flags.
    /// </summary>
    AlchemistTileStruct alchemistTile;

    public AlchemistProcessor(IslandTileStruct relatedStruct) : base(relatedStruct)
    {
        alchemistTile = relatedStruct as AlchemistTileStruct;
        // Only the first processor pays for Resources.Load; later ones reuse the static prefab.
        if (alchemistDescPrefab == null)
        {
            alchemistDescPrefab = (GameObject)Resources.Load("buildinginfo/alchemist", typeof(GameObject));
        }
    }

    public BuildingOptionList getBuildingOptions()
    {
        BuildingOptionList options = new BuildingOptionList(TranslationHandler.Translate("ixnenex_alchemist"), tile);
        options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.REFUEL, string.Format(TranslationHandler.Translate("juice_production_status"), alchemistTile.appleJuiceProductionOn ? TranslationHandler.Translate("on") : TranslationHandler.Translate("off")), ToggleJuice, ExplainJuice));
        options.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.REFUEL, string.Format(TranslationHandler.Translate("medicine_production_status"), alchemistTile.medicineProductionOn ? TranslationHandler.Translate("on") : TranslationHandler.Translate("off")), ToggleMedicine, ExplainMedicine));
        return options;
    }

    public GameObject getDescriptor()
    {
        GameObject desc = IxnenexPoolManager.Create(alchemistDescPrefab, Vector3.zero, Quaternion.identity);
        desc.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_alchemist");
        return desc;
    }

    public void ToggleJuice()
    {
        alchemistTile.appleJuiceProductionOn = !alchemistTile.appleJuiceProductionOn;

        // Options are rebuilt after the flip, so the status text reads from the new flag value.
        BuildingInteractionMenu.activeMenu.Refresh(getBuildingOptions(), true);
        ExplainJuice();
    }

    public void ToggleMedicine()
    {
        alchemistTile.medicineProductionOn = !alchemistTile.medicineProductionOn;

        BuildingInteractionMenu.activeMenu.Refresh(getBuildingOptions(), true);
        ExplainMedicine();
    }

    public void ExplainMedicine()
    {
        // The title offers the opposite of the current state. Numbers scale with building level L:
        // the first is (L+1)*2 and the other three are L+1, so level 0 gives 2,1,1,1 and level 2
        // gives 6,3,3,3.
        ExplainAction(string.Format(alchemistTile.medicineProductionOn ? TranslationHandler.Translate("turn_item_production_off") : TranslationHandler.Translate("turn_item_production_on"), TranslationHandler.Translate("res_medicine")), string.Format(TranslationHandler.Translate("medicine_production_description"), (this.tile.buildingLevel + 1) * 2, this.tile.buildingLevel + 1, this.tile.buildingLevel + 1, this.tile.buildingLevel + 1));
    }

    public void ExplainJuice()
    {
        // Juice follows the same pattern with a factor of 3 for the first number: at level 1 it
        // fills 6,2,2.
        ExplainAction(string.Format(alchemistTile.appleJuiceProductionOn ? TranslationHandler.Translate("turn_item_production_off") : TranslationHandler.Translate("turn_item_production_on"), TranslationHandler.Translate("res_apple_juice")), string.Format(TranslationHandler.Translate("juice_production_description"), (this.tile.buildingLevel + 1) * 3, this.tile.buildingLevel + 1, this.tile.buildingLevel + 1));
    }
}
