/*
 * Draws a full-screen black overlay that stays opaque for a delay, then fades out and destroys its
 * GameObject; Create spawns it and sets timings through Setup, and the one-pixel texture is
 * static, shared across instances.
 */
using UnityEngine;

public class FadeCameras : MonoBehaviour {
	float fadeDelay = 1.0f;
	float secondsToFade = 4.0f;
	static Texture2D blackTexture;
	float currentAlpha = 1.0f;
	
	public static void Create(float delayToFade, float seconds) {
		GameObject fadeGO = new GameObject ();
		fadeGO.AddComponent<FadeCameras> ().Setup (delayToFade, seconds);
		
	}

	public void Setup(float delayToFade, float seconds){
		fadeDelay = delayToFade;
		secondsToFade = seconds;
	}

	// Use this for initialization
	void Start () {
		if(blackTexture == null){
			blackTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			blackTexture.SetPixel(0, 0, Color.black);
			blackTexture.Apply();
		}
	}
	
	void OnGUI () {
		if (fadeDelay <= 0.0f) {
		
			// With 4 seconds to fade, alpha drops by about 0.25 per second of frame time.
			currentAlpha -= Time.deltaTime / secondsToFade;
			
			if (currentAlpha <= 0.0f) {
				Destroy(gameObject);
			}
		}
		else fadeDelay -= Time.deltaTime;
		GUI.color = new Color (0.0f, 0.0f, 0.0f, currentAlpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
	}
}
