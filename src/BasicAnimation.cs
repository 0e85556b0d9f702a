/*
 * Cycles a sprite array on either a SpriteRenderer or a UI Image, advancing one frame each time
 * the accumulated time passes animTime. OnEnable picks the renderer and the first frame, and
 * Update advances the frames. At the end the object goes back to the pool, loops, or runs its
 * finish actions.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BasicAnimation : MonoBehaviour {

	public float animTime;
	int index;
	float time;
	public bool loop = true;
	public bool shuffle;

	public bool returnOnFinish = true;

	public bool disableGameObjectOnFinish;
	public bool disableComponentOnFinish;

	SpriteRenderer spriteRenderer;
	Image uirenderer;

	public Sprite[] animationParts;
	public UnityEvent onAnimationDone;
	// Use this for initialization
	void OnEnable () {
		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}

		// The Image is looked up only when there is no SpriteRenderer, so SetSprite writes to at
		// most one of them.
		if (spriteRenderer == null) {
			uirenderer = GetComponent<Image>();
		}

		// Shuffle starts at a random frame and a random point in its hold time, so copies enabled
		// together do not play in step. Either way, animationParts needs at least one entry here.
		if (shuffle) {
			index = Random.Range(0,animationParts.Length);
			time = Random.Range(0,animTime);
		}else{
			index = 0;
			time = 0;
		}

		SetSprite(animationParts[index]);
	}

	public void SetSprite(Sprite currentSprite){
		if (spriteRenderer != null) {
			spriteRenderer.sprite = currentSprite;
		} else if (uirenderer != null) {
			uirenderer.sprite = currentSprite;
		}
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;

		if (time > animTime) {
			// Leftover time is dropped, so at most one frame advances per Update, even after a
			// long frame.
			time=0;
			index++;
			if(animationParts.Length <= index){
				// End handling runs in priority order: returning to the pool wins over looping,
				// and looping wins over the finish actions.
				if(returnOnFinish){
					IxnenexPoolManager.Return(gameObject);
					return;
				}else if(loop){
					index = 0;
					SetSprite(animationParts[index]);
				}else{
					if(disableGameObjectOnFinish){
						gameObject.SetActive(false);
					}
					if(disableComponentOnFinish){
						enabled = false;
					}
					if(onAnimationDone != null){
						onAnimationDone.Invoke();
					}
				}
			}else{
				SetSprite(animationParts[index]);
			}
		}
	}

	public void Restart(){
		gameObject.SetActive(true);
		index = 0;
		time = 0;
		SetSprite (animationParts [index]);
	}

	public void Stop(){
		// Pushing index to the end shows frame 0 and makes the next advance take the
		// end-of-animation branch.
		index = animationParts.Length;
		SetSprite (animationParts [0]);
	}
}
