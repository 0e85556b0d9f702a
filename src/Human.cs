/*
 * Carries a crate for a human sprite. Take parents the crate to the human and draws it one layer
 * above. Update mirrors both the human and the crate to face the way the human moved. TakeItem
 * hands the item back and empties the slot.
 */
using UnityEngine;

public class Human : MonoBehaviour {
	public class CarriedItem {
		public ResourceContainer.StoredItem itemData;
		public GameObject crateObject;
	}

	public CarriedItem carriedItem;

	private float lastX;

	/// <summary>
	/// Returns the held item, or null if there is none, and clears the slot so Update stops
	/// flipping that crate.
	/// </summary>
	public CarriedItem TakeItem() {
		CarriedItem holder = carriedItem;
		carriedItem = null;
		return holder;
	}

	public void Update() {
		// Facing follows horizontal movement; standing still keeps the facing it has.
		if ( lastX < transform.position.x ) {
			transform.localScale = Vector3.one;
			if ( carriedItem!=null )
				carriedItem.crateObject.transform.localScale = new Vector3(1,1);
		} else if ( lastX > transform.position.x ) {
			transform.localScale = new Vector3(-1,1);
			if ( carriedItem!=null )
				carriedItem.crateObject.transform.localScale = new Vector3(-1,1);
		}
		lastX = transform.position.x;
	}

	public void Take(CarriedItem _carriedItem) {
		carriedItem = _carriedItem;
		carriedItem.crateObject.transform.SetParent(transform);
		// The crate is only layered against the human here; a later SetDrawOrder call on the human
		// does not move the crate's order.
		carriedItem.crateObject.GetComponent<SpriteRenderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder+1;
		MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.gainSound,0.95f,1.05f,0.25f);
	}

	public void SetDrawOrder(int drawOrder) {
		GetComponent<SpriteRenderer>().sortingOrder = drawOrder;
		// The hat is drawn one layer above the human, if a hat is found on it or its children.
		Hat h = GetComponentInChildren<Hat>();
		if ( h != null )
			h.SetDrawOrder(drawOrder+1);
	}
}
