using UnityEngine;

public class PermanentUiCanvas : MonoBehaviour
{
	static GameObject instance;

	private void Awake()
	{
		// Kept across scene loads; a copy arriving with a later scene destroys itself so only the
		// first survives.
		DontDestroyOnLoad(gameObject);
		if(instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = gameObject;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
