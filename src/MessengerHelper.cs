/*
 * Keeps its GameObject alive across scene loads and calls OVRMessenger.Cleanup when disabled.
 */
using UnityEngine;
public sealed class MessengerHelper : MonoBehaviour {
	void Awake(){
		DontDestroyOnLoad(this.gameObject);
	}
	public void OnDisable(){
		OVRMessenger.Cleanup ();
	}
}
