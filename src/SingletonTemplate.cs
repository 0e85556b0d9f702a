/*
 * Gives a MonoBehaviour type one shared instance. The getter finds an existing component or
 * creates a new GameObject for it, Awake destroys any later duplicate, OnDestroy clears the
 * reference and OnApplicationQuit stops the getter from creating new objects.
 */
using UnityEngine;


public class SingletonTemplate<T> : MonoBehaviour where T : MonoBehaviour
{

	private static T currentInstance;
	private static bool isQuitting;

	public static T instance {

		get {
			// Returns null after quit or outside play mode, instead of creating an object during
			// teardown.
			if (isQuitting || !Application.isPlaying) {
				return null;
			}
			if (currentInstance == null) {
				currentInstance = FindObjectOfType<T>();

				if (currentInstance == null) {
					currentInstance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return currentInstance;
		}
	}


	protected virtual void Awake() {

		// An object the getter has already found is currentInstance here, so it is kept; any other
		// second copy loses both its component and its GameObject.
		if (currentInstance == null) {
			currentInstance = this as T;
		} else if (this != currentInstance) {
			GameObject duplicateObject = this.gameObject;
			Destroy(this);
			Destroy(duplicateObject);

		}
	}


	protected virtual void OnDestroy() {
		if (this == currentInstance) {
			currentInstance = null;
		}
	}

	protected virtual void OnApplicationQuit() {
		isQuitting = true;
	}

}
