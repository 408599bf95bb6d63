/*
 * Plays one-shot sound effects on this GameObject's AudioSource at a stored volume. The volume
 * comes either from the saved sound setting or from a caller.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
	AudioSource AudioSource;
	float volume = 1f;

	// Use this for initialization
	void Awake ()
	{
		AudioSource = gameObject.GetComponent<AudioSource>();
	}
	
	public void SetVolume()
	{
		// Any other saved value mutes, including a missing key, which reads as 0.
		if(PlayerPrefs.GetInt("IsSoundOn") == 1) {
			volume = 1f;
		} else {
			volume = 0f;
		}
	}
	
	public void SetVolume(float _volume)
	{
		volume = _volume;
	}
	
	public void Stop()
	{
		AudioSource.Stop();
	}

	public void Play(AudioClip audioClip)
	{
		AudioSource.PlayOneShot(audioClip, volume);
	}
}
