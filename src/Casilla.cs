/*
 * Runs the action for a board square when a character lands on it. ExecuteBox switches on boxType:
 * "Dices" hands the turn back to the GameController, and the question types tween the main camera
 * over 2 s to a child transform of the character. iTween's oncomplete then calls one of
 * DoQuestion, DoChesseQuestion, QuestionSelector or QuestionsRound, and each forwards the request
 * by SendMessage to the object tagged "GameController". Every square type except "Dices" also
 * starts LightsOff, which dims the ambient light.
 */
using UnityEngine;
using System.Collections;

public class Casilla : MonoBehaviour {

	public Transform[] links;
	public string boxType;
	public string boxSubType;

	Transform t;
	Hashtable args;
	string quesitos;

	static int numOfCasilla;
	static int numOfQuesito;
	static int numOfMath;
	static int numOfFisi;
	static int numOfGeo;
	static int numOfLit;
	static int numOfCult;
	static int numOfElec;

	void Start(){
		
	}
	
	/// <summary>
	/// Performs the same steps as the "Dices" case of ExecuteBox.
	/// </summary>
	void ExecuteBoxA (GameObject character) {
		Camera.main.SendMessage ("DisableFollow");
		 
		GameObject.FindWithTag ("GameController").SendMessage ("PlayTurn");
	}


	void ExecuteBox (GameObject character) {

		// Any type other than "Dices" dims the lights, including a boxType that matches no case
		// below.
		if (boxType != "Dices") {
			StartCoroutine ("LightsOff");
		}

		switch (boxType) {
		case "Question":
			
			Camera.main.SendMessage ("DisableFollow");
			t = character.transform.Find ("CamQuestion");
			iTween.RotateTo(Camera.main.gameObject,t.eulerAngles,2);
			args = new Hashtable ();
			args.Add ("position", t.position);
			args.Add ("time", 2);
			// When the move ends, iTween calls the method named here on oncompletetarget, so this
			// string must match a method of this component.
			args.Add("oncomplete","DoQuestion");
			args.Add ("oncompletetarget", this.gameObject);
			iTween.MoveTo (Camera.main.gameObject, args);
			break;

		case "CheeseQuestion":


			// Challenge mode has a single player. Classic mode reads the quesitos of the player
			// whose turn it is.
			if (MenuManager.mode.Equals (MenuManager.Modes.CHALLENGE))
				quesitos = ChallengeModeData.instance.player.quesitos;
			else
				quesitos = ClassicModeData.instance.players [GameObject.FindWithTag ("GameController").GetComponent<ClassicModeManager> ().idPlayerTurn].quesitos;

			int qIndex = 0;
			// A subtype that matches no case keeps index 0. "Fisica" and "Fisica$" both map to 1.
			switch (boxSubType) {

			case "Matematicas":
				qIndex = 0;
				break;

			case "Fisica":
			case "Fisica$":
				qIndex = 1;
				break;

			case "Geografia":
				qIndex = 2;
				break;

			case "Literatura":
				qIndex = 3;
				break;

			case "Cultura":
				qIndex = 4;
				break;

			case "Electricidad":
				qIndex = 5;
				break;

			}
			
			// The quesitos string must be long enough to reach index 5. For example, "010000" with
			// "Fisica" reads '1' at index 1 and asks an ordinary question. Any character other
			// than '1' asks a cheese question from the "CamChesseQuestion" viewpoint.
			if (quesitos[qIndex]=='1') {
				
				Camera.main.SendMessage ("DisableFollow");
				t = character.transform.Find ("CamQuestion");
				iTween.RotateTo(Camera.main.gameObject,t.eulerAngles,2);
				args = new Hashtable ();
				args.Add ("position", t.position);
				args.Add ("time", 2);
				args.Add("oncomplete","DoQuestion");
				args.Add ("oncompletetarget", this.gameObject);
				iTween.MoveTo (Camera.main.gameObject, args);
			}else{

				Debug.Log("CHEESE QUESTION");
				Camera.main.SendMessage ("DisableFollow");
				t = character.transform.Find ("CamChesseQuestion");
				iTween.RotateTo(Camera.main.gameObject,t.eulerAngles,2);

				args = new Hashtable ();
				args.Add ("position", t.position);
				args.Add ("time", 2);
				args.Add("oncomplete","DoChesseQuestion");
				args.Add ("oncompletetarget", this.gameObject);
				iTween.MoveTo (Camera.main.gameObject,args);
			}
			break;

		case "CentralBox":
			
			Debug.Log ("CENTRAL BOX");
			bool categoriesLeft=false;
			print("lockedCells " +ChallengeModeManager.lockedCells.ToString ());
			// Challenge mode decides from the static lockedCells count against the constant below.
			// Classic mode checks whether quesitos still contains a '0'.
			if (MenuManager.mode.Equals (MenuManager.Modes.CHALLENGE)) {
				const int PREGUNTAS_PROPUESTAS = 146; //24 preguntas*5 cursos+26 torres. Mientras tenga preguntas de sobra uso 146

				categoriesLeft = ChallengeModeManager.lockedCells < PREGUNTAS_PROPUESTAS; 
				quesitos = ChallengeModeData.instance.player.quesitos;
			} else {
				quesitos=ClassicModeData.instance.players [GameObject.FindWithTag ("GameController").GetComponent<ClassicModeManager> ().idPlayerTurn].quesitos;
				categoriesLeft=quesitos.Contains("0");
			}
		
			// If categories are left, the camera tween ends in QuestionSelector. Otherwise it ends
			// in QuestionsRound.
			if (categoriesLeft) {
				Debug.Log ("Selector de pregunta");
				Camera.main.SendMessage ("DisableFollow");
				 
				t = character.transform.Find ("CamQuestion");
				iTween.RotateTo(Camera.main.gameObject,t.eulerAngles,2);
				
				args = new Hashtable ();
				args.Add ("position", t.position);

				args.Add ("time", 2);
				args.Add("oncomplete","QuestionSelector");
				args.Add ("oncompletetarget", this.gameObject);
				iTween.MoveTo (Camera.main.gameObject, args);
			}else{
				Debug.Log ("RONDA FINAL DE PREGUNTAS");
				Camera.main.SendMessage ("DisableFollow");
				 
				t = character.transform.Find ("CamQuestion");
				iTween.RotateTo(Camera.main.gameObject,t.eulerAngles,2);
				
				args = new Hashtable ();
				args.Add ("position", t.position);

				args.Add ("time", 2);
				args.Add("oncomplete","QuestionsRound");
				args.Add ("oncompletetarget", this.gameObject);
				iTween.MoveTo (Camera.main.gameObject, args);
			}
			break;

		case "Dices":
			
			Camera.main.SendMessage ("DisableFollow");
			 

			GameObject.FindWithTag ("GameController").SendMessage ("PlayTurn");
			break;
		}
	}

	void DoQuestion(){
		Debug.Log("La casilla "+transform.name+" solicita una pregunta de "+boxSubType);
		GameObject.FindWithTag ("GameController").SendMessage ("DoQuestion",boxSubType);
	}

	void DoChesseQuestion(){
		Debug.Log("La casilla "+transform.name+" solicita una pregunta quesito de "+boxSubType);
		GameObject.FindWithTag ("GameController").SendMessage ("DoChesseQuestion",boxSubType);
	}

	void QuestionSelector(){
		Debug.Log("La casilla "+transform.name+" solicita mostrar el selector de pregunta");
		GameObject.FindWithTag ("GameController").SendMessage ("QuestionSelector");
	}

	void QuestionsRound(){
		Debug.Log("La casilla "+transform.name+" solicita mostrar la ronda de preguntas");
		GameObject.FindWithTag ("GameController").SendMessage ("QuestionsRound");
	}

	/// <summary>
	/// Waits 1.2 s, turns on the player light animation, then steps the grey ambient light down
	/// from 0.67 until it reaches zero or below.
	/// </summary>
	IEnumerator LightsOff(){
		yield return new WaitForSeconds (1.2f);

		// Throws if no object is tagged "PlayerLights" or if that object has no Animator.
		GameObject.FindWithTag("PlayerLights").GetComponent<Animator>().Play("PlayerLight_ON");
		float colorValue = 0.67f;
		//iOS and Android run slower so we need to decrease at a greater rate
		float decrementoLuz;

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			decrementoLuz = 0.04f;
		else
			decrementoLuz = 0.02f;

		// Each step waits at least one frame. On desktop, 0.67 / 0.02 takes 34 steps and ends at
		// -0.01. On mobile it takes 17 steps and ends at -0.01.
		while(colorValue > 0) {
			colorValue -= decrementoLuz;
			RenderSettings.ambientLight=new Color(colorValue,colorValue,colorValue);
			yield return new WaitForSeconds(0.01f);
		}
	}
}
