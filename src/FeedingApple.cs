/*
 * Flies a pooled apple toward a target x in an arc. It then returns to the pool and plays its
 * reward sound, or the shared eat sound when none is set.
 */
using UnityEngine;
using DG.Tweening;

public class FeedingApple : MonoBehaviour {

	float lifeTime;

	float flyTime;
	float acceleration;
	float dy;

	public AudioClip rewardClip;
	
	const float EXTRA_HEIGHT = 160;

	public void Init(Vector3 targetPos,float _flyTime){
		lifeTime = 0;
		flyTime = _flyTime;
		transform.DOMoveX(targetPos.x,flyTime).SetEase(Ease.InOutSine);
		float halfTime = flyTime / 2;
		// Rising to EXTRA_HEIGHT at half time needs a = 2h/t². For example, flyTime 1 gives
		// acceleration 1280 and a starting dy of 640, and the apple is back at its start height
		// after 1 s.
		acceleration = (2 * (EXTRA_HEIGHT)) / (halfTime * halfTime);
		dy = acceleration * halfTime;

		
	}

	public void Update(){
		lifeTime += Time.deltaTime;
		transform.Translate(0, dy  * Time.deltaTime, 0);
		dy -= acceleration * Time.deltaTime;

		if (lifeTime >= flyTime) {
			IxnenexPoolManager.Return(gameObject);

			if(rewardClip == null){
				MusicHandler.currentHandler.PlayAudio (MusicHolder.instance.eatSound, 1, 1);
			}else{
				MusicHandler.currentHandler.PlayAudio (rewardClip, 1, 1);
			}
		}
	}
}
