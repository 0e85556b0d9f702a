/*
 * Fades a GameObject's Image from alpha baseFade to fadeValue with a DOTween tween that runs
 * regardless of Time.timeScale, calling callback at the end when one is given. Objects without an
 * Image are left alone.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FadeUtil{

	public delegate void BasicCallback();

	public static void FadeOutBg(GameObject fader,float duration = 0.25f,float fadeValue = 0.5f,float baseFade = 0,BasicCallback callback = null){
		Image bg = fader.GetComponent<Image>();
		if (bg != null) {
			bg.color = new Color (bg.color.r, bg.color.g, bg.color.b, baseFade);
			if (callback == null) {
				bg.DOFade (fadeValue, duration).SetUpdate(true);
			}else{

				bg.DOFade (fadeValue, duration).OnComplete (()=>{callback();}).SetUpdate(true);
			}
		}
	}
}
