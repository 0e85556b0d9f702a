/*
 * Keeps a sprite drawn just above a parent sprite on every frame: its sorting order is the
 * parent's plus one, and it copies the parent's shared material whenever the two differ.
 */
using UnityEngine;

public class SpriteOrderAdjuster : MonoBehaviour {
		public SpriteRenderer mainRenderer;
		public SpriteRenderer parentSprite;

		private void Update() {
				mainRenderer.sortingOrder = parentSprite.sortingOrder + 1;
				if (mainRenderer.sharedMaterial != parentSprite.sharedMaterial) {
					Debug.Log("Adjusted material");
					mainRenderer.sharedMaterial = parentSprite.sharedMaterial;
				}
		}
}
