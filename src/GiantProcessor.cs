/*
 * Runs the giants tile. The menu offers learning only while the captain has spare points, and
 * otherwise shows a single option with no action. Choosing to learn closes the menu and shows the
 * character perk window from the close callback.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class GiantProcessor : BuildingProcessor, BuildingProcessor.BuildingInteractor
{
	public static GameObject giantDescPrefab=null;

	/// <summary>
	/// The descriptor prefab is loaded once and shared by every instance.
	/// </summary>
	public GiantProcessor (IslandTileStruct relatedStruct) : base (relatedStruct)
	{
		if (giantDescPrefab == null) {
			giantDescPrefab = (GameObject)Resources.Load ("buildinginfo/giants", typeof(GameObject));
		}

	}

	public BuildingOptionList getBuildingOptions ()
	{
		BuildingOptionList boList = new BuildingOptionList (TranslationHandler.Translate ("ixnenex_giants"), tile);

		Profile profile = Profile.getInstance ();
		if (profile.activeSession.captain.HasSparePoints ()) {
			boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.QUEST, TranslationHandler.Translate ("start_learning"), StartLearning));
		} else {
			boList.options.Add (new BuildingOption (BuildingOption.ICON_TYPE.CANCEL, TranslationHandler.Translate ("come_back_when_you_have_level"), null, null,true));
		}

		return boList;
	}

	/// <summary>
	/// The perk window opens only after the menu has closed.
	/// </summary>
	public void StartLearning(){
		BuildingInteractionMenu.activeMenu.CloseMenu (() => {
			ResourceGatheringSceneControls.instance.characterPerkWindow.Show(true);
		});
	}


	public GameObject getDescriptor ()
	{
		GameObject desc = IxnenexPoolManager.Create (giantDescPrefab, Vector3.zero, Quaternion.identity);
		desc.GetComponentInChildren<TextMeshProUGUI>().text= TranslationHandler.Translate ("ixnenex_giants");
		return desc;
	}
}
