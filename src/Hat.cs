/*
 * Picks a random sprite for the hat when it wakes and lets its wearer set the hat's draw order.
 */
using UnityEngine;

public class Hat : MonoBehaviour {

	public SpriteRenderer sr;
	public Sprite[] possibleSprites;

	// Use this for initialization
	void Awake () {
		sr = GetComponent<SpriteRenderer>();
		sr.sprite = possibleSprites[Random.Range(0,possibleSprites.Length)];
	}

	public void SetDrawOrder(int order) {
		if ( sr == null ) {
			sr = GetComponent<SpriteRenderer>();
		}
		sr.sortingOrder = order;
	}
}
