/*
 * Runs the forge's menu as two on/off switches for iron ingot and glass production, stored on its
 * ForgeTileStruct. Each option shows the current state. Clicking flips the flag, rebuilds the menu
 * so the label matches, then shows a hint naming the next toggle and the output at the current
 * building level. Hovering shows the same hint.
 */
using TMPro;
using UnityEngine;

public class ForgeProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
  public static GameObject forgeDescPrefab = null;

  private ForgeTileStruct forgeTile;

  public ForgeProcessor(IslandTileStruct relatedStruct) : base(relatedStruct)
  {
    // The ForgeTileStruct cast holds the production flags; CreateTileStruct builds that type for
    // ixnenex_forge, and for any other type this is null.
    forgeTile = relatedStruct as ForgeTileStruct;
    if (forgeDescPrefab == null)
    {
      forgeDescPrefab = (GameObject)Resources.Load("buildinginfo/forge", typeof(GameObject));
    }
  }

  public BuildingOptionList getBuildingOptions()
  {
    BuildingOptionList optionList = new BuildingOptionList(TranslationHandler.Translate("ixnenex_forge"), tile);
    optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.MINE, string.Format(TranslationHandler.Translate("iron_ingot_production_status"), forgeTile.ingotProductionOn ? TranslationHandler.Translate("on") : TranslationHandler.Translate("off")), new BuildingOption.Callback(ToggleIron), new BuildingOption.HoverCallback(ExplainIron), false));
    optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.REFUEL, string.Format(TranslationHandler.Translate("glass_production_status"), forgeTile.glassProductionOn ? TranslationHandler.Translate("on") : TranslationHandler.Translate("off")), new BuildingOption.Callback(ToggleGlass), new BuildingOption.HoverCallback(ExplainGlass), false));
    return optionList;
  }

  public GameObject getDescriptor()
  {
    GameObject descriptor = IxnenexPoolManager.Create(forgeDescPrefab, Vector3.zero, Quaternion.identity);
    descriptor.GetComponentInChildren<TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_forge");
    return descriptor;
  }

  public void ToggleGlass()
  {
    forgeTile.glassProductionOn = !forgeTile.glassProductionOn;
    // Refresh must follow the flip so the on/off label is rebuilt from the new state before the
    // hint is shown.
    BuildingInteractionMenu.activeMenu.Refresh(getBuildingOptions(), true);
    ExplainGlass();
  }

  public void ToggleIron()
  {
    forgeTile.ingotProductionOn = !forgeTile.ingotProductionOn;
    BuildingInteractionMenu.activeMenu.Refresh(getBuildingOptions(), true);
    ExplainIron();
  }

  public void ExplainIron()
  {
    // Iron numbers scale with level: at level 0 the description gets 2 and 1, and at level 2 it
    // gets 6 and 3.
    ExplainAction(
      string.Format(forgeTile.ingotProductionOn ? TranslationHandler.Translate("turn_item_production_off") : TranslationHandler.Translate("turn_item_production_on"), TranslationHandler.Translate("res_iron_ingot")),
      string.Format(TranslationHandler.Translate("iron_ingot_production_description"), (tile.buildingLevel + 1) * 2, tile.buildingLevel + 1));
  }

  public void ExplainGlass()
  {
    // Glass numbers scale the same way: level 0 gives 5 and 2, and level 1 gives 10 and 4.
    ExplainAction(
      string.Format(forgeTile.glassProductionOn ? TranslationHandler.Translate("turn_item_production_off") : TranslationHandler.Translate("turn_item_production_on"), TranslationHandler.Translate("res_glass")),
      string.Format(TranslationHandler.Translate("glass_production_description"), (tile.buildingLevel + 1) * 5, (tile.buildingLevel + 1) * 2));
  }
}
