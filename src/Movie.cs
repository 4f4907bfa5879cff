/*
 * Plays a video over the game with the music muted, then restores the music and sends
 * DoLastQuestion to gameManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Video;


public class Movie : MonoBehaviour {


	bool videoWatched;

	public Camera movieCamera;

	public AudioClip movieAudio;

	public GameObject gameManager;
	private AudioSource gameMusic;

	[SerializeField] VideoPlayer movie;

	bool playingMovie;

	void Start(){
		gameMusic = GameObject.Find ("_AudioManager/Music").GetComponent<AudioSource> ();

	}


	public IEnumerator PlayVideo(){

		// RoundToInt(aspect*100) is 133 only for about 4:3 screens (4/3 gives 133.3); 16:9 gives
		// 178 and takes the wider scale.
		if (Mathf.RoundToInt (Camera.main.aspect * 100) == 133)
			transform.localScale = new Vector3 (4.004888f, 2.25275f, 1);
		else
			transform.localScale = new Vector3 (5.339852f, 3.003668f, 1);
		gameMusic.volume = 0f;
		movie.Play ();
		print ("intento play " + movie.ToString ()+ " mv length " + ((float)movie.length).ToString ());
		movieCamera.enabled = true;
		playingMovie = true;
		yield return new WaitForSeconds ((float)movie.length);

		videoWatched = true;
		EndVideo ();
	}

	void InitMovieCamera(){

	}

	void EndVideo(){

		// playingMovie guards the teardown, so a repeated call does nothing until PlayVideo runs
		// again.
		if (playingMovie) {

			playingMovie = false;
			movieCamera.enabled = false;
			movie.Stop ();
			// PlayerPrefs.GetFloat returns 0 when MusicVolume was never saved, which leaves the
			// music silent.
			gameMusic.volume = PlayerPrefs.GetFloat("MusicVolume");


			gameManager.SendMessage ("DoLastQuestion");
		}

	}
	void Update(){
		if (playingMovie && Input.GetMouseButtonDown(0) && videoWatched) {

			EndVideo ();
		}

	}

}
