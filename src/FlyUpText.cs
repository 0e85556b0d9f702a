/*
 * Makes a floating resource label rise and fade out. Init sets the sprite, the text, the drift
 * direction and a completion callback. Update moves the label by moveDistance times 5 per unscaled
 * second and fades image and text along a smoothstep over one second. After that it runs the
 * callback and returns the object to the pool. Unscaled time keeps it moving while the time scale
 * is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FlyUpText : MonoBehaviour {

    public Image resourceImage;
    public TextMeshProUGUI rText;

    public Color originalColor;

    private OnComplete onComplete;

    public delegate void OnComplete();

    private static readonly float DISAPPEARANCE_TIME = 1;

    private Vector3 moveDistance;

    float t = 0;

    void OnEnable()
    {
        t = 0;
    }

	// Update is called once per frame
	void Update () 
    {
        t += Time.unscaledDeltaTime;
        transform.Translate(moveDistance * Time.unscaledDeltaTime * 5);
        resourceImage.color = new Color(1, 1, 1, Mathf.SmoothStep(1, 0, t / DISAPPEARANCE_TIME));
        rText.color = new Color(originalColor.r, originalColor.g, originalColor.b, Mathf.SmoothStep(1, 0, t / DISAPPEARANCE_TIME));

        if (t > DISAPPEARANCE_TIME)
        {
            if(onComplete != null) {
                onComplete();
            }
            IxnenexPoolManager.Return(gameObject);
        }
	}

    public void Init(string value, Sprite image, bool fixedSpeed, OnComplete _onComplete)
    {
        onComplete = _onComplete;
        resourceImage.sprite = image;
        rText.text = value;
        if (fixedSpeed)
        {
            moveDistance = new Vector3(0, 15);
        }
        else
        {
            // Integer Random.Range excludes the max, so x is -5..4 and y is 15..19.
            moveDistance = new Vector3(Random.Range(-5, 5), Random.Range(15, 20));
        }
    }
}
