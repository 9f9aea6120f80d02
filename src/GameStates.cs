using UnityEngine;

public class GameStates : MonoBehaviour {
	public static int gameScore;
	/// <summary>
	/// State 1 means playing. Start and death both set -1.
	/// </summary>
	public static int gameState = -1; 
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
