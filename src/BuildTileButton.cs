/*
 * Drives one entry of the build menu. Init stores a building key, its requirement check result and
 * a build callback, and enables the Button only for an OK result. When the entry is selected,
 * OnSelect shows a hint through EffectDirector: a resource cost hint for buildable entries, or an
 * error hint whose text depends on why the check failed. OnPress passes the key to the stored
 * callback only if the check passed and the current island still has fewer tiles than the session
 * allows. Init must run before OnSelect or OnPress, since both read the stored reason and key.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class BuildTileButton : MonoBehaviour
{
    private MultirowMenuButton button;
    public string building_key;
    public Image buttonImage;
    /// <summary>
    /// Requirement check result passed to Init. Its reason picks the hint in OnSelect and gates
    /// OnPress, and its message names the missing building for REQUIRED_BUILDING_MISSING.
    /// </summary>
    public BuildingRequirements.CheckResult reason;
    private OnBuildRequest onBuildRequest;
    /// <summary>
    /// Callback signature for a build request; it receives the key of the chosen building.
    /// </summary>
    public delegate void OnBuildRequest(string building_key);

    /// <summary>
    /// BuildTileMenu.Show calls this for each listed building after creating the button from the
    /// pool. The sprite is null when no image is registered for the key.
    /// </summary>
    public void Init(string _building_key, BuildingRequirements.CheckResult _reason, OnBuildRequest _buildRequest, Sprite buttonSprite)
    {     
        buttonImage.sprite = buttonSprite;
        button = GetComponent<MultirowMenuButton>();
        building_key = _building_key;
        reason = _reason;

        onBuildRequest = _buildRequest;
        
        if (reason.reason == BuildingRequirements.CheckResult.reasonType.OK)
        {
            // Only an OK result makes the button interactable; a pooled button is reset otherwise.
            GetComponent<Button>().interactable = true;
        }
        else
        {
            GetComponent<Button>().interactable = false;
        }


    }

    public void OnSelect()
    {
        GameObject hintToShow = null;
        string text = string.Empty;

        // For OK, the resource cost hint is created here and filled in below. Every other reason
        // only chooses the error text, which stays empty for LOW_RESOURCES and for any reason not
        // listed.
        switch (reason.reason)
        {
            case BuildingRequirements.CheckResult.reasonType.OK:
                hintToShow = EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.resourceCostHintPrefab, transform.parent as RectTransform, transform.parent.position, TranslationHandler.Translate(building_key), TranslationHandler.Translate("find_blueprints_first"), true, new Vector2(0, 0.5f), (RectTransform)transform.parent.transform.parent, new Vector2(0.5f, 0), true);
                break;
            case BuildingRequirements.CheckResult.reasonType.LOW_RESOURCES:
                break;
            case BuildingRequirements.CheckResult.reasonType.QUEST_FLAG_MISSING:
                text = TranslationHandler.Translate("find_blueprints_first");

                break;
            case BuildingRequirements.CheckResult.reasonType.ALREADY_PRESENT:
                text = TranslationHandler.Translate("can_have_only_one_building");
                break;
            case BuildingRequirements.CheckResult.reasonType.REQUIRED_BUILDING_MISSING:
                // The check's message is translated and inserted into the translated format
                // string, so the hint names the building that must be built first.
                text = string.Format(TranslationHandler.Translate("build_building_first"), TranslationHandler.Translate(reason.message));
                break;


        }

        // Error hints are created here with the text chosen above. The OK branch instead
        // initialises the ResourceCostHint of the hint made in the switch, passing the building's
        // costs, the session resources and the ship container so the hint can compare them.
        if (reason.reason != BuildingRequirements.CheckResult.reasonType.OK)
        {
            hintToShow = EffectDirector.activeDirector.ShowHint(EffectDirector.activeDirector.errorHintPrefab, transform.parent as RectTransform, transform.parent.position, TranslationHandler.Translate(building_key), text, true,  new Vector2(0, 0.5f), (RectTransform)transform.parent.transform.parent, new Vector2(0.5f, 0), true);
        }
        else
        {
            Debug.Log("Showing resource cost hint");
            hintToShow.GetComponent<ResourceCostHint>().Init(TranslationHandler.Translate(building_key), string.Format(TranslationHandler.Translate("build_building_desc"), TranslationHandler.Translate(building_key + "_desc")), BuildingRequirements.POSSIBLE_BUILDINGS[building_key].costs, Profile.getInstance().activeSession.resources, Profile.getInstance().activeSession.getPlayerShip().mainShipContainer);
        }

    }

    public void OnPress()
    {
     

        if (reason.reason == BuildingRequirements.CheckResult.reasonType.OK)
        {

            Profile profile = Profile.getInstance();
            // Compares the tile count of the current island with the session limit. With 4 tiles
            // and a limit of 5 the request goes through; with 5 and 5 a toast is shown instead.
            if (profile.activeSession.currentMap.islands[profile.activeSession.islandId].tiles.Count < profile.activeSession.GetMaxBuildTiles())
            {
                onBuildRequest(building_key);
            }
            else
            {
                ToastPanel.activeToastPanel.Show(TranslationHandler.Translate("cant_build_anymore_buildings_on_this_island"), false, false);
            }
        }
    }
}
