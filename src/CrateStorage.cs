/*
 * Takes crates from humans who reach its waypoint, lays them out in a grid under this object and
 * credits their contents to relevantContainer. Crates leave again last in, first out.
 * relevantContainer must be set before any human arrives, since PutCrate adds to it without a
 * check.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrateStorage : MonoBehaviour
{
    public int cratesPerRow;
    public int maxCrateRows;

    public List<GameObject> crates;

    public Waypoint activeWaypoint;

    public Vector3 baseCratePos;

    [HideInInspector]
    public ResourceContainer relevantContainer;
    // Use this for initialization
    void Start()
    {
        activeWaypoint.reachWaypointCallback = PutCrate;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PutCrate(GameObject visitingObject)
    {
        Human human = visitingObject.GetComponent<Human>();
        if (human != null)
        {
            // A human carrying nothing leaves no crate.
            Human.CarriedItem item = human.TakeItem();
            if (item == null)
            {
                return;
            }

            item.crateObject.transform.SetParent(this.transform);


            SpriteRenderer sr = item.crateObject.GetComponent<SpriteRenderer>();

            item.crateObject.transform.localScale = Vector3.one;
            // The grid slot comes from the count before this crate is added. With cratesPerRow 4
            // and 6 crates stored, the new one goes to column 2, row 1, offset by one sprite width
            // or height per step.
            item.crateObject.transform.localPosition = new Vector3(
                (baseCratePos.x + (sr.sprite.rect.width * (crates.Count % cratesPerRow))), 
                (baseCratePos.y + (sr.sprite.rect.height * (crates.Count / cratesPerRow))));

            crates.Add(item.crateObject);

            relevantContainer.Add(item.itemData.key, item.itemData.amount, ResourceLoader.activeLoader.GetResource(item.itemData.key).maxStackSize);
        }
    }

    /// <summary>
    /// Returns the crate stored most recently and removes it from the list, or null when the list
    /// is empty; relevantContainer is not touched.
    /// </summary>
    public GameObject TakeCrate()
    {
        GameObject returnable = null;

        if (crates.Count > 0)
        {
            returnable = crates[crates.Count - 1];
            crates.RemoveAt(crates.Count - 1);
        }

        return returnable;
    }
}
