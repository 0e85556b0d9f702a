    /*
     * Lists the active session's quests as buttons, plus a final cancel entry, and shows the
     * selected quest's details in questInfo. Hovering or pressing a quest rebuilds the list so the
     * details follow the selection. Pressing cancel closes the menu.
     */
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using Rewired;

    public class QuestList : MonoBehaviour {
        public GamepadMultiRowMenu menu;
        public GameObject questButtonPrefab;
        public QuestDataDisplay questInfo;
        public RectTransform questListContainer;

    public void Show() {
        menu.selectionIndicator.transform.localScale = Vector3.zero;
        MenuManager.OpenWithOverlay(this.gameObject, menu.gameObject, menu, new Vector2(0, -1500), () => {
            menu.selectionIndicator.transform.localScale = Vector3.one;
            menu.RefreshIndicator();
        });
        Refresh();
    }

    void Refresh() {
        menu.ClearButtons(true, true);
        List<QuestGenerator.Quest> questList = Profile.getInstance().activeSession.questList;
        // Runs questList.Count + 1 times, and the extra last row is the cancel entry; three quests
        // give rows 0 to 2 and cancel at row 3.
        for (int i = 0; i < questList.Count + 1; i++) {
            GameObject newButton = IxnenexPoolManager.Create(questButtonPrefab, Vector3.zero, Quaternion.identity);
            newButton.transform.SetParent(questListContainer);
            newButton.transform.localScale = Vector3.one;
            (newButton.transform as RectTransform).anchoredPosition = new Vector2(0, -100 - 50 * i);
            if (i < questList.Count) {
                newButton.GetComponentInChildren<TextMeshProUGUI>().text = questList[i].GetName();
            }
            else {
                newButton.GetComponentInChildren<TextMeshProUGUI>().text = TranslationHandler.Translate("cancel_interaction");
            }
            newButton.GetComponent<MultirowMenuButton>().buttonPressed = OnClick;
			// Only quest rows get a hover handler, so hovering cancel does not redraw the details.
			if (i < questList.Count) {
				newButton.GetComponent<MultirowMenuButton>().buttonHovered = OnClick;
			}
            menu.Add(newButton.GetComponent<Button>(), i);
        }

        // Details show only when the current row is a quest; on the cancel row they are hidden.
        if (menu.GetYIndex() < questList.Count) {
            questInfo.gameObject.SetActive(true);
            questInfo.Init(questList[menu.GetYIndex()].GetName(), questList[menu.GetYIndex()].GetDescription(), questList[menu.GetYIndex()].goldReward, questList[menu.GetYIndex()].ticketReward);
        } else {
            questInfo.gameObject.SetActive(false);
        }
    }

    public void OnClick(int x, int y) {
        Debug.Log("Clicked?" + y + "Quest count?" + Profile.getInstance().activeSession.questList.Count);
        // Any row at or past the quest count is the cancel entry.
        if (y >= Profile.getInstance().activeSession.questList.Count) {
            Close();
        }
        else {
            Refresh();
        }
    }

    public void Close() {
        Debug.Log("Trying to close");
        menu.interactable = false;
        menu.selectionIndicator.transform.localScale = Vector3.zero;
        MenuManager.CloseWithOverlay(this.gameObject, menu.gameObject, menu, new Vector2(0, -1500), () => {
        }, 0.33f, true);
    }
}
