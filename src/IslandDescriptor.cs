/*
 * Shows an island's name over a list of description objects, with fades driven by DOTween.
 * Children at index 3 and above are descriptions appended by Add; children 0 to 2 are the fixed
 * header. Reset sends the descriptions back to the pool and shows the header again. HideAll fades
 * everything out but leaves the descriptions attached until the next Reset.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class IslandDescriptor : MonoBehaviour
{
	private const float FADE_TIME = 0.75f;

	public TextMeshProUGUI islandName;

	public GameObject notVisitedYet;

	public void Add(GameObject description, bool instant)
	{
		// Finishes any tween whose target is this GameObject before new changes start.
		DOTween.Complete(gameObject, true);
		description.transform.SetParent(transform);
		// SetParent keeps world scale by default, so the local scale is set back to one under this
		// parent.
		description.transform.localScale = Vector2.one;
		// Passing true includes inactive children, so every disabled graphic is enabled again.
		Graphic[] graphics = description.GetComponentsInChildren<Graphic>(true);
		foreach (Graphic graphic in graphics)
		{
			graphic.enabled = true;
			// The graphic's current alpha is the fade target, so an alpha of 0.6 fades from 0 to
			// 0.6 over 0.75 seconds.
			float targetAlpha = graphic.color.a;
			if (instant)
			{
				graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, targetAlpha);
			}
			else
			{
				graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 0f);
				graphic.DOFade(targetAlpha, FADE_TIME);
			}
		}
	}

	public void Reset(bool notvisited, string _name, bool instant)
	{
		DOTween.Complete(gameObject, true);
		// Runs back to front so detaching a child does not shift the ones still to visit: with 6
		// children it removes 5, 4 and 3.
		for (int i = transform.childCount - 1; i >= 3; i--)
		{
			Transform child = transform.GetChild(i);
			DOTween.Complete(child, true);
			Graphic[] childGraphics = child.GetComponentsInChildren<Graphic>(true);
			foreach (Graphic graphic in childGraphics)
			{
				// Completing with callbacks runs HideAll's OnComplete, which restores the saved
				// alpha before the object goes to the pool.
				graphic.DOComplete(true);
			}
			child.SetParent(null);
			IxnenexPoolManager.Return(child.gameObject);
		}
		notVisitedYet.gameObject.SetActive(notvisited);
		islandName.text = _name;
		// Without the include-inactive flag, only active graphics are found, so a notVisitedYet
		// hidden just above is left alone.
		Graphic[] graphics = gameObject.GetComponentsInChildren<Graphic>();
		foreach (Graphic graphic in graphics)
		{
			if (graphic.gameObject != gameObject)
			{
				// A header fade-out left running by HideAll would otherwise override the alpha set
				// here.
				graphic.DOKill();
				graphic.enabled = true;
				if (instant)
				{
					graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 1f);
				}
				else
				{
					graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 0f);
					graphic.DOFade(1f, FADE_TIME);
				}
			}
		}
	}

	public void HideAll()
	{
		DOTween.Complete(gameObject, true);
		for (int i = transform.childCount - 1; i >= 3; i--)
		{
			Transform child = transform.GetChild(i);
			Graphic[] childGraphics = child.gameObject.GetComponentsInChildren<Graphic>(true);
			for (int j = 0; j < childGraphics.Length; j++)
			{
				Graphic img = childGraphics[j];
				if (img.gameObject != gameObject)
				{
					// Each closure keeps its own alpha so a later Add can fade the pooled
					// description back to it.
					float baseA = img.color.a;
					img.DOFade(0f, FADE_TIME).OnComplete(() =>
					{
						img.color = new Color(img.color.r, img.color.g, img.color.b, baseA);
						img.enabled = false;
					});
				}
			}
		}
		for (int i = 0; i < 3; i++)
		{
			Transform child = transform.GetChild(i);
			Graphic[] childGraphics = child.gameObject.GetComponentsInChildren<Graphic>();
			foreach (Graphic graphic in childGraphics)
			{
				if (graphic.gameObject != gameObject)
				{
					// The first three children fade out with the rest.
					graphic.DOFade(0f, FADE_TIME);
				}
			}
		}
	}
}
