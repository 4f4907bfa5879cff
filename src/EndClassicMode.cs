/*
 * Shows the end-of-game screen for classic mode and leaves it for the main menu.
 * ShowEndClassicMode keeps the winning character and starts a fade-out, handing Transition this
 * object and the name FadeEndGame. FadeEndGame switches to the end camera, seats the character on
 * the pivot, plays its victory animation and face, and starts the fireworks. _EXIT_GAME fades out
 * the same way into ExitGameAfterEnd.
 */
using UnityEngine;
using System.Collections;

public class EndClassicMode : MonoBehaviour {

	public ParticleSystem[] fireworks;

	public Transform pivot;
	public GameObject canvas_EndGame;
	public Camera endCamera;

	Transform character;

	void ShowEndClassicMode(Transform c) {
		character = c;
		Transition.instance.Fade ("FadeOUT", this.gameObject, "FadeEndGame");
		// GameCreated is reset to 0 as soon as the end screen is requested, before the fade
		// finishes.
		PlayerPrefs.SetInt ("GameCreated", 0);
	}

	void FadeEndGame() {
		Debug.Log("COLOCO A " + character.name + " EN LA PANTALLA FINAL");
		canvas_EndGame.SetActive(true);

		Camera.main.enabled = false;
		endCamera.enabled = true;

		character.parent = pivot;
		character.localPosition = Vector3.zero;
		character.localEulerAngles = Vector3.zero;

		character.Find ("Model").GetComponentInChildren<Animator> ().Play ("Victory");
		character.Find ("Model").GetComponentInChildren<FaceAnimator> ().Victoria ();

		for (int i=0; i<fireworks.Length; i++) {
			StartCoroutine("PlayFirework",fireworks[i]);
		}

		RenderSettings.ambientLight = new Color (0.67f,0.67f,0.67f);

		Transition.instance.Fade ("FadeIN", null, "");
		AudioManager.instance.PlayFxClapping ();
	}

	IEnumerator PlayFirework(ParticleSystem p) {
		// Each firework waits its own random 0 to 1.8 seconds, so the bursts start out of step.
		yield return new WaitForSeconds (Random.Range (0f, 1.8f));
		p.Play ();
	}

	 public void _EXIT_GAME() {

		Transition.instance.Fade ("FadeOUT", this.gameObject, "ExitGameAfterEnd");
		AudioManager.instance.PlayFxButton ();

	}

	void ExitGameAfterEnd() {

		//borro el gamedata
		Destroy (ClassicModeData.instance.gameObject);
		Destroy (GameObject.FindWithTag("XML"));
		Application.LoadLevel("0_Menu");
		Transition.instance.Fade ("FadeIN", null, "");
	}
}
