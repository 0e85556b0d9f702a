using UnityEngine;

/// <summary>
/// Represents an individual customer during story events. Made to have
/// their attempted purchase interrupted by the player, with a callback
/// invoked if they never have their attempted purchase interrupted.
/// </summary>
public class Customer : MonoBehaviour {

	public delegate void OnPurchaseCallback();

	/// <summary>
	/// Update only counts down while this is true, and it is set from outside; OnEnable resets it
	/// so a pooled customer starts idle.
	/// </summary>
	[HideInInspector] public bool attemptedpurchase;
	private float attemptTime;

	private bool successful;
	private OnPurchaseCallback activeCallback;

	/// <summary>
	/// Triggers the purchase for the customer, completing once the time runs out.
	/// </summary>
	/// <param name="timeLeft">Time left, in seconds.</param>
	/// <param name="_onPurchaseCb">Callback for after the customer finishes their purchase.</param>
	public void TriggerPurchase(float timeLeft, OnPurchaseCallback _onPurchaseCb ) {
		activeCallback = _onPurchaseCb;
		attemptTime = timeLeft;
		// The callback is kept, and a later TriggerCancel only flips this flag, so the stored
		// callback is not run on a cancel.
		successful = true;
	}

	/// <summary>
	/// Triggers the customer to leave without buying anything if not already interrupted when time runs out.
	/// </summary>
	/// <param name="timeLeft">Time left, in seconds.</param>
	public void TriggerCancel(float timeLeft) {
		attemptTime = timeLeft;
		successful = false;
	}

	void OnEnable() {
		attemptedpurchase = false;
	}



	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// A countdown that is zero or less never resolves, so a timeLeft of 0 or below produces
		// neither outcome.
		if ( attemptedpurchase && attemptTime > 0 ) {
			attemptTime -= Time.deltaTime;
			// This branch runs once per trigger, because attemptTime is no longer positive on the
			// following frames.
			if ( attemptTime <= 0 ) {
				if ( successful ) {
					IxnenexPoolManager.Create(EffectDirector.activeDirector.yesEffectPrefab,transform.position+new Vector3(0,5),Quaternion.identity);
					if ( activeCallback!=null) {
						activeCallback();
					}
				} else {
					MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.failSound,1f,1f,0.8f);
					IxnenexPoolManager.Create(EffectDirector.activeDirector.noEffectPrefab,transform.position+new Vector3(0,5),Quaternion.identity);
				}
			}
		}
	}
}
