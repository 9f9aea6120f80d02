using UnityEngine;

public class scoreInc : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider collision)
	{
		// Every trigger entry adds a fixed 13 points, whatever collider enters.
		GameStates.gameScore += 13;

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
