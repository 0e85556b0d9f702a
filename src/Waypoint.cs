/*
 * Marks one point of a path and holds an optional reach callback.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
	public delegate void OnReached(GameObject whoReached);

	/// <summary>
	/// WaypointFollower invokes this when an object comes within 2 units.
	/// </summary>
	public OnReached reachWaypointCallback;

}
