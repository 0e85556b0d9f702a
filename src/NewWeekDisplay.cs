/*
 * Shows the weekly bill for crew salaries, ship upkeep and base upkeep, along with the gold left
 * after paying it, and pauses the game while open. The gold is only deducted when Close finishes
 * its slide-out. After that, time resumes and the caller's callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NewWeekDisplay : MonoBehaviour
{
    public delegate void OnActionTaken();

    public GamepadMultiRowMenu menu;

    private bool actionTaken;

    private OnActionTaken onCloseCallback;

    public TextMeshProUGUI crewSalaries;
    public TextMeshProUGUI maintenanceFees;
    public TextMeshProUGUI baseMaintenanceFees;

    public TextMeshProUGUI remainingBalance;

    private int totalCost;

    public void Show(OnActionTaken _onCloseCallback, int crewSalariesValue, int shipMaintenance, int baseMaintenance)
    {
        gameObject.SetActive(true);
        actionTaken = true;

        // Stored so Close deducts the same sum that was shown; for example, 120 + 50 + 30 gives
        // 200.
        totalCost = crewSalariesValue + shipMaintenance + baseMaintenance;

        menu.selectionIndicator.transform.localScale = Vector3.zero;
        MenuManager.OpenWithOverlay(gameObject, menu.gameObject, menu, new Vector2(0, -1500), delegate ()
        {
            menu.selectionIndicator.transform.localScale = Vector3.one;
            menu.RefreshIndicator();
            actionTaken = false;
            // The pause starts only once the slide-in has finished.
            Time.timeScale = 0;
        });

        onCloseCallback = _onCloseCallback;

        int balance = Profile.getInstance().activeSession.resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD);

        crewSalaries.text = string.Format(TranslationHandler.Translate("crew_costs"), -crewSalariesValue);
        maintenanceFees.text = string.Format(TranslationHandler.Translate("ship_costs"), -shipMaintenance);

        baseMaintenanceFees.text = string.Format(TranslationHandler.Translate("base_maintenance"), -baseMaintenance);
        // A preview only: with 500 gold and the costs above this shows 300, while the actual
        // deduction waits for Close.
        remainingBalance.text = string.Format(TranslationHandler.Translate("remaining_money"), balance - crewSalariesValue - shipMaintenance - baseMaintenance);

    }

    public void Close()
    {
        menu.interactable = false;
        actionTaken = true;
        menu.selectionIndicator.transform.localScale = Vector3.zero;
        MenuManager.CloseWithOverlay(gameObject, menu.gameObject, menu, new Vector2(0, -1500), delegate ()
        {
            Profile.getInstance().activeSession.resources.ChangeMoneyBy(-totalCost);
            actionTaken = false;
            Time.timeScale = 1;

            if ( onCloseCallback != null)
            {
                onCloseCallback.Invoke();
            }
        }, 0.33f);
    }
    private void OnDisable()
    {
        // Restores normal time if the panel is turned off without going through Close.
        Time.timeScale = 1.0f;
    }
}
