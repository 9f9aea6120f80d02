// Stand-in for the Countly analytics service: events are written to the log, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class Countly : MonoBehaviour {
	public static Countly Instance { get; private set; }

	void Awake() {
		Instance = this;
	}

	public void PostEvent(CountlyEvent e) {
		string segmentation = e.Segmentation == null ? string.Empty : " " + string.Join(", ", e.Segmentation);
		Debug.Log("Countly event " + e.Key + " count " + e.Count + " sum " + e.Sum + segmentation);
	}
}

public class CountlyEvent {
	public string Key;
	public int Count;
	public double Sum;
	public Dictionary<string, string> Segmentation;
}
