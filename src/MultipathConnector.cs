/*
 * Builds one waypoint route across the chain of holders in connectedPaths. GetPathTo finds both
 * endpoints by GameObject and joins each holder's chosen path between them. It can also mirror the
 * result into a round trip.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultipathConnector : MonoBehaviour
{

	[HideInInspector]
	public List<WaypointPathHolder> connectedPaths;



	void Start()
	{
		
	}

	void Update()
	{
		
	}

	public List<Waypoint> GetPathTo(GameObject from, GameObject to, bool isReturnPath, string pathName = "")
	{
		int f_index = -1;
		int t_index = -1;

		List<Waypoint> path = null;

		for (int i = 0; i < connectedPaths.Count; i++)
		{
			if (connectedPaths[i].gameObject == from)
			{
				f_index = i;
			}

			if (connectedPaths[i].gameObject == to)
			{
				t_index = i;
			}
		}

		Debug.Log("Getting path... FROM:" + f_index + " TO:" + t_index);
		// Null is returned when either endpoint is absent. A GameObject listed twice resolves to
		// its last index.
		if (f_index != -1 && t_index != -1)
		{
			path = new List<Waypoint>();

			int i_step = 1;
			if (f_index > t_index)
			{
				i_step = -1;
			}

			// Ending at t_index + i_step includes both endpoints. For example, going from 3 to 1
			// visits 3, 2 and 1, and reads each holder's waypoints in reverse.
			for (int i = f_index ; i != t_index + i_step ; i += i_step)
			{
				WaypointPath wPath = connectedPaths[i].GetPath(pathName);
				if (i_step == -1)
				{
					for (int j = wPath.pathWaypoints.Count - 1 ; j >= 0 ; j--)
					{
						path.Add(wPath.pathWaypoints[j]);
					}
				}
				else
				{
					for (int j = 0 ; j < wPath.pathWaypoints.Count ; j++)
					{
						path.Add(wPath.pathWaypoints[j]);
					}
				}
			}

			if (isReturnPath)
			{
				int p_count = path.Count;
				// Starting at p_count - 2 keeps the turning point from being doubled: A, B, C
				// becomes A, B, C, B, A.
				for (int i = p_count - 2 ; i >= 0 ; i--)
				{
					path.Add(path[i]);
				}
			}
		}

		return path;
	}
}
