/*
 * Spawns crew members, customers and pack animals from pooled prefabs. Each spawn asks one shared
 * generator for a new draw order. Humans and customers can be sent along a waypoint list at speed
 * 80, with a callback for the last waypoint. A human may also start out holding a crate object
 * that wraps a stored item.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrewRenderer : MonoBehaviour
{
    public GameObject humanPrefab;

    public GameObject cratePrefab;

    public GameObject[] customerPrefabs;

    public GameObject[] packAnimalPrefabs;

    /// <summary>
    /// All three spawn methods share this generator, so humans, customers and animals take their
    /// orders from one sequence.
    /// </summary>
    public SpriteOrderingGenerator humanOrderingGenerator = new SpriteOrderingGenerator(3);

    public GameObject CreateHuman(List<Waypoint> waypointsToFollow, Vector3 position, ResourceContainer.StoredItem carriedItem, WaypointFollower.OnLastWaypointCallback wptCallback)
    {
        GameObject newHuman = IxnenexPoolManager.Create(humanPrefab, position, Quaternion.identity);
        newHuman.GetComponent<Human>().SetDrawOrder(humanOrderingGenerator.RequestNewOrder());

        if (waypointsToFollow != null)
            newHuman.GetComponent<WaypointFollower>().Init(waypointsToFollow, 80, wptCallback);

        if (carriedItem != null)
        {
            Human.CarriedItem ci = new Human.CarriedItem();

            // The crate is spawned 3.5 units above the spawn point, then paired with the item data
            // and passed to Human.Take.
            ci.crateObject = IxnenexPoolManager.Create(cratePrefab, position + new Vector3(0, 3.5f), Quaternion.identity);
            ci.itemData = carriedItem;

            newHuman.GetComponent<Human>().Take(ci);
        }
        return newHuman;
    }


    public GameObject CreateCustomer(List<Waypoint> waypointsToFollow, Vector3 position, WaypointFollower.OnLastWaypointCallback wptCallback)
    {
        // The integer Random.Range excludes its upper bound, so any index into customerPrefabs is
        // valid; the array needs at least one entry.
        GameObject newHuman = IxnenexPoolManager.Create(customerPrefabs[Random.Range(0, customerPrefabs.Length)], position, Quaternion.identity);
        newHuman.GetComponent<Human>().SetDrawOrder(humanOrderingGenerator.RequestNewOrder());
        // The animation flag is set in both branches, so a customer animates only while it has a
        // path to walk.
        if (waypointsToFollow != null)
        {
            newHuman.GetComponent<BasicAnimation>().enabled = true;
            newHuman.GetComponent<WaypointFollower>().Init(waypointsToFollow, 80, wptCallback);
        }
        else
            newHuman.GetComponent<BasicAnimation>().enabled = false;

        return newHuman;
    }

    /// <summary>
    /// Pack animals use the Human component just for draw ordering and are given no path here.
    /// </summary>
    public GameObject CreatePackAnimal(Vector3 position)
    {
        GameObject newAnimal = IxnenexPoolManager.Create(packAnimalPrefabs[Random.Range(0, packAnimalPrefabs.Length)], position, Quaternion.identity);
        newAnimal.GetComponent<Human>().SetDrawOrder(humanOrderingGenerator.RequestNewOrder());

        return newAnimal;
    }
}
