/*
 * Hands out increasing sort orders, starting from zero and stepping by the gap; with a gap of 2,
 * successive calls return 0, 2, 4.
 */
using UnityEngine;


public class SpriteOrderingGenerator {

	public int currentLayerOrder;
	public int orderGap = 2;

	public SpriteOrderingGenerator(int _orderGap) {
		orderGap = _orderGap;
	}

	public int RequestNewOrder() {
		int result = currentLayerOrder;
		currentLayerOrder += orderGap;
		return result;
	}

}
