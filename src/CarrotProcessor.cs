/*
 * Runs the carrot building's menu around a countdown stored on its CarrotTileStruct. When daysLeft
 * is 0 the menu offers a singing action; otherwise it shows the remaining days as a text-only
 * option. Starting the song closes the menu, resets daysLeft to 3 and hands the tile to
 * LocalMapScene.
 */
using TMPro;
using UnityEngine;

public class CarrotProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
  public static GameObject carrotDescPrefab = null;

  public CarrotProcessor(IslandTileStruct relatedStruct) : base(relatedStruct)
  {
    // The descriptor prefab is static, so it loads once and is shared by all instances.
    if (carrotDescPrefab == null)
    {
      carrotDescPrefab = (GameObject)Resources.Load("buildinginfo/carrot", typeof(GameObject));
    }
  }

  public BuildingOptionList getBuildingOptions()
  {
    BuildingOptionList optionList = new BuildingOptionList(TranslationHandler.Translate("ixnenex_carrot"), tile);
    // Assumes the tile is a CarrotTileStruct, as CreateTileStruct builds for ixnenex_carrot.
    if ((tile as CarrotTileStruct).daysLeft == 0)
    {
      optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, TranslationHandler.Translate("start_carrot_song"), new BuildingOption.Callback(StartSinging), new BuildingOption.HoverCallback(ShowTip), false));
    }
    else
    {
      optionList.options.Add(new BuildingOption(BuildingOption.ICON_TYPE.TRADE, string.Format(TranslationHandler.Translate("come_back_in_x_days"), (tile as CarrotTileStruct).daysLeft), null, null, true));
    }
    return optionList;
  }

  public void ShowTip()
  {
    BuildingInteractionMenu.activeMenu.ShowCharacter("carrot", TranslationHandler.Translate("carrot_let_me_sing"));
  }

  public GameObject getDescriptor()
  {
    GameObject descriptor = IxnenexPoolManager.Create(carrotDescPrefab, Vector3.zero, Quaternion.identity);
    descriptor.GetComponentInChildren<TextMeshProUGUI>().text = TranslationHandler.Translate("ixnenex_carrot");
    return descriptor;
  }

  public void StartSinging()
  {
    // The countdown is reset inside the close callback, so it changes only once the menu has
    // closed.
    BuildingInteractionMenu.activeMenu.CloseMenu(new MenuManager.OnActionCallback(() =>
    {
      (tile as CarrotTileStruct).daysLeft = 3;
      LocalMapScene.instance.StartCarrotSong(tile.tileId);
    }));
  }
}
