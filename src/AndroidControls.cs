/*
 * Turns single-finger touches read through Rewired into four-way swipe events delivered to a
 * callback. Init must run first, because it sets the swipe threshold and the callback. Each frame,
 * Update records the start point when a touch begins, follows it while it moves, and classifies
 * the total movement when it ends. Movements below the threshold on both axes are only logged as
 * taps.
 */
using Rewired;
using UnityEngine;

public class AndroidControls : MonoBehaviour
{
    public enum SwipeDirection
    {
        LEFT,
        RIGHT,
        UP,
        DOWN
    }
    private Vector3 firstPosition;
    private Vector3 lastPosition;
    private float dragDistance;
    private OnSwipe swipeCallback;
    public delegate void OnSwipe(SwipeDirection direction, float delta);
    public void Init(OnSwipe _swipecallback)
    {
        // The threshold uses integer math, so fractions are dropped. For example, a height of 1079
        // gives 16185 / 100 = 161 pixels.
        dragDistance = Screen.height * 15 / 100; //15% of the screen height
        swipeCallback = _swipecallback;
    }

    private void Update()
    {
        // Frames with zero touches or with several touches are skipped entirely, so only a lone
        // finger is tracked.
        if (ReInput.touch.touchCount == 1)
        {
            UnityEngine.Debug.LogWarning("Touch detected");
            Touch touch = ReInput.touch.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                firstPosition = touch.position;
                lastPosition = touch.position;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                lastPosition = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                lastPosition = touch.position;
                // A swipe needs more than the threshold of travel on at least one axis, measured
                // from start to end.
                if (Mathf.Abs(lastPosition.x - firstPosition.x) > dragDistance || Mathf.Abs(lastPosition.y - firstPosition.y) > dragDistance)
                {
                    // The axis with the larger travel decides the direction, and a tie counts as
                    // vertical. For example, with a threshold of 162, dx = -200 and dy = 100 gives
                    // LEFT with delta -200.
                    if (Mathf.Abs(lastPosition.x - firstPosition.x) > Mathf.Abs(lastPosition.y - firstPosition.y))
                    {
                        if (lastPosition.x > firstPosition.x)
                        {
                            // Delta is the signed end-minus-start offset, so LEFT and DOWN receive
                            // negative values.
                            if (swipeCallback != null)
                                swipeCallback(SwipeDirection.RIGHT, lastPosition.x - firstPosition.x);
                        }
                        else
                        {
                            Debug.Log("Left Swipe");
                            if (swipeCallback != null)
                                swipeCallback(SwipeDirection.LEFT, lastPosition.x - firstPosition.x);
                        }
                    }
                    else
                    {
                        // Unity touch positions grow upward, so a larger end y means an upward
                        // swipe.
                        if (lastPosition.y > firstPosition.y)
                        {
                            Debug.Log("Up Swipe");
                            if (swipeCallback != null)
                                swipeCallback(SwipeDirection.UP, lastPosition.y - firstPosition.y);
                        }
                        else
                        {
                            Debug.Log("Down Swipe");
                            if (swipeCallback != null)
                                swipeCallback(SwipeDirection.DOWN, lastPosition.y - firstPosition.y);
                        }
                    }
                }//It's a tap as the drag distance is less than 15% of the screen height
                else
                {
                    Debug.Log("Tap");
                }
            }
        }
    }
}
