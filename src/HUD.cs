/*
 * Plays a click sound through the required AudioSource, which Awake fetches once.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class HUD : MonoBehaviour {
	public AudioClip uiClick;
	
	AudioSource _audioSource;

	void Awake(){
		_audioSource = GetComponent<AudioSource> ();
	}
	
	public void PlayUIClick(){
		// PlayOneShot lets rapid clicks overlap instead of restarting.
		_audioSource.PlayOneShot (uiClick);
	}
	
	void Update () {
		
	}
}
