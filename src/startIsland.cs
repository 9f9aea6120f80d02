using UnityEngine;

public class startIsland : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Player character on collide Start island
	// Send signal to trigger transition to stage1
	void OnTriggerExit(Collider collision)
	{
		// Player has moved off the island
		// Start generate Stage1 Platform
		if(GameStates.gameState == 0)
		{
			GameStates.gameState = 1;
			
			//Tracks when player jumps off
			if(Countly.Instance)
			{
				CountlyEvent myEvent = new CountlyEvent ();
				myEvent.Key = "Jump";
				myEvent.Count = 1;
				Countly.Instance.PostEvent (myEvent);
			}
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
