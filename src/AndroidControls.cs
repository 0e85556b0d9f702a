using Rewired;
using UnityEngine;

/// <summary>
/// Reads a single touch through Rewired and classifies it on release as a swipe or a tap; Init must
/// run before Update or the threshold stays 0 and every release counts as a swipe.
/// </summary>
public class AndroidControls : MonoBehaviour
{
    public enum SwipeDirection
    {
        LEFT,
        RIGHT,
        UP,
        DOWN
    }
    private Vector3 fp;
    private Vector3 lp;
    private float dragDistance;
    private OnSwipe swipeCallback;
    public delegate void OnSwipe(SwipeDirection direction, float delta);
    public void Init(OnSwipe _swipecallback)
    {
        // Integer math on the height: at 1080 pixels, 1080*15/100 = 162 pixels needed before a
        // release counts as a swipe.
        dragDistance = Screen.height * 15 / 100; //15% of the screen height
        swipeCallback = _swipecallback;
    }

    private void Update()
    {
        // Two or more simultaneous touches are ignored entirely, so a pinch never produces a
        // swipe.
        if (ReInput.touch.touchCount == 1)
        {
            UnityEngine.Debug.LogWarning("Touch detected");
            Touch stouch = ReInput.touch.GetTouch(0);
            if (stouch.phase == TouchPhase.Began)
            {
                fp = stouch.position;
                lp = stouch.position;
            }
            else if (stouch.phase == TouchPhase.Moved)
            {
                lp = stouch.position;
            }
            else if (stouch.phase == TouchPhase.Ended)
            {
                lp = stouch.position;
                if (Mathf.Abs(lp.x - fp.x) > dragDistance || Mathf.Abs(lp.y - fp.y) > dragDistance)
                {
                    // The larger axis wins; a diagonal 200 right by 180 up reports RIGHT.
                    if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y - fp.y))
                    {
                        if (lp.x > fp.x)
                        {
                            if (swipeCallback != null)
                                swipeCallback(SwipeDirection.RIGHT, lp.x - fp.x);
                        }
                        else
                        {
                            Debug.Log("Left Swipe");
                            if (swipeCallback != null)
                                swipeCallback(SwipeDirection.LEFT, lp.x - fp.x);
                        }
                    }
                    else
                    {
                        if (lp.y > fp.y)
                        {
                            Debug.Log("Up Swipe");
                            if (swipeCallback != null)
                                swipeCallback(SwipeDirection.UP, lp.y - fp.y);
                        }
                        else
                        {
                            Debug.Log("Down Swipe");
                            if (swipeCallback != null)
                                swipeCallback(SwipeDirection.DOWN, lp.y - fp.y);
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
