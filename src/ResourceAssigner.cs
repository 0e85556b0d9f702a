/*
 * Each IncreaseResource call raises the displayed counter by one. It also spawns a pooled human at
 * the base ship waypoint, gives it a newly requested sorting order and sets it walking the scene
 * object named Path at speed 80.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceAssigner : MonoBehaviour
{
	public Text resourceText;
	int assignedAmount = 0;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void IncreaseResource()
	{
		assignedAmount += 1;
		resourceText.text = assignedAmount.ToString();
		GameObject go = IxnenexPoolManager.Create(MapScene.activeScene.humanPrefab, MapScene.activeScene.baseShipWaypoint.transform.position, Quaternion.identity);
		go.GetComponent<SpriteRenderer>().sortingOrder = MapScene.activeScene.humanOrderingGenerator.RequestNewOrder();
		go.GetComponent<WaypointFollower>().Init(GameObject.Find("Path").GetComponent<WaypointPath>(), 80.0f, null);
	}
}
