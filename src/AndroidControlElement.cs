using UnityEngine;
using UnityEngine.UI;

public class AndroidControlElement : MonoBehaviour {
    /// <summary>
    /// Hidden on wake; anything needing it must activate it later.
    /// </summary>
    void Awake() {
        gameObject.SetActive(false);
    }

    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
