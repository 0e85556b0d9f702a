/*
 * Floats the object along an ellipse around its first local position, plus a tweened offset.
 */
using DG.Tweening;
using UnityEngine;

public class SamePositionRandomFloat : MonoBehaviour
{
    bool set;
    Vector3 basePos;
    float t;
    public bool wholeNumbersOnly;

    private Vector3 extraPos;

    public float maxX = 0.5f, maxY = 0.5f, speedMultiplier = 1;

    void Update()
    {
        if (!set)
        {
            // A random phase keeps several copies out of step.
            t = Random.Range(0, 100f);
            basePos = transform.localPosition;
            set = true;
        }

        t += Time.deltaTime * speedMultiplier;
        // The cast truncates toward zero, so a range of 2 gives only -1, 0 or 1.
        transform.localPosition = new Vector3(basePos.x + (wholeNumbersOnly ? (int)(maxX * Mathf.Sin(t)) : maxX*Mathf.Sin(t)), basePos.y + (wholeNumbersOnly ? (int)(maxY * Mathf.Cos(t)) : maxY * Mathf.Cos(t)), basePos.z) + extraPos; 
    }

    public void AdjustBasePosBy(float dx, float dy, float time=0.25f)
    {
        // Nothing happens before the first Update. Complete ends any running tween, and the target
        // replaces extraPos rather than adding to it.
        if (set) {
            DOTween.Complete(gameObject);
            DOTween.To(() => extraPos, x => extraPos = x, new Vector3(dx, dy), time).SetTarget(gameObject);
        }
    }
}
