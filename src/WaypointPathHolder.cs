/*
 * Picks a WaypointPath by name from possiblePaths. An empty name or a name with no match returns
 * the default path, which falls back to a WaypointPath on the same object.
 */
using UnityEngine;

public class WaypointPathHolder : MonoBehaviour
{
    public WaypointPath path;

	[System.Serializable]
	public class WaypointPaths
	{
		public string name;
		public WaypointPath path;
	}

	public WaypointPaths[] possiblePaths;

    private void Awake()
    {
		if (path == null)
		{
			path = GetComponent<WaypointPath>();
		}
    }

	public WaypointPath GetPath(string pathName = "")
	{
		if (pathName == string.Empty) { return path; }

		// Names are compared exactly, and the first matching entry wins.
		for (int i = 0 ; i < possiblePaths.Length ; i++)
		{
			if (possiblePaths[i].name == pathName)
			{
				return possiblePaths[i].path;
			}
		}

		return path;
	}
}
