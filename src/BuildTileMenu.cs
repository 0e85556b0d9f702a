/*
 * Builds and opens the build menu for the current island. Show lists each building whose
 * requirement check does not fail on island type, creating one pooled BuildTileButton per building
 * in a grid, and puts the exit button on the row below. The menu opens through MenuManager with an
 * overlay, and the selection indicator stays hidden until the opening callback runs. Update closes
 * the menu when the player presses the Y special button, and Close uses actionTaken so that the
 * close sequence runs once per Show.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class BuildTileMenu : MonoBehaviour
{
    private static readonly Vector2 HiddenPos = new Vector2(0, -1024);
    /// <summary>
    /// Pairs a building key with its button sprite; Show matches buildingName against the keys of
    /// POSSIBLE_BUILDINGS.
    /// </summary>
    [Serializable]
    public struct BuildingSpriteStruct
    {
        public string buildingName;
        public Sprite buildingSprite;

    }



    public GamepadMultiRowMenu buildingMenu;
    public GameObject buildingButtonPrefab;
    public Button exitButton;

    public TextMeshProUGUI header;
    public RectTransform buildingButtonContainer;

    /// <summary>
    /// Buttons per row. The menu width is also split into buttons_per_row + 2 columns.
    /// </summary>
    public int buttons_per_row = 5;

    private Player inputHandler;
    /// <summary>
    /// Set by Close and cleared by Show. It blocks repeated closes and stops Update from reacting
    /// after closing.
    /// </summary>
    private bool actionTaken;

    public BuildingSpriteStruct[] possibleBuildingButtonImages;



    public void Show(BuildTileButton.OnBuildRequest buildRequest)
    {
        gameObject.SetActive(true);
        inputHandler = ReInput.players.GetPlayer(0);
        actionTaken = false;
        Profile profile = Profile.getInstance();

        // The indicator is hidden while the menu rebuilds and opens; the open callback scales it
        // back to one.
        buildingMenu.selectionIndicator.transform.localScale = Vector3.zero;

        // Old buttons leave the gamepad menu and the container's children are returned before new
        // buttons are created.
        buildingMenu.ClearButtons(false, false);
        Util.ReturnAllChildren(buildingButtonContainer);

        header.text = string.Format(TranslationHandler.Translate("build_header"), profile.activeSession.currentMap.islands[profile.activeSession.islandId].tiles.Count, profile.activeSession.GetMaxBuildTiles());
        int count = 0;
        int lastRow = -1;
        foreach (KeyValuePair<string, BuildingRequirements> pair in BuildingRequirements.POSSIBLE_BUILDINGS)
        {
            BuildingRequirements.CheckResult result = pair.Value.Check(profile);
            // Buildings rejected for the island type are left out entirely. Other failed checks
            // are still listed, but Init disables them.
            if (result.reason != BuildingRequirements.CheckResult.reasonType.WRONG_ISLAND_TYPE)
            {
                Button newButton = IxnenexPoolManager.Create(buildingButtonPrefab, Vector3.zero, Quaternion.identity).GetComponent<Button>();

              


                // count advances only for listed buildings, so rows follow display order. With 5
                // per row, the seventh listed building (count 6) goes to row 1.
                lastRow = count / buttons_per_row;
                buildingMenu.Add(newButton, lastRow);

                // Columns start at index 1, which leaves a margin column on each side. For a
                // 700-wide menu with 5 per row, columns are 100 wide, so count 6 sits at x = 100 *
                // 2 = 200 and y = -50 - 70 = -120.
                float columnWidth = ((RectTransform)buildingMenu.transform).sizeDelta.x / (buttons_per_row + 2);
                newButton.transform.SetParent(buildingButtonContainer);
                newButton.transform.localScale = Vector3.one;

                ((RectTransform)newButton.image.transform).anchoredPosition = new Vector2(columnWidth * ((count % buttons_per_row) +1), -50 - ((count / buttons_per_row) * 70));


                Sprite newSprite = null;
                // Linear search for the sprite whose name matches the key. If none matches, the
                // sprite stays null.
                for (int i= 0; i < possibleBuildingButtonImages.Length; i++)
                {
                    if (possibleBuildingButtonImages[i].buildingName == pair.Key)
                    {
                        newSprite = possibleBuildingButtonImages[i].buildingSprite;
                        break;
                    }
                }
              

                newButton.GetComponent<BuildTileButton>().Init(pair.Key, result, buildRequest, newSprite);
                count++;
            }
        }
        // The exit button takes the row after the last building row. If no building is listed,
        // lastRow is -1 and the exit button lands on row 0.
        buildingMenu.Add(exitButton, lastRow + 1);
        MenuManager.OpenWithOverlay(gameObject, buildingMenu.gameObject, buildingMenu, HiddenPos, delegate ()
        {
            buildingMenu.selectionIndicator.transform.localScale = Vector3.one;
            
        });
    }



    private void Update()
    {
        // inputHandler is assigned in Show. Checking actionTaken keeps the close key from firing
        // again after Close has run.
        if (!actionTaken && inputHandler.GetButtonDown(PlayerInputAxes.GetYSpecialButtonName()))
        {
            Close();
        }

    }

    /// <summary>
    /// Hides any hint, disables the menu, hides the indicator and closes through MenuManager.
    /// Repeated calls do nothing until Show runs again.
    /// </summary>
    public void Close()
    {
        if (!actionTaken)
        {
            HideHint();
            buildingMenu.interactable = false;
            actionTaken = true;
            buildingMenu.selectionIndicator.transform.localScale = Vector3.zero;
            MenuManager.CloseWithOverlay(gameObject, buildingMenu.gameObject, buildingMenu, HiddenPos);

        }
    }

    public void HideHint()
    {
        EffectDirector.activeDirector.HideHint();
    }
}
