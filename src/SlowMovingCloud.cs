/*
 * Drifts a cloud left with a sine bob. Once it is past the left edge and no longer rendered, it
 * moves back to the right at a random height within the camera's orthographic range.
 */
using UnityEngine;

public class SlowMovingCloud : MonoBehaviour {

	public float speed;
	public float dy;

	SpriteRenderer sr;

	void Awake(){
		sr = GetComponent<SpriteRenderer> ();
	}

	void Start () {
	
	}
	

	void Update () {
		transform.Translate (-speed * Time.deltaTime, dy*Mathf.Sin(Time.timeSinceLevelLoad) * Time.deltaTime, 0);
		if (transform.position.x < -Screen.width / 2 && !sr.isVisible) {
			transform.position = new Vector2 (Screen.width * 2 / 3, Random.Range(-Camera.main.orthographicSize,Camera.main.orthographicSize));
		}
	}
}
