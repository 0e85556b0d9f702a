/*
 * Shows the panel and fills three labels with a ship's current, optimal and maximum crew counts,
 * taken from the ship passed to Init.
 */
using TMPro;
using UnityEngine;

public class HumanDisplayUI : MonoBehaviour
{
    public TextMeshProUGUI crewOnBoard;
    public TextMeshProUGUI crewNeeded;
    public TextMeshProUGUI crewMax;

    public void Init(ShipData activeShip)
    {
        gameObject.SetActive(true);
        crewOnBoard.text = activeShip.crew.ToString();
        crewNeeded.text = activeShip.optimalCrew.ToString();
        crewMax.text = activeShip.maxCrew.ToString();
    }
}
