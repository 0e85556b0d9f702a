/*
 * Builds a parallax layer. Init lays pooled background prefabs left to right across a widened
 * band, and Update moves the whole layer by a fraction of the camera's position. Vertical
 * placement uses the band's bounds unless the override flags fix the top or bottom y.
 */
using UnityEngine;

public class ParallaxBackground : MonoBehaviour {

	public GameObject[] backgroundPrefabs;
	public Camera targetCamera;
	public float relativeToCameraMovementX = 1;
	public float relativeToCameraMovementY = 1;

	public bool overrideTopY;
	public float overrideTopYValue;
	public bool overrideBottomY;
	public float overrideBottomYValue;

	[HideInInspector]
	public float currentX;

	private float fromX;
	private float toX;
	private Vector2 topLeft;
	private Vector2 bottomRight;


	public interface BGElement{
		float PreGenerate (ParallaxBackground parent,Vector2 topLeft, Vector2 bottomRight);
		void GenerateNew (ParallaxBackground parent, Vector2 topLeft,Vector2 bottomRight);
	}


	void Awake(){
		if (targetCamera == null) {
			targetCamera = Camera.main;
		}
	}

	/// <summary>
	/// These getters return the band bounds, replacing only the y with the override when its flag
	/// is set.
	/// </summary>
	public float getTopY(){
		if (overrideTopY) {
			return overrideTopYValue;
		}
		return topLeft.y;
	}

	public float getBottomY(){
		if (overrideBottomY) {
			return overrideBottomYValue;
		}
		return bottomRight.y;
	}
	
	public Vector2 getTopLeftVector(){
		if (overrideTopY) {
			return new Vector2 (topLeft.x, overrideTopYValue);
		}
		return topLeft;
	}

	public Vector2 getBottomRightVector(){
		if (overrideBottomY) {
			return new Vector2 (bottomRight.x, overrideBottomYValue);
		}
		return bottomRight;
	}

	public void Init(Vector2 _topLeft, Vector2 _bottomRight){
		topLeft = _topLeft;
		bottomRight = _bottomRight;
		// The band is widened by max(1, |2 × X factor|) so layers that move faster than, or
		// opposite to, the camera stay covered. For example, x from -10 to 10 with factor 1.5
		// becomes -30 to 30.
		fromX = topLeft.x * Mathf.Max (1, Mathf.Abs (relativeToCameraMovementX * 2));
		toX = bottomRight.x * Mathf.Max (1, Mathf.Abs (relativeToCameraMovementX * 2));

		currentX = fromX;
		// Each element's PreGenerate result is the step to the next x, so it must be positive or
		// this loop never ends.
		while (currentX < toX) {
			GameObject bgElement = IxnenexPoolManager.Create (backgroundPrefabs[Random.Range(0,backgroundPrefabs.Length)], new Vector3 (currentX, Random.Range(getBottomY(),getTopY()), transform.position.z), Quaternion.identity);
			bgElement.transform.SetParent(transform);
			currentX += bgElement.GetComponent<FloatingElement> ().PreGenerate (this, getTopLeftVector(), getBottomRightVector());
		}
	}
	
	/// <summary>
	/// Factor 1 keeps the layer fixed relative to the camera, 0 leaves it fixed in the world, and
	/// values in between drift slower than the scene.
	/// </summary>
	void Update () {
		transform.position = new Vector3(targetCamera.transform.position.x * relativeToCameraMovementX,
			targetCamera.transform.position.y * relativeToCameraMovementY,transform.position.z);
	}
}
