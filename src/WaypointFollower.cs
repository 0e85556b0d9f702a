/*
 * Moves its object along a copied list of waypoints. It slows near each waypoint, fires each
 * waypoint's reach callback, and finishes with a callback or by returning the object to
 * IxnenexPoolManager. Nothing moves until Init supplies a path. HoldUp freezes movement for a time
 * and pauses BasicAnimation if present.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WaypointFollower : MonoBehaviour
{
	public delegate void OnLastWaypointCallback(GameObject wayfinder);

	private List<Waypoint> currentPathWaypoints;
	private int wayIndex;
	private float maxspeed;
	public float baseSpeed;
	private float speed;
	private bool wasVisible;
	private float distToNext;

	private OnLastWaypointCallback lastWptCallback;

	private float holdupTime;
	private OnLastWaypointCallback holdupCallback;

	public void Awake()
	{
		maxspeed = baseSpeed;
	}
	public void Init(WaypointPath _path, float _speed, OnLastWaypointCallback _wptCallback)
	{
		Init(_path.pathWaypoints, _speed, _wptCallback);
	}

	public void Init(List<Waypoint> waypoints, float _speed, OnLastWaypointCallback _wptCallback)
	{

		// The list is copied, so later edits to the caller's list do not change this route.
		currentPathWaypoints = new List<Waypoint>(waypoints);
		wayIndex = 0;

		if (wayIndex < currentPathWaypoints.Count)
		{
			// distToNext records the length of the current leg, which sets where braking starts.
			distToNext = Vector3.Distance(transform.position, currentPathWaypoints[0].transform.position);
		}
		
		maxspeed = _speed;
		speed = maxspeed;
		lastWptCallback = _wptCallback;
		wasVisible = false;
	}

	void OnBecameVisible()
	{
		wasVisible = true;
	}

	void OnBecameInvisible()
	{
		if (wasVisible && isActiveAndEnabled)
		{
		}
	}

	void Update()
	{
		if (currentPathWaypoints != null)
		{
			if (speed < maxspeed)
			{
				// Acceleration is half of maxspeed per second, so reaching full speed from a
				// standstill takes two seconds. For example, with maxspeed 100, speed rises by 50
				// each second.
				speed += (maxspeed / 2) * Time.deltaTime;
				if (speed > maxspeed)
				{
					speed = maxspeed;
				}
			}

			if (holdupTime > 0)
			{
				holdupTime -= Time.deltaTime;
				// Speed is forced to 0 while held up, so after the hold the object ramps back to
				// full speed.
				speed = 0;

				if (holdupTime <= 0)
				{
		            if (GetComponent<BasicAnimation>() != null)
		            {
		                GetComponent<BasicAnimation>().enabled = true;
		            }

					if (holdupCallback != null)
					{
						holdupCallback(gameObject);
						holdupCallback = null;
					}
				}
			}
			else
			{
				// wayIndex is not reset here, so this branch repeats every frame. lastWptCallback,
				// or the pool return, fires once per frame until the object is re-initialised or
				// stops updating.
				if (wayIndex >= currentPathWaypoints.Count) //reached end
				{
					if (lastWptCallback != null)
					{
						lastWptCallback(gameObject);
					}
					else
					{
						IxnenexPoolManager.Return(gameObject);
					}
				}
				else
				{
					
					float _dist = Vector3.Distance(transform.position, currentPathWaypoints[wayIndex].transform.position);
					// Braking starts within the last tenth of the leg and removes maxspeed per
					// second, but never goes below half speed. For example, on a 200-unit leg
					// braking begins under 20 units. The speed > 1 check stops braking once the
					// object is nearly still.
					if (_dist < distToNext/10 && speed > 1)
					{
						speed -= maxspeed * Time.deltaTime;
						if (speed < maxspeed/2)
						{
							speed = maxspeed/2;
						}
					}

					transform.position = Vector3.MoveTowards(transform.position, currentPathWaypoints[wayIndex].transform.position, speed * Time.deltaTime);
					// A waypoint counts as reached within 2 units. Its callback runs before the
					// index advances to the next waypoint.
					if (Vector3.Distance(transform.position, currentPathWaypoints[wayIndex].transform.position) < 2f)
					{
						if (currentPathWaypoints[wayIndex].reachWaypointCallback != null)
						{
							currentPathWaypoints[wayIndex].reachWaypointCallback(gameObject);
						}
						wayIndex++;
						// si on ne depasse pas l'index total, mets a jour la distance a parcourir
						if (wayIndex < currentPathWaypoints.Count)
						{
							distToNext = Vector3.Distance(transform.position, currentPathWaypoints[wayIndex].transform.position);
						}
					}
				}
			}
		}
	}

	public void HoldUp(float _holdUpTime, OnLastWaypointCallback _holdupCallback = null)
	{
		// A new call replaces any pending hold callback and restarts the timer instead of adding
		// to it.
		holdupCallback = _holdupCallback;
		holdupTime = _holdUpTime;

		if (GetComponent<BasicAnimation>() != null)
		{
			GetComponent<BasicAnimation>().enabled = false;
		}
	}
}
