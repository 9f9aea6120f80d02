/*
 * Runs the round's audio and ending: Start registers the static instance and resets GameStates,
 * Update fades the wind in while the state is 1, and Die reports an analytics event, silences the
 * wind, plays the hit and delayed victory sounds, starts the screen fade, resets the player and
 * opens the game-over screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class FatController : MonoBehaviour {
	public AudioSource wind;
	public AudioSource hit;
	public AudioSource victory;
	public AudioSource radio;
	public TextMesh score;
	public GameObject particles;
	bool isdead = false;
	public static FatController instance;
	public float deathFadeDelay = 2.0f; 
	public float fadeSeconds = 4.0f;

	public void Die()
	{
		if(Countly.Instance)
		{
			var custom_event = new CountlyEvent();
			custom_event.Key = "Die";
			custom_event.Count = 1;
			custom_event.Sum = Player.instance.transform.position.y;
			custom_event.Segmentation = new Dictionary<string, string>();
			// Heights below 300 count as floor deaths, so y 120 gives "Floor" and y 450 gives
			// "Obstacle".
			custom_event.Segmentation.Add ("Death Type", 
			                               Player.instance.transform.position.y < 300 ? "Floor" : "Obstacle");
			Countly.Instance.PostEvent(custom_event);
		}

		GameStates.gameState = -1;
		wind.Stop ();
		wind.volume = 0.0f;
		hit.Play ();
		victory.PlayDelayed (1.0f);
		radio.enabled = false;
		FadeCameras.Create (deathFadeDelay, fadeSeconds);
		Player.instance.Reset ();
		MainMenu.instance.ChangeScreen ("gameover");
	}

	// Use this for initialization
	void Start () {
		instance = this;
		GameStates.gameState = -1;
		GameStates.gameScore = 0;
		wind.volume = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		if(GameStates.gameState == 1)
		{
			if(!wind.isPlaying)
				wind.Play();
			if(wind.volume <= 1.0f)	
				wind.volume += Time.deltaTime / 3.0f;
		}
	}
}
