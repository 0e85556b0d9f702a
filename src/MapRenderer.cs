using UnityEngine;
using DG.Tweening;

public class MapRenderer : MonoBehaviour
{
    /// <summary>
    /// MonoBehaviours are created by Unity, so this constructor is not used to set state.
    /// </summary>
    public MapRenderer() { }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
