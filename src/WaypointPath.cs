/*
 * Holds an ordered list of waypoints for one route. It draws the route as gizmo lines with 10-unit
 * wire spheres, and AddWaypoint appends new points from a prefab. getFlippedWaypoints returns the
 * reversed order, built once from pathWaypoints and then reused.
 */
using System.Collections.Generic;
using UnityEngine;


public class WaypointPath : MonoBehaviour
{
	public GameObject waypointPrefab;
	public List<Waypoint> pathWaypoints = new List<Waypoint>();

	public Color rayColor = Color.white;

	public List<Waypoint> flippedWaypoints = null;

    void OnDrawGizmos()
	{
		Gizmos.color = rayColor;
		for (int i = 0; i < pathWaypoints.Count; i++)
		{
			if (i > 0)
			{
				Gizmos.DrawLine(pathWaypoints[i-1].transform.position, pathWaypoints[i].transform.position);
			}
			Gizmos.DrawWireSphere(pathWaypoints[i].transform.position, 10);
		}
	}

	public void AddWaypoint()
	{
		GameObject newWpt = GameObject.Instantiate(waypointPrefab, transform.position, Quaternion.identity);

		// si on a pas encore de waypoints on met le premier de base au même endroit que le objet dont ce script fait partie
		if (pathWaypoints.Count > 0)
		{
			// A new point starts on top of the current last point, or on this object when the list
			// is empty. It is then parented under this object.
			newWpt.transform.position = pathWaypoints[pathWaypoints.Count - 1].transform.position;
		}

		newWpt.transform.SetParent(this.transform);
		pathWaypoints.Add(newWpt.GetComponent<Waypoint>());
	}


	public List<Waypoint> getFlippedWaypoints()
	{
		// The reversed copy is built only when it is missing or empty. Waypoints added later are
		// not reflected in it once it exists.
		if (flippedWaypoints == null || flippedWaypoints.Count == 0)
		{
			Debug.Log("Path waypoints count? " + pathWaypoints.Count);
			flippedWaypoints = new List<Waypoint>(pathWaypoints);
			Debug.Log("Flipped waypoints count? " + flippedWaypoints.Count);
			flippedWaypoints.Reverse();
			Debug.Log("Flipped waypoints reversed count? " + flippedWaypoints.Count);
		}

		return flippedWaypoints;
	}
}
