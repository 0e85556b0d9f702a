using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestScript : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
        // Starts loading the menu scene in the background; with activation off, the load stops
        // just before the scene is activated and the scene never switches here.
        var asyncLoad = SceneManager.LoadSceneAsync("MainMenuScene");
        asyncLoad.allowSceneActivation = false;
	}

	// Update is called once per frame
	void Update()
	{

	}
}
