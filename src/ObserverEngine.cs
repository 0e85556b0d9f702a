/*
 * A publish-subscribe hub keyed by channel name. Listeners register on a channel, and each message
 * is delivered synchronously either to the listeners of the named channel or, through
 * SendToAllChannels, to every registered listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObserverEngine : SingletonTemplate<ObserverEngine> {

	public Dictionary<string, List<ObserverListener>> listeners = new Dictionary<string, List<ObserverListener>>();

	public void AddListener(string channel, ObserverListener listener) {
		if (!listeners.ContainsKey(channel)) {
			listeners.Add(channel, new List<ObserverListener>());
		}
		// There is no duplicate check, so a listener added twice receives each message twice.
		listeners[channel].Add(listener);
	}

	/// <summary>
	/// A listener registered on several channels gets the message once per channel.
	/// </summary>
	public void SendToAllChannels(ObserverMessage message) {
		foreach (KeyValuePair<string, List<ObserverListener>> listenSet in listeners) {
			foreach (ObserverListener listener in listenSet.Value) {
				listener.Receive(message);
			}
		}
	}
	public void SendGameMessage(string channel, ObserverMessage message) {
		if (listeners.ContainsKey(channel)) {
			foreach (ObserverListener listener in listeners[channel]) {
				listener.Receive(message);
			}
		}
		else {
			Debug.LogWarning("Observer Channel Not Found: " + channel);
		}
		
	}

	public interface ObserverListener {
		void Receive(ObserverMessage message);
	}

	public class ObserverMessage {
		public readonly string key;
		/// <summary>
		/// Payload keyed by integers chosen by the sender, such as ControllerEngine's
		/// NEW_CONTROLLER_TYPE and NEW_GAMEPAD_TYPE.
		/// </summary>
		public Dictionary<int, object> data;

		public ObserverMessage(string msgKey) {
			key = msgKey;
			data = new Dictionary<int, object>();
		}

	}



}
