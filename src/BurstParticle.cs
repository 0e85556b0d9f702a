/*
 * Animates one pooled UI particle. Init copies a ParticleSettings snapshot. Each Update then moves
 * the particle by its velocity, pulls the velocity by gravity, fades alpha after fadeStartTime,
 * and returns the particle to the pool once lifetime passes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BurstParticle : MonoBehaviour {

	public Image image;

	float gravityY;
	float gravityX;
	float dy;
	float dx;
	float fadeStartTime;
	float lifetime;
	float t;
	float scale;

	/// <summary>
	/// Settings are copied in Init, so one instance can be changed and reused for many particles.
	/// </summary>
	public class ParticleSettings{
		public float dx;
		public float dy;
		public float gravityY;
		public float gravityX;
		public float fadeStartTime;
		public float lifetime;
		public float scale;
		public Color color;

		public ParticleSettings(){
			fadeStartTime = 0;
			color = Color.white;
		}
	}

	public void Init(ParticleSettings settings){
		dx = settings.dx;
		dy = settings.dy;
		gravityY = settings.gravityY;
		gravityX = settings.gravityX;
		scale = settings.scale;
		transform.localScale = new Vector3(scale,scale);
		fadeStartTime = settings.fadeStartTime;
		lifetime = settings.lifetime;
		// Clearing the age and the anchored position matters because a reused particle keeps the
		// values from its last run.
		t = 0;
		((RectTransform)transform).anchoredPosition = Vector2.zero;
		SetColor (settings.color);

	}

	void Update () {
		transform.Translate (dx * Time.deltaTime, dy * Time.deltaTime, 0);
		dy -= gravityY * Time.deltaTime;
		dx -= gravityX * Time.deltaTime;
		t+=Time.deltaTime;
		if(t >= fadeStartTime){
			// Alpha falls linearly from 1 to 0 across the fade window. For example, lifetime 0.6,
			// fade start 0.4 and t 0.5 give an alpha of 0.5.
			SetFade (1-(t-fadeStartTime)/(lifetime-fadeStartTime));
		}
		if (t > lifetime) {
			IxnenexPoolManager.Return(gameObject);
		}
	}

	void SetColor(Color color){
		if (image != null) {
			image.color = color;
		}
	}

	void SetFade(float fade){
		if (image != null) {
			image.color = new Color(image.color.r,image.color.g,image.color.b,fade);
		}
	}
}
