/*
 * Hands out crates to humans that reach its waypoint, working through the array from last to first
 * until none remain.
 */
using UnityEngine;

public class CrateIsland : MonoBehaviour
{
    public GameObject[] crates;
    private int crateIdx;

    public Waypoint activeWaypoint;
    // Use this for initialization
    void Start()
    {
        activeWaypoint.reachWaypointCallback = RequestCrate;
        crateIdx = crates.Length - 1;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RequestCrate(GameObject human)
    {
        if (crateIdx >= 0)
        {
            // The crate sits 4 units left of the human and is parented to it so it moves with
            // them; it is drawn one sorting order behind.
            crates[crateIdx].transform.position = human.transform.position - new Vector3(4, 0);
            crates[crateIdx].transform.parent = human.transform;
            crates[crateIdx].GetComponent<SpriteRenderer>().sortingOrder = human.GetComponent<SpriteRenderer>().sortingOrder - 1;
            crateIdx -= 1;
        }
    }
}
