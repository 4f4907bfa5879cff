/*
 * Runs the classroom mode's end-of-game sequence. ShowEndClassroomMode fades out and hands over to
 * FadeEndGame, which ranks players by board cell into up to three podium groups. Each character is
 * moved to a free slot on its group's podium with a matching animation. The scene then switches to
 * the end camera, starts the fireworks at staggered times and fades back in. _EXIT_GAME fades out
 * again, discards the session objects and returns to the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class EndClassroomMode : MonoBehaviour {

	public ParticleSystem[] fireworks;
	public GameObject canvas_EndGame;
	public Camera endCamera;
	private List<int> fistPlace;
	private List<int> secondPlace;
	private List<int> thirdPlace;
	public Transform fistPlacePodium;
	public Transform secondPlacePodium;
	public Transform thirdPlacePodium;
	public ClassroomModeManager gameManager;
	public GameObject canvasHUD;

  	void ShowEndClassroomMode () {

		Transition.instance.Fade ("FadeOUT", gameObject, "FadeEndGame");
	}

	void FadeEndGame(){
		
		canvasHUD.SetActive (false);

		Debug.Log ("CALCULO ORDEN DE JUGADORES");

		fistPlace = new List<int>();
		secondPlace = new List<int> ();
		thirdPlace = new List<int> ();

		// These hold the lowest cell placed so far in second and third place. Cells are scanned
		// from the last one down: players on the last cell are first, the next occupied cell fills
		// second, the next below fills third, and anyone lower gets no place. E.g. with 20 cells
		// and players on 19, 15, 15, 10 and 7: one player is first, two are second, one is third,
		// and the player on 7 gets nothing. If nobody reached the last cell, first place stays
		// empty.
		int maximaPosTercerClasificado = 0;
		int maximaPosCuartoClasificado = 0;

		for (int i = ClassroomModeData.instance.cells - 1; i >= 0; i--) {
			for (int j = 0; j < ClassroomModeData.instance.numPlayers; j++) {
				if (ClassroomModeData.instance.players [j].casillaActual == i) {

					if (i == ClassroomModeData.instance.cells - 1) {
						fistPlace.Add (ClassroomModeData.instance.players [j].idCharacter);
					} else if(i >= maximaPosTercerClasificado){
						secondPlace.Add (ClassroomModeData.instance.players [j].idCharacter);
						maximaPosTercerClasificado = i;
					} else if (i >= maximaPosCuartoClasificado) {
						thirdPlace.Add (ClassroomModeData.instance.players [j].idCharacter);
						maximaPosCuartoClasificado = i;
					}
				}
			}
		}

		foreach(int i in fistPlace){
			Debug.Log ("1º: Character" + i);
		}
		foreach(int i in secondPlace){
			Debug.Log ("2º: Character" + i);
		}
		foreach(int i in thirdPlace){
			Debug.Log ("3º: Character" + i);
		}

		foreach(int i in fistPlace){

			bool foundPosition = false;
			int numPos = 0;

			// The first PosN slot with no children is free. Reparenting the character below fills
			// it, so the next character in the group takes the next slot; the podium needs at
			// least as many Pos slots as the group has players.
			while (!foundPosition) {
				if (fistPlacePodium.Find ("Positions/Pos" + numPos.ToString ()).childCount == 0) {
					foundPosition = true;
				} else {
					numPos++;
				}
			}

			// idCharacter is 1-based, hence i - 1 when indexing characters.
			gameManager.characters [i - 1].parent = fistPlacePodium.Find( "Positions/Pos"+numPos.ToString());
			gameManager.characters [i - 1].localPosition = Vector3.zero;
			gameManager.characters [i - 1].localEulerAngles = Vector3.zero;
			gameManager.characters [i - 1].Find ("Model").GetComponentInChildren<Animator> ().Play ("Victory");
			gameManager.characters [i - 1].Find ("Model").GetComponentInChildren<FaceAnimator> ().Victoria ();
		}
		foreach(int i in secondPlace){

			bool foundPosition = false;
			int numPos = 0;

			while (!foundPosition) {
				if (secondPlacePodium.Find ("Positions/Pos" + numPos.ToString ()).childCount == 0) {
					foundPosition = true;
				} else {
					numPos++;
				}
			}

			gameManager.characters [i - 1].parent = secondPlacePodium.Find("Positions/Pos"+numPos.ToString());
			gameManager.characters [i - 1].localPosition = Vector3.zero;
			gameManager.characters [i - 1].localEulerAngles = Vector3.zero;
			gameManager.characters [i - 1].Find ("Model").GetComponentInChildren<Animator> ().Play ("Right_cheese_answer");
			gameManager.characters [i - 1].Find ("Model").GetComponentInChildren<FaceAnimator> ().Right_cheese_answer();
		}
		foreach(int i in thirdPlace){

			bool foundPosition = false;
			int numPos = 0;

			while (!foundPosition) {
				if (thirdPlacePodium.Find ("Positions/Pos" + numPos.ToString ()).childCount == 0) {
					foundPosition = true;
				} else {
					numPos++;
				}
			}

			gameManager.characters [i - 1].parent = thirdPlacePodium.Find("Positions/Pos"+numPos.ToString());
			gameManager.characters [i - 1].localPosition = Vector3.zero;
			gameManager.characters [i - 1].localEulerAngles = Vector3.zero;
			gameManager.characters [i - 1].Find ("Model").GetComponentInChildren<Animator> ().Play ("Right_answer");
			gameManager.characters [i - 1].Find ("Model").GetComponentInChildren<FaceAnimator> ().Right_answer ();
		}

		// Mostrar fuegos y trofeos
		canvas_EndGame.SetActive (true);

		Camera.main.enabled = false;
		endCamera.enabled = true;

		foreach(ParticleSystem p in fireworks){
			// Started by name so each system plays after its own random delay of up to 1.8 seconds
			// rather than all at once.
			StartCoroutine ("PlayFirework", p);
		}

		RenderSettings.ambientLight = new Color (0.67f, 0.67f, 0.67f);
		Transition.instance.Fade ("FadeIN", null, "");

		AudioManager.instance.PlayFxClapping ();
	}

	IEnumerator PlayFirework(ParticleSystem p){
		// Random coroutine offset
		yield return new WaitForSeconds (Random.Range (0.0f, 1.8f));
		p.Play();
	}

	public void _EXIT_GAME(){

		Transition.instance.Fade ("FadeOUT", gameObject, "ExitClassroomGameAfterEnd");
		AudioManager.instance.PlayFxButton ();
	}
	
	void ExitClassroomGameAfterEnd(){
		// Same teardown as leaving mid-game from the options menu.
		Destroy (ClassroomModeData.instance.gameObject);
		Destroy (GameObject.FindWithTag ("XML"));
		Application.LoadLevel("0_Menu");
		Transition.instance.Fade ("FadeIN", null, "");
	}
}
