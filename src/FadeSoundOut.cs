using UnityEngine;

public class FadeSoundOut : MonoBehaviour {
	AudioSource target;
	float origTime = 4;
	float time = 4;
	float origVolume = 1.0f;
	
	public static void Create(AudioSource sound, float timeToFade = 4.0f) {
		if(sound.isPlaying)
			sound.gameObject.AddComponent<FadeSoundOut>().Do(timeToFade);
	}

	public void Do(float timeToFade){
		target = gameObject.GetComponent<AudioSource>();
		origTime = timeToFade;
		time = timeToFade;
		origVolume = target.volume;
	}
	
	// Update is called once per frame
	void Update () {
		time -= Time.deltaTime;
		if(time <= 0){
			target.Stop();
			// Restores the volume after stopping, so the next play starts at its normal level.
			target.volume = origVolume;
			Destroy(this);
		}else{
			// Example: fading over 4 s with 1 s left gives 0.25 of the starting volume.
			target.volume = origVolume * time / origTime;
		}
	}
}
