/*
 * Keeps one full-stretch Image that is reparented onto any RectTransform and tweened from one
 * alpha to another, optionally blocking clicks while it runs. setupFader finds or adds the Image
 * on first use, so SetColor and Fade can be called in any order.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class Fader : SingletonTemplate<Fader> {

	Image faderImage;

	public delegate void OnFadeDone();

	

	public void SetColor(Color color){
		setupFader();
		
		faderImage.color = color;
	}

	public void FadeNormalCallback(RectTransform parent,float initialAlpha, float finalAlpha, float time, bool blockClicks, OnFadeDone onFadeDone){
		UnityEvent eve = new UnityEvent ();
		// Wraps the plain delegate in a UnityEvent so both entry points share Fade. onFadeDone
		// must not be null because the listener calls it directly.
		eve.AddListener (()=>{onFadeDone();});
		Fade(parent,initialAlpha, finalAlpha, time, blockClicks, eve);
	}

	public void Fade(RectTransform parent,float initialAlpha, float finalAlpha, float time, bool blockClicks = true, UnityEvent onFadeDone = null){
		setupFader();
		
		gameObject.transform.SetParent (parent);
		// Anchors at 0..1 with zero offsets stretch the fader over the whole parent.
		faderImage.rectTransform.anchorMin = Vector2.zero;
		faderImage.rectTransform.anchorMax = Vector2.one;
		faderImage.rectTransform.offsetMax = Vector2.zero;
		faderImage.rectTransform.offsetMin = Vector2.zero;
		
		faderImage.rectTransform.localScale = Vector3.one;
		
		// Clicks are blocked only while fading; completion turns raycasts off again.
		faderImage.raycastTarget = blockClicks;
		
		faderImage.color = new Color (faderImage.color.r, faderImage.color.g, faderImage.color.b, initialAlpha);
		
		
		// SetUpdate(true) lets the fade run while Time.timeScale is zero.
		faderImage.DOFade (finalAlpha,time).OnComplete (()=>{
			faderImage.raycastTarget = false;
			if(onFadeDone != null){
				onFadeDone.Invoke();
			}
		}).SetUpdate (true);
	}

	void setupFader(){
		if (faderImage == null) {
			faderImage = GetComponent<Image> ();
			if(faderImage == null){
				faderImage = gameObject.AddComponent<Image>();
			}
			faderImage.raycastTarget = false;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
