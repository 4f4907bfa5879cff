/*
 * Keeps one persistent audio object alive across scene loads and plays all music and sound effects
 * through it. Awake enforces a single instance reachable through the static field, and Start
 * applies the saved music volume before playback begins. Effect methods read the "FxVolume"
 * preference on every call, so a volume change saved elsewhere takes effect on the next sound
 * without notifying this class.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake, then used by other scripts as the shared access point.
	/// </summary>
	public static AudioManager instance;
	public AudioSource music;
	public AudioClip fx_button;
	public AudioClip fx_dice;
	public AudioClip fx_wrongAnswer;
	public AudioClip fx_rightAnswer;
	public AudioClip fx_rightAnswer2;
	public AudioClip fx_cheese;
	public AudioSource clock;

	// Use this for initialization
	void Awake () {
		// The first instance survives scene changes; any later copy, such as one in a reloaded
		// scene, destroys its own GameObject so only one music source ever plays.
		if (instance == null) {
			DontDestroyOnLoad (this.gameObject);
			instance = this;
		}else if(instance!=this){
			Destroy(this.gameObject);
		}
	}

	void Start(){
		// Defaults to 1 (full volume) when no value has been saved yet.
		music.volume = PlayerPrefs.GetFloat ("MusicVolume", 1);
		music.Play ();
	}

	public void SetMusicVolume(float value){
		music.volume = value;
	}

	public void PlayFxButton(){
		// PlayClipAtPoint plays a one-shot clip at the world origin on a temporary source, so
		// overlapping effects do not cut each other off.
		AudioSource.PlayClipAtPoint (fx_button, Vector3.zero, PlayerPrefs.GetFloat ("FxVolume", 1));
	}

	public void PlayFxDice(){
		AudioSource.PlayClipAtPoint (fx_dice, Vector3.zero, PlayerPrefs.GetFloat ("FxVolume", 1));
	}

	public void PlayFxWrongAnswer(){
		AudioSource.PlayClipAtPoint (fx_wrongAnswer, Vector3.zero, PlayerPrefs.GetFloat ("FxVolume", 1));
	}

	public void PlayFxRightAnswer(){
		// Both clips start in the same frame and play together.
		AudioSource.PlayClipAtPoint (fx_rightAnswer, Vector3.zero, PlayerPrefs.GetFloat ("FxVolume", 1));
		AudioSource.PlayClipAtPoint (fx_rightAnswer2, Vector3.zero, PlayerPrefs.GetFloat ("FxVolume", 1));
	}
	public void PlayFxCheese(){
		AudioSource.PlayClipAtPoint (fx_cheese, Vector3.zero, PlayerPrefs.GetFloat ("FxVolume", 1));
	}

	public void PlayFxClock(){
		// The clock uses its own source rather than a one-shot, so it can be stopped; its volume
		// is read only when it starts.
		clock.volume = PlayerPrefs.GetFloat ("FxVolume", 1);
		clock.Play ();
	}

	public void StopFxClock(){
		clock.Stop ();
	}

	public void PlayFxClapping(){
		// Reuses the second right-answer clip on its own.
		AudioSource.PlayClipAtPoint (fx_rightAnswer2, Vector3.zero, PlayerPrefs.GetFloat ("FxVolume", 1));
	}

}
