/*
 * Places two arrows around a selected element and can resize itself to frame that element.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Selector : MonoBehaviour
{
	public RectTransform leftArrow;
	public RectTransform rightArrow;
	public Image centerImage;
	public float borderAdjustment;
	public bool fitToElement;

	public void Adjust(float w, GameObject actualParent)
	{
		if (leftArrow != null)
		{
			// Each arrow sits 48 units beyond the half-width, so w = 200 puts the left arrow at x
			// = -148 and the right arrow at x = 148.
			leftArrow.localPosition = new Vector3(-(w / 2.0f) - 48.0f, leftArrow.localPosition.y);
		}
		if(rightArrow != null)
		{
			rightArrow.localPosition = new Vector3((w / 2.0f) + 48.0f, rightArrow.localPosition.y);
		}
		if(fitToElement && actualParent.transform.parent is RectTransform)
		{
			// Adds borderAdjustment to both axes, so a 300x60 size with an adjustment of 8 becomes
			// 308x68.
			RectTransform parentTransform = actualParent.transform as RectTransform;
			(transform as RectTransform).sizeDelta = parentTransform.sizeDelta + new Vector2(borderAdjustment, borderAdjustment);
		}
	}
	
	void Start ()
	{
	}

	void Update ()
	{
	}
}
