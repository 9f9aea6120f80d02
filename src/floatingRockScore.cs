using UnityEngine;

public class floatingRockScore : MonoBehaviour {

	public int scoreValue;
	public AudioSource woosh;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Adds on every entry by any collider, so repeated passes score again.
		GameStates.gameScore += scoreValue;
		
		// Moves the shared sound to this rock so it is heard from here.
		woosh.transform.position = this.transform.position;
		woosh.Play();
	}
	
	void OnTriggerExit(Collider other)
	{
	}

	
	// Update is called once per frame
	void Update () 
	{	
	}
}
