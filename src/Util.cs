/*
 * Gathers shared static helpers: screen-area and despawn boundary constants, frame-by-frame
 * coroutines that tween scale, position and color, list shuffling, returning child objects to
 * IxnenexPoolManager, and random helpers. The IEnumerator methods advance one step per yielded
 * frame, so they only run when started as coroutines. Each tween recomputes its value from elapsed
 * time and Mathf.SmoothStep rather than from the previous frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;


public class Util
{
        public const float LEFT_BORDER = -350f;
        public const float RIGHT_BORDER = 350f;
        public const float TOP_BORDER = 170f;
        public const float BOTTOM_BORDER = -170f;

        public const float MOVEMENT_BORDER_LEFT = -300f;
        public const float MOVEMENT_BORDER_RIGHT = 300f;
        public const float MOVEMENT_BORDER_TOP = 165f;
        public const float MOVEMENT_BORDER_BOTTOM = -165f;

        public const float BORDER_RATIO = 2.0588236f;

        public const float OBJECT_DESTROY_BORDER_RIGHT = 1050f;
        public const float OBJECT_DESTROY_BORDER_LEFT = -1050f;
        public const float OBJECT_DESTROY_BORDER_TOP = 510f;
        public const float OBJECT_DESTROY_BORDER_BOTTOM = -510f;

        public const int UI_MAX_WIDTH = 1920;
        public const int UI_MAX_HEIGHT = 1080;

        public static Color TRANSPARENT = new Color(0, 0, 0, 0);

        internal static Quaternion RandomAngle()
        {
            // Random.Range with int arguments excludes the maximum, so the z angle is a whole
            // number of degrees from 0 to 359.
            return Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
        }

        public delegate void PostExpandCall();

        /// <summary>
        /// Grows obj from zero scale to one while moving it from origin to the position it had when
        /// the coroutine started; calls onDone once finished.
        /// </summary>
        public static IEnumerator IncreaseOverTimeFromPoint(GameObject obj, float ftime, Vector3 origin, bool unscaledTime, PostExpandCall onDone = null)
        {

            float currentTime = 0;
            Vector3 startingScale = new Vector3(0, 0, 0);
            Vector3 targetScale = new Vector3(1, 1, 1);

            // The object must have a RectTransform. Its world position when the coroutine starts
            // becomes the destination.
            RectTransform r = obj.GetComponent<RectTransform>();
            Vector3 dest = r.position;

            // The loop exits only once the ratio passes 1. SmoothStep clamps its input, so the
            // last frame lands exactly on scale 1 and on dest. With ftime 0 the ratio is NaN, the
            // loop is skipped, and onDone runs without any change.
            while (currentTime / ftime <= 1)
            {
                if (unscaledTime)
                {
                    currentTime += Time.unscaledDeltaTime;
                }
                else
                {
                    currentTime += Time.deltaTime;
                }

                obj.transform.localScale = Vector3.Lerp(startingScale, targetScale, Mathf.SmoothStep(0, 1f, currentTime / ftime));
                r.position = Vector3.Lerp(origin, dest, Mathf.SmoothStep(0, 1f, currentTime / ftime));

                yield return null;
            }

            if (onDone != null)
            {
                onDone();
            }
        }

        /// <summary>
        /// Fades a Graphic between two colors over ftime, in scaled or unscaled time, then calls
        /// onDone.
        /// </summary>
        public static IEnumerator FadeColor(Graphic obj, float ftime, Color startColor, Color endColor, bool unscaledTime, PostExpandCall onDone = null)
		{
			float currentTime = 0;

			// The final pass pushes currentTime past ftime. The clamped SmoothStep then sets
			// endColor exactly. With ftime 0, a single pass applies endColor at once.
			while (currentTime <= ftime)
			{

			    if (unscaledTime)
			    {
			        currentTime += Time.unscaledDeltaTime;
			    } else
			    {
			        currentTime += Time.deltaTime;
			    }

				obj.color = Color.Lerp(startColor, endColor, Mathf.SmoothStep(0, 1f, currentTime / ftime));

			    yield return null;
			}

		    if (onDone != null)
		    {
                onDone();
		    }
		}

        public static IEnumerator DecreaseOverTimeFromPoint(GameObject obj, float ftime, Vector3 origin, PostExpandCall onDone = null)
        {

            float currentTime = 0;
            Vector3 startingScale = new Vector3(1, 1, 1);
            Vector3 targetScale = new Vector3(0, 0, 0);

            RectTransform r = obj.GetComponent<RectTransform>();
            Vector3 startPosition = r.position;

            // This mirrors IncreaseOverTimeFromPoint: it shrinks to zero and moves toward origin,
            // always in scaled time.
            while (currentTime / ftime <= 1)
            {

                currentTime += Time.deltaTime;

                obj.transform.localScale = Vector3.Lerp(startingScale, targetScale, Mathf.SmoothStep(0, 1f, currentTime / ftime));
                r.position = Vector3.Lerp(startPosition, origin, Mathf.SmoothStep(0, 1f, currentTime / ftime));

                yield return null;
            }

            if (onDone != null)
            {
                onDone();
            }
        }

        public static IEnumerator MoveOverTime(GameObject obj, float ftime, Vector3 target, PostExpandCall onDone = null)
        {

            float currentTime = 0;
            Vector3 startingScale = new Vector3(1, 1, 1);
            Vector3 targetScale = new Vector3(0, 0, 0);

            RectTransform r = obj.GetComponent<RectTransform>();
            Vector3 startPosition = r.position;

            // Only position is tweened here; the object's scale is left untouched.
            while (currentTime / ftime <= 1)
            {
                currentTime += Time.deltaTime;

                r.position = Vector3.Lerp(startPosition, target, Mathf.SmoothStep(0, 1f, currentTime / ftime));

                yield return null;
            }

            if (onDone != null)
            {
                onDone();
            }
        }

        public static void ShuffleList<T>(ref List<T> list)
        {
            // Each step swaps slot i with a random slot from i to the end; Range excludes Count.
            // For three items, slot 0 picks from 0–2, slot 1 from 1–2, and slot 2 only from
            // itself.
            for (int i = 0; i < list.Count; i++)
            {
                T tmp = list[i];
                int randomIndex = UnityEngine.Random.Range(i, list.Count);
                list[i] = list[randomIndex];
                list[randomIndex] = tmp;
            }
        }

        public static List<int> FillIndexList(int amount)
        {
            List<int> list = new List<int>();

            // For example, FillIndexList(3) gives [0, 1, 2]. An amount of zero or less gives an
            // empty list.
            for (int i = 0; i < amount; i++)
            {
                list.Add(i);
            }

            return list;
        }

        public static IEnumerator ExpandText(Text text, Color targetColor, Vector3 targetScale, float expandTime, float shrinkTime, bool unscaledTime)
        {
			Color initialColor = text.color;
			Vector3 initialScale = text.transform.localScale;
			
			float t = 0f;
			
			// The expand phase eases from the starting color and scale toward the targets. A zero
			// expandTime skips this phase.
			while (t < expandTime)
			{
                if (unscaledTime)
                {
                    t += Time.unscaledDeltaTime;
                } else
                {
                    t += Time.deltaTime;
                }

                text.color = Color.Lerp(initialColor, targetColor, Mathf.SmoothStep(0, 1f, t / expandTime));
				text.transform.localScale = Vector3.Lerp(initialScale, targetScale, Mathf.SmoothStep(0, 1f, t / expandTime));
				
				yield return null;
			}
			
			t = 0f;
			
			while (t < shrinkTime)
			{
                if (unscaledTime)
                {
                    t += Time.unscaledDeltaTime;
                }
                else
                {
                    t += Time.deltaTime;
                }

                // SmoothStep runs from 1 down to 0 here, so the same Lerp eases back. The last
                // frame restores the initial color and scale.
                text.color = Color.Lerp(initialColor, targetColor, Mathf.SmoothStep(1f, 0, t / shrinkTime));
				text.transform.localScale = Vector3.Lerp(initialScale, targetScale, Mathf.SmoothStep(1f, 0, t / shrinkTime));
				
				yield return null;
			}
		}

        public static IEnumerator Rescale(GameObject obj, Vector3 finalScale, float time)
        {
            Vector3 startScale = obj.transform.localScale;
            float t = 0f;

            while (t < time)
            {
                t += Time.deltaTime;
                obj.transform.localScale = Vector3.Lerp(startScale, finalScale, Mathf.SmoothStep(0, 1f, t / time));
                yield return null;
            }

            // Assigning finalScale after the loop guarantees the exact end value, even when time
            // is zero or negative and the loop never runs.
            obj.transform.localScale = finalScale;
        }

        public static void ReturnAllChildren(Transform parent)
        {
            // Iterating backwards matters because SetParent(null) removes the child from parent's
            // list, and a forward loop would skip every other child. Each child is detached before
            // it is handed to the pool.
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                Transform child = parent.GetChild(i);
                child.SetParent(null);
                IxnenexPoolManager.Return(child.gameObject);
            }
        }

        public static void ReturnAllChildrenOfType<T>(Transform parent)
        {
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                Transform child = parent.GetChild(i);

                // Only children whose own GameObject carries a component of type T are detached
                // and returned. All other children stay under parent.
                if (child.GetComponent<T>() != null)
                {
                    child.SetParent(null);
                    IxnenexPoolManager.Return(child.gameObject);
                }
            }
        }

        /// <summary>
        /// 50%の確率で1か-1を返す
        /// </summary>
        public static int RandomSign()
        {
            return UnityEngine.Random.value < 0.5 ? 1 : -1;
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method, and the evaluation of their
        /// arguments, are removed from builds where UNITY_EDITOR is not defined.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        public static void DebugLog(string str)
        {
        }

    
}
