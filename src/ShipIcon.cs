using UnityEngine;

/// <summary>
/// Has no behaviour; ship triggers are handled by MapIcon.
/// </summary>
public class ShipIcon : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D other) {
		
	}
}
