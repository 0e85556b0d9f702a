/*
 * Spawns transient UI and world effects from pooled prefabs: hints, flying coins and other
 * pickups, text popups, fireworks and particle bursts. The instance registers itself as
 * activeDirector in Awake, and effect objects are taken from IxnenexPoolManager.Create. Hints,
 * quest scrolls and flying objects are returned here, often from DOTween callbacks, while burst
 * particles return themselves. Particle spawners fill one BurstParticle.ParticleSettings and hand
 * it to each particle's Init. Flying effects ride the two-axis tween built by SmoothMoveCanvas.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.Events;

public class EffectDirector : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so static callers reach the most recently awakened director.
	/// </summary>
	public static EffectDirector activeDirector;
	public enum HintDirection{
		TOP,BOTTOM,LEFT,RIGHT
	}

	public GameObject uiEffectHolder;

	public GameObject thinkingPrefab;
	/// <summary>
	/// Only one hint is tracked. ShowHint replaces it even when closePrevious is false, and
	/// HideHint acts on the tracked hint alone.
	/// </summary>
	BasicHint activeHint;

	public GameObject[] fireworkPrefabs;

	/// <summary>
	/// Used only as the shrink duration at the end of TakeQuestEffect.
	/// </summary>
	private const float COIN_FLY_TIME = 0.75f;


	public GameObject uiGoldPanel;
	public GameObject uiTicketPanel;
	public GameObject uiFuelPanel;

	public GameObject yesEffectPrefab;
	public GameObject noEffectPrefab;

	public GameObject takenQuestFlyingPrefab;

	public GameObject flyingCoinPrefab;
	public GameObject flyingTicketPrefab;
	public GameObject flyingTextPrefab;
	public GameObject flyingFuelPrefab;
	public GameObject flyingExpPrefab;


	public GameObject priceHintPrefab;
	public GameObject errorHintPrefab;
	public GameObject resourceCostHintPrefab;
	public GameObject uiBurstParticlePrefab;
	public GameObject uiBurstParticlePrefabNoGlow;

	void Awake(){
		activeDirector = this;
	}


	public GameObject ShowHint(GameObject hintPrefab, RectTransform parentElement, Vector2 position, string header, string text, bool closePrevious, Vector2 pivot, RectTransform outsideElement, Vector2 outsideElementPositionMultipliers, bool setParentAsLastSibling = true){
		if (closePrevious && activeHint != null) {
			HideHint();
		}

		GameObject hint = IxnenexPoolManager.Create (hintPrefab, Vector3.zero, Quaternion.identity);
		activeHint = hint.GetComponent<BasicHint> ();

		activeHint.gameObject.SetActive (true);
		// Position is set before SetParent, which keeps world position, so the hint lands at the
		// given point inside parentElement.
		activeHint.transform.position = position;

		activeHint.transform.SetParent (parentElement);

		RectTransform hintRect = ((RectTransform)hint.transform);
		// Sizes the hint to its first child so the pivot and the offsets below use the content's
		// size. The prefab needs at least one child.
		hintRect.sizeDelta = ((RectTransform)hintRect.GetChild (0).transform).sizeDelta;

		hintRect.pivot = pivot;

		// Shifts the hint by the outside element's size times the multipliers. For example, size
		// 200x80 with (0, -1) moves it 80 units down, clear of that element.
		if (outsideElement != null) {
			((RectTransform)activeHint.transform).anchoredPosition += new Vector2 (outsideElement.sizeDelta.x * outsideElementPositionMultipliers.x, outsideElement.sizeDelta.y *outsideElementPositionMultipliers.y);
		}
		

		// SetParent keeps world scale, which changes the local scale under a scaled canvas, so it
		// is reset to one.
		activeHint.transform.localScale = Vector3.one;
		if (setParentAsLastSibling) {
			// Moving parentElement to the end of its siblings draws it, and the hint, above them.
			parentElement.transform.SetAsLastSibling ();
		}
		activeHint.ShowHint (header, text);
		return hint;
	}

	internal void TakeQuestEffect(Vector3 canvasFrom, Vector3 canvasTo){
		GameObject scroll = IxnenexPoolManager.Create (takenQuestFlyingPrefab, Vector3.zero, Quaternion.identity);
		scroll.transform.SetParent (uiEffectHolder.transform);
		// Scale is restored because a reused scroll was shrunk to zero on its last run.
		scroll.transform.localScale = Vector3.one;
		scroll.transform.position = canvasFrom;
		// Flies for one second, then shrinks, and only then plays the success sound and goes back
		// to the pool.
		SmoothMoveCanvas (scroll, canvasTo.x, canvasTo.y, 1).OnComplete (() => {
			scroll.transform.DOScale(0,COIN_FLY_TIME).OnComplete(()=>{
				MusicHandler.currentHandler.PlayAudio (MusicHolder.instance.successSound, 0.95f, 1.05f);
				IxnenexPoolManager.Return (scroll);
			});
		});
	}
	
	public void HideHint(){
		if (activeHint != null) {
			activeHint.HideHint();
			// Clearing activeHint after the return keeps a later ShowHint or HideHint from
			// touching a pooled object.
			IxnenexPoolManager.Return(activeHint.gameObject);
			activeHint = null;
		}
	}

	public void CreateFirework(Vector3 position){
		// The integer Range excludes its maximum, so every index picked is valid.
		GameObject firework = IxnenexPoolManager.Create (fireworkPrefabs [UnityEngine.Random.Range (0, fireworkPrefabs.Length)], position, Quaternion.identity);
		firework.transform.localScale = new Vector3 (Util.RandomSign (), 1f);
	}

	public void CreateBurstUI(float burstParticleLifeTime, int amount,Transform parent,Color color,bool setPosition,Vector3 position,float strength){
		BurstParticle.ParticleSettings particleSettings = new BurstParticle.ParticleSettings ();
		particleSettings.color = color;
		// Lifetime, fade start, gravity and scale are drawn once per call and shared by all
		// particles. Only the velocities vary per particle, which works because Init copies the
		// settings.
		particleSettings.lifetime = burstParticleLifeTime*UnityEngine.Random.Range (0.9f,1.1f);
		particleSettings.fadeStartTime = particleSettings.lifetime*2f/3;

		// With strength 30: gravityY is 562.5, dy runs from 75 to 93.75 upward, and dx from -60 to
		// 60, so particles spring up and fall back.
		particleSettings.gravityY = strength*(1125f/60);
		particleSettings.scale = UnityEngine.Random.Range (0.4f,0.6f);
		for (int i = 0; i < amount; i++) {
			particleSettings.dx = UnityEngine.Random.Range (-strength * 0.2f, strength * 0.2f)*(600f/60);
			particleSettings.dy = UnityEngine.Random.Range (strength , strength * 1.25f)*(150f/60);
			GameObject burstParticle = IxnenexPoolManager.Create (uiBurstParticlePrefab, Vector2.zero, Quaternion.identity);
			burstParticle.transform.SetParent(parent);
			burstParticle.GetComponent<BurstParticle>().Init(particleSettings);
			if(setPosition){
				burstParticle.transform.position = position;
			}
		}
	}

	public void CreateConvergingUI(GameObject particlePrefab,float burstParticleLifeTime, int amount,Transform parent,Color color,bool setPosition,Vector3 targetPosition,float relativeDistance){
		BurstParticle.ParticleSettings particleSettings = new BurstParticle.ParticleSettings ();
		particleSettings.color = color;
		particleSettings.scale = UnityEngine.Random.Range (0.8f,1f);
		for (int i = 0; i < amount; i++) {
			// Each particle starts at relativeDistance from targetPosition in a random direction
			// and is pulled toward it from rest.
			float angle = UnityEngine.Random.Range (0, 360);
			Vector3 relativeTargetPosition = new Vector3 (relativeDistance * Mathf.Sin (angle), relativeDistance * Mathf.Cos (angle));

			particleSettings.lifetime = burstParticleLifeTime * UnityEngine.Random.Range (0.9f, 1.1f);
			particleSettings.fadeStartTime = particleSettings.lifetime * 0.9f;

			// From s = g·t²/2, a gravity of 2 × offset / lifetime² carries a particle starting at
			// rest through the whole offset in one lifetime, so it reaches the target roughly as
			// it vanishes. For example, offset y 100 and lifetime 0.5 give gravityY 800.
			particleSettings.gravityY = relativeTargetPosition.y * 2 / (particleSettings.lifetime * particleSettings.lifetime);
			particleSettings.gravityX = relativeTargetPosition.x * 2 / (particleSettings.lifetime * particleSettings.lifetime);

			particleSettings.dy = 0;
			particleSettings.dx = 0;
			GameObject burstParticle = IxnenexPoolManager.Create (particlePrefab, Vector2.zero, Quaternion.identity);
			burstParticle.transform.SetParent(parent);
			burstParticle.GetComponent<BurstParticle>().Init(particleSettings);
			// Without setPosition, the particles start at the parent's anchor origin, since Init
			// zeroes anchoredPosition.
			if(setPosition){
				burstParticle.transform.position = targetPosition+relativeTargetPosition;
			}
		}
	}

	public void CreateFireworkUI(float burstParticleLifeTime, int amount,Transform parent,Color color,bool setPosition,Vector3 position,float strength){
		BurstParticle.ParticleSettings particleSettings = new BurstParticle.ParticleSettings ();
		particleSettings.color = color;
		particleSettings.lifetime = burstParticleLifeTime*UnityEngine.Random.Range (0.9f,1.1f);
		particleSettings.fadeStartTime = particleSettings.lifetime*2f/3;

		particleSettings.gravityY = strength*(450f/60);
		particleSettings.scale = UnityEngine.Random.Range (0.4f,0.6f);
		for (int i = 0; i < amount; i++) {
			particleSettings.dx = UnityEngine.Random.Range (-strength * 1, strength * 1)*(300f/60);
			// Adding 10 in the sign's direction keeps each speed at least 10, and Mathf.Sign(0) is
			// 1, so a zero becomes 10. With strength 30, dx magnitudes range from 10 to 160 and
			// gravityY is 225.
			particleSettings.dx += 10 * Mathf.Sign (particleSettings.dx);
			particleSettings.dy = UnityEngine.Random.Range (-strength , strength)*(300f/60);
			particleSettings.dy += 10*Mathf.Sign (particleSettings.dy);
			GameObject burstParticle = IxnenexPoolManager.Create (uiBurstParticlePrefab, Vector2.zero, Quaternion.identity);
			burstParticle.transform.SetParent(parent);
			burstParticle.GetComponent<BurstParticle>().Init(particleSettings);
			if(setPosition){
				burstParticle.transform.position = position;
			}
		}
	}

	public static Sequence SmoothMoveCanvas(GameObject movingObject,float x,float y,float time){
		// X eases InOutSine and Y eases InQuad in parallel, so the path bends instead of running
		// straight. Callers chain OnComplete on the returned sequence.
		return DOTween.Sequence ()
			.Append (((RectTransform)movingObject.transform).DOMoveX (x, time).SetEase(Ease.InOutSine))
			.Join (((RectTransform)movingObject.transform).DOMoveY (y, time).SetEase(Ease.InQuad));
	}

	public void FlyUpCoins(GameObject from, GameObject to, int amount,float scale = 2f){
		FlyUpObject (flyingCoinPrefab, MusicHolder.instance.coinParticleCollisionSound, 0.25f, from, to, amount, scale);
	}
	
	public void FlyUpObject(GameObject objPrefab, AudioClip sound, float flyInterval, GameObject from, GameObject to, int amount,float scale = 2f){
		for (int i = 0; i < amount; i++) {
			GameObject flyingObj = IxnenexPoolManager.Create (objPrefab, Vector3.zero, Quaternion.identity);
			flyingObj.transform.SetParent (uiEffectHolder.transform);
			flyingObj.transform.localScale = Vector3.one*scale;
			// UI sources use their position directly. World sources are converted with
			// WorldToScreenPoint from a point 5 units above them.
			if (from.transform is RectTransform) {
				flyingObj.transform.position = from.transform.position;
			} else {
				flyingObj.transform.position = Camera.main.WorldToScreenPoint (from.transform.position + new Vector3 (0, 5));
			}

			Vector2 toPos = to.transform.position;
			if (!(to.transform is RectTransform)) {
				toPos = Camera.main.WorldToScreenPoint(to.transform.position);
				
			}

			Sequence seq = SmoothMoveCanvas (flyingObj, toPos.x, toPos.y, 0.25f).OnComplete (() => {
				if (sound != null) {
					MusicHandler.currentHandler.PlayAudio (sound, 0.95f, 1.05f);
				}
				IxnenexPoolManager.Return (flyingObj);
			});
			// The flight is nested in a sequence that first waits flyInterval plus 0.05 s per
			// index. With an interval of 0.25, the objects leave at 0.25, 0.30, 0.35 s and so on.
			DOTween.Sequence ().AppendInterval (flyInterval + i * 0.05f).Append (seq).OnComplete (() => {
				// The burst uses the flying object's last position, which Return leaves in place
				// because it only deactivates the object.
				CreateFireworkUI (0.5f,10, uiEffectHolder.transform, new Color (255 / 255f, 229 / 255f, 145 / 255f), true,flyingObj.transform.position,30);
			});
		}
	}

	public void CreateFlyingText(string txt, Sprite sprite, Vector3 position,bool fixedSpeed,float localScale = 1,FlyUpText.OnComplete onComplete = null){
		GameObject flyingText = IxnenexPoolManager.Create (flyingTextPrefab, position, Quaternion.identity);
		flyingText.GetComponent<FlyUpText> ().Init (txt, sprite, fixedSpeed, onComplete);
		flyingText.transform.SetParent (uiEffectHolder.transform);
		// Position is reassigned after parenting and scaling so the text ends exactly at the given
		// point.
		flyingText.transform.localScale = new Vector3 (localScale, localScale);
		flyingText.transform.position = position;
	}
}
