/*
 * Makes a coin sprite rise at ySpeed and fade with alpha 1-(t/T)², then return itself to the pool
 * after flyUpTime. OnEnable resets age and colour so a reused coin starts opaque.
 */
using UnityEngine;

public class FlyUpCoinParticle : MonoBehaviour {

    private SpriteRenderer sr;

    public float flyUpTime;
    public float ySpeed;

    float lifeTime = 0;

	void OnEnable () 
    {
        sr = GetComponent<SpriteRenderer>();
	    lifeTime = 0;
        sr.color = Color.white;
    }

    void Start()
    {

    }
	
	// Update is called once per frame
	void Update () 
    {
        lifeTime += Time.deltaTime;
        transform.Translate(0, ySpeed * Time.deltaTime, 0);
        if (lifeTime > flyUpTime)
        {
            IxnenexPoolManager.Return(gameObject);
        }
        else
        {
            // At half of flyUpTime, alpha is 1 - 0.25 = 0.75.
            sr.color = new Color(1, 1, 1, 1 - (lifeTime / flyUpTime) * (lifeTime / flyUpTime));
        }
	}


}
