using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapScene : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach the current map scene; a later instance replaces it.
    /// </summary>
    public static MapScene activeScene = null;
    public Canvas mainCanvas;

    //The cached baseShipWaypoint
    public GameObject baseShipWaypoint;

    //The cached human prefab holding the major data-values of humans
    public GameObject humanPrefab;

    //cached human placement ordering
    public SpriteOrderingGenerator humanOrderingGenerator;

    public ResourceLoader resourceLoader;

    void Awake()
    {
        activeScene = this;
        // Recreated on every scene load so human sprite ordering starts fresh.
        humanOrderingGenerator = new SpriteOrderingGenerator(3);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per fram
    void Update()
    {

    }
}
