/*
 * Makes a music note drift upward at 40 units per second while swaying sideways. It stays fully
 * visible for 1 second, fades quadratically over the next 0.5, and returns to the pool at 1.5
 * seconds. OnEnable picks a random sprite and outline pair, and Init may override the pair with a
 * given index.
 */
using UnityEngine;

public class FlyingNote : MonoBehaviour {

    public Sprite[] variations;
    public Sprite[] outlineVariations;

    public SpriteRenderer sr;
    public SpriteRenderer outlineSr;

    private float lifeTime = 0;

    private const float NOTE_LIFETIME = 1_500f / 1000f;
    private const float DISAPPEARANCE_BORDER = 1_000f / 1000f;

    void OnEnable()
    {
        int indexToUse = UnityEngine.Random.Range(0, variations.Length);
        sr.sprite = variations[indexToUse];
        outlineSr.sprite = outlineVariations[indexToUse];
        lifeTime = 0;
    }

    public void Init(Color color, int spriteIndex)
    {
        sr.color = color;
        outlineSr.color = Color.white;
        // -1 or an index past the end keeps the random pick. The same index is used on
        // outlineVariations, so both arrays must line up.
        if (spriteIndex != -1 && variations.Length > spriteIndex) {
            sr.sprite = variations[spriteIndex];
            outlineSr.sprite = outlineVariations[spriteIndex];
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        transform.Translate(Mathf.Sin(lifeTime * 5) * 5 * Time.deltaTime, 40 * Time.deltaTime, 0);
        lifeTime += Time.deltaTime;
        if (lifeTime > DISAPPEARANCE_BORDER)
        {
            // At 1.25 s, dimFactor is 0.25/0.5 = 0.5, giving alpha 0.75.
            float dimFactor = (lifeTime - DISAPPEARANCE_BORDER) / (NOTE_LIFETIME - DISAPPEARANCE_BORDER);
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1 - dimFactor * dimFactor);
            outlineSr.color = new Color(1, 1, 1, 1 - dimFactor * dimFactor);
        }
        if (lifeTime > NOTE_LIFETIME)
        {
            IxnenexPoolManager.Return(gameObject);
        }
	}
}
