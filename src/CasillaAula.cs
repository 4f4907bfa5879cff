/*
 * Dims the scene and swings the main camera onto the landed character before asking the game
 * controller for a question. ExecuteBox starts the dimming coroutine and two iTween camera moves
 * together. When the two-second move ends, iTween calls DoQuestion or DoReboundQuestion here, and
 * each forwards the request by SendMessage to the object tagged GameController.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class CasillaAula : MonoBehaviour {

	Transform t;
	Hashtable args;

	/// <summary>
	/// Releases the camera and asks the game controller to play the turn, with no camera move and
	/// no question.
	/// </summary>
	void ExecuteBoxA(GameObject character){
		Camera.main.SendMessage ("DisableFollow");
		GameObject.FindWithTag("GameController").SendMessage ("PlayTurn");
	}


	void ExecuteBox(GameObject character){
		StartCoroutine ("LightsOff");
		Camera.main.SendMessage ("DisableFollow");

		t = character.transform.Find("CamQuestion");
		iTween.RotateTo (Camera.main.gameObject, t.eulerAngles, 2.0f);

		args = new Hashtable();
		args.Add("position", t.position);
		args.Add("time", 2);
		// The callback is chosen when the tween starts, not when it ends: a positive rebote picks
		// DoReboundQuestion.
		args.Add ("oncomplete", (GameObject.FindWithTag ("GameController").GetComponent<ClassroomModeManager> ().rebote>0) ? "DoReboundQuestion" : "DoQuestion");
		args.Add ("oncompletetarget", this.gameObject);
		iTween.MoveTo(Camera.main.gameObject, args);
	}

	void DoQuestion(){
		Debug.Log ("La casilla " + transform.name + " solicita una pregunta");
		GameObject.FindWithTag ("GameController").SendMessage ("DoQuestion");
	}

	void DoReboundQuestion(){
		Debug.Log ("La casilla " + transform.name + " solicita una pregunta");
		GameObject.FindWithTag ("GameController").SendMessage ("DoReboundQuestion");
	}

	IEnumerator LightsOff(){
		yield return new WaitForSeconds (1.2f);
		GameObject.FindWithTag ("PlayerLights").GetComponent<Animator> ().Play ("PlayerLight_ON");
		float colorValue = 0.67f;
		// Mobile platforms dim twice as fast: from 0.67 that is 17 steps of 0.04 instead of 34 of
		// 0.02, with at least one frame between steps.
		float decrementoLuz = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) ? 0.04f : 0.02f;
		while (colorValue > 0) {
			colorValue -= decrementoLuz;
			RenderSettings.ambientLight = new Color (colorValue, colorValue, colorValue);
			yield return new WaitForSeconds (0.01f);
		}
	}


}
