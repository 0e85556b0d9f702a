/*
 * Builds a side menu that lists the islands of an IslandRenderer, followed by a final cancel
 * entry. The menu opens and closes by sliding from 250 units left of its first recorded position.
 * Picking an island closes the menu and then simulates a click on that island's
 * BuildingInteractionIcon. The navigation button passed to Show is reactivated whenever the menu
 * finishes closing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class NavigationMenu : MonoBehaviour {
    public GameObject navigationPrefab;
    public RectTransform targetParent;
    public bool actionTaken;
    /// <summary>
    /// basePos is read only on the first Show, so every later open and close slides relative to
    /// that first position.
    /// </summary>
    bool basePosSet;
    Vector2 basePos;
    IslandRenderer iRenderer;
    public GamepadMultiRowMenu menu;
    GameObject navBtn;

    public void Refresh() {
        menu.ClearButtons(true, true);
        // The row index equals the island's position in islandList, which TryNavigate uses to find
        // the island again.
        for (int i = 0; i < iRenderer.islandList.Count; i++) {
            GameObject newButton = IxnenexPoolManager.Create(navigationPrefab, Vector3.zero, Quaternion.identity);
            newButton.transform.SetParent(targetParent);
            menu.Add(newButton.GetComponent<Selectable>(), i);
            var island = iRenderer.islandList[i];
            BuildingInteractionIcon icon = island.GetComponentInChildren<BuildingInteractionIcon>(true);
            newButton.GetComponentInChildren<TextMeshProUGUI>().text = TranslationHandler.Translate(icon.islandTile.buildingType);
            newButton.GetComponent<MultirowMenuButton>().buttonPressed = TryNavigate;
            newButton.transform.localScale = Vector3.one;
        }

        GameObject cancelButton = IxnenexPoolManager.Create(navigationPrefab, Vector3.zero, Quaternion.identity);
        cancelButton.transform.SetParent(targetParent);
        cancelButton.transform.localScale = Vector3.one;

        // Cancel takes row islandList.Count, one past the last island, so TryNavigate treats any
        // row at or past that count as cancel.
        menu.Add(cancelButton.GetComponent<Selectable>(), iRenderer.islandList.Count);
        cancelButton.GetComponentInChildren<TextMeshProUGUI>().text = TranslationHandler.Translate("cancel_interaction");
        cancelButton.GetComponent<MultirowMenuButton>().buttonPressed = TryNavigate;
    }

    public void TryNavigate(int x, int y) {
        // actionTaken blocks repeated presses until the next Show resets it.
        if (!actionTaken) {
            actionTaken = true;
            MenuManager.CloseWithOverlay(this.gameObject, menu.gameObject, menu, basePos - new Vector2(250, 0), () => {
                navBtn.gameObject.SetActive(true);
                // Island rows close faster (0.15) than cancel (0.33), and the click is forwarded
                // only if the icon component is enabled.
                if (y < iRenderer.islandList.Count) {
                    var island = iRenderer.islandList[y];
                    BuildingInteractionIcon icon = island.GetComponentInChildren<BuildingInteractionIcon>(true);
                    if (icon.enabled) {
                        icon.OnMouseDown();
                    }
                }
            }, y < iRenderer.islandList.Count ? 0.15f : 0.33f, true);
        }
    }

    public void Close() {
        MenuManager.CloseWithOverlay(this.gameObject, menu.gameObject, menu, basePos - new Vector2(250, 0), () => {
            navBtn.gameObject.SetActive(true);
        }, 0.33f, true);
    }

    public void Show(IslandRenderer _renderer, GameObject _navBtn) {
        MusicHolder.instance.PlayButtonConfirm();
        LocalMapScene.instance.StopDockingAnimation();
        actionTaken = false;
        navBtn = _navBtn;
        if (!basePosSet) {
            basePosSet = true;
            basePos = (menu.transform as RectTransform).anchoredPosition;
        }
        iRenderer = _renderer;
        // The indicator is hidden while the menu slides in and shown when the open tween ends.
        menu.selectionIndicator.transform.localScale = Vector3.zero;
        MenuManager.OpenWithOverlay(this.gameObject, menu.gameObject, menu, basePos - new Vector2(250, 0), () => {
            menu.selectionIndicator.transform.localScale = Vector3.one;
            menu.RefreshIndicator();
            actionTaken = false;
        }, basePos, true);
        Refresh();
    }
}
