/*
 * Fades a playing AudioSource out or in linearly through a temporary component on its GameObject;
 * Do records starting volume and duration, and Update ramps each frame, then restores that volume,
 * stops the sound on fade-out and removes itself.
 */
using UnityEngine;

public class FadeSound : MonoBehaviour {
	AudioSource target;
	float origTime = 4;
	float time = 4;
	float origVolume = 1.0f;
	bool fadeOut = true;

	
	public static void FadeOut(AudioSource sound, float timeToFade = 4.0f){
		sound.enabled = true;
		if(sound.isPlaying)
			sound.gameObject.AddComponent<FadeSound>().Do(timeToFade);
	}

	public static void FadeIn(AudioSource sound, float timeToFade = 4.0f){
		sound.enabled = true;
		if(sound.isPlaying)
			sound.gameObject.AddComponent<FadeSound>().Do(timeToFade, false);
	}

	public void Do(float timeToFade , bool fadeOut = true){
		target = gameObject.GetComponent<AudioSource>();
		origTime = timeToFade;
		time = timeToFade;
		origVolume = target.volume;
		if (!fadeOut)
			target.volume = 0.0f;
		this.fadeOut = fadeOut;
	}
	
	// Update is called once per frame
	void Update () {
		time -= Time.deltaTime;
		if(time <= 0){
			if(fadeOut)
				target.Stop();
			target.volume = origVolume;
			Destroy(this);
		}else{
			if(fadeOut)
				target.volume = origVolume * time / origTime;
			else{
				// Fade-in example: over 4 s with 1 s left, volume is 0.75 of the original.
				target.volume = origVolume * (origTime - time)/ origTime;
			}
		}
	}
}
