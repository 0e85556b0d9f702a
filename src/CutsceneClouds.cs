using UnityEngine;

public class CutsceneClouds : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        // Drifts left at 50 units per second and wraps from -580 to 650, so the loop takes about
        // 24.6 seconds.
        transform.Translate(new Vector3(-50f * Time.deltaTime, 0));
        if (transform.position.x < -580) {
            // Wrapping also resets y to 0.
            transform.position = new Vector3(650, 0);
        }
    }
}
