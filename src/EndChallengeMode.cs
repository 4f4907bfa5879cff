/*
 * Shows the end-of-challenge screen and handles leaving it. ShowEndChallengeMode stores the
 * character, resets the "GameCreated" pref and fades out. FadeEndGame then swaps cameras, poses
 * the character at the pivot with victory animations and staggered fireworks, asks ShowStats to
 * fill the panel, and fades back in. Exiting fades out, destroys the persistent data objects and
 * loads the menu.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

public class EndChallengeMode : MonoBehaviour {
	public ParticleSystem[] fireworks;
	public Transform pivot;
	public GameObject canvas_EndGame;
	public Camera endCamera;

	[SerializeField]
	private GameObject popupQuitConfirmation;

	Transform character;

	// Use this for initialization
	void Start () {
		HidePopup ();
	}

	public void ShowPopup()
	{
		// With no popup assigned, asking to quit exits at once.
		if (popupQuitConfirmation!=null)
			popupQuitConfirmation.SetActive(true);
		else
			_EXIT_GAME ();
	}

	public void HidePopup()
	{
		if (popupQuitConfirmation!=null)
			popupQuitConfirmation.SetActive(false);
	}

	void ShowEndChallengeMode(Transform c){
		character = c;

		Transition.instance.Fade ("FadeOUT", gameObject, "FadeEndGame");
		PlayerPrefs.SetInt("GameCreated", 0);
	}

	void FadeEndGame(){
		Debug.Log ("COLOCO A "+character.name+" EN LA PANTALLA FINAL");
		canvas_EndGame.SetActive (true);
		Camera.main.enabled = false;
		endCamera.enabled = true;
		character.parent = pivot;
		character.localPosition = Vector3.zero;
		character.localEulerAngles = Vector3.zero;
		character.Find ("Model").GetComponentInChildren<Animator>().Play("Victory");
		character.Find ("Model").GetComponentInChildren<FaceAnimator>().Victoria();
		foreach(ParticleSystem p in fireworks)
			StartCoroutine ("PlayFirework", p);
		
		// Restores the 0.67 grey ambient light that LightsOff dims.
		RenderSettings.ambientLight = new Color (0.67f, 0.67f, 0.67f);

		SendMessage ("ShowStats");

		Transition.instance.Fade ("FadeIN", null, "");
		AudioManager.instance.PlayFxClapping ();
	}

	IEnumerator PlayFirework(ParticleSystem p){
		// Each firework starts after its own random delay of 0–1.8 s.
		yield return new WaitForSeconds (UnityEngine.Random.Range(0,1.8f));
		p.Play ();
	}

	public void _EXIT_GAME(){
		Transition.instance.Fade ("FadeOUT", gameObject, "ExitGameAfterEnd");
		AudioManager.instance.PlayFxButton ();
	}

	void ExitGameAfterEnd(){
		// These objects are destroyed before the menu loads, so the menu starts without the
		// previous game's data.
		Destroy (ChallengeModeData.instance.gameObject);
		Destroy (GameObject.FindWithTag ("XML"));
		Application.LoadLevel ("0_Menu");
		Transition.instance.Fade ("FadeIN", null, "");
	}
}
