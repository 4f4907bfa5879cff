/*
 * Drives the classroom mode's in-game options bar: pause and resume, a top-down map view, a
 * settings panel and an exit prompt. Each open action hides the relevant buttons and freezes the
 * ClassroomQuestionsManager timer by setting gamePausedByMap and cancelling its scheduled ticks.
 * Each matching close action clears the flag and calls CountDown to restart the one-second chain.
 * Opening the map also swaps the lights and ambient colour and lifts the current player's icon,
 * and closing it undoes those changes from values saved when it opened.
 */
using UnityEngine;

public class ClassroomOptionsManager : MonoBehaviour {

	/// <summary>
	/// Ambient colour used while the map is shown; the black ambientLightOff is put back when the
	/// map closes.
	/// </summary>
	private Color ambientLightOn = new Color (171.0f/255.0f,171.0f/255.0f,171.0f/255.0f);
	private Color ambientLightOff = new Color (0.0f/255.0f,0.0f/255.0f,0.0f/255.0f);
	public GameObject terrain;
	public GameObject canvasOptions;
	public GameObject canvasConfig;
	public GameObject canvasHUD;
	public GameObject mapCamera;
	public ClassroomQuestionsManager canvasQuestions;
	public Light gameLight;
	public Light gameLight2;
	public Light quesitosLight;
	public Transform hud;
	private GameObject fichaMapa;
	/// <summary>
	/// Local Y of the current player's CharIcon before the map view moved it; _HideMap restores it.
	/// </summary>
	private float posAvatar;

	private GameObject mapButton;
	private GameObject backMapButton;
	private GameObject configButton;
	private GameObject exitButton;
	private GameObject popupExit;
	private GameObject pauseButton;
	private GameObject resumeButton;

	// MAPA CASILLAS
	public Renderer[] maps;
	public Texture hierba;
	public Texture roca;
	public Texture agua;

	// Use this for initialization
	void Start () {
		// Every child looked up here must exist under canvasOptions with exactly these names, or
		// Find returns null and reading .gameObject throws.
		mapButton = canvasOptions.transform.Find("Button_Map").gameObject;
		backMapButton = canvasOptions.transform.Find("Button_Map_Back").gameObject;
		configButton = canvasOptions.transform.Find("Button_Config").gameObject;
		exitButton = canvasOptions.transform.Find("Button_Exit").gameObject;
		popupExit = canvasOptions.transform.Find("PopUp_Exit").gameObject;
		pauseButton = canvasOptions.transform.Find("Button_Pause").gameObject;
		resumeButton = canvasOptions.transform.Find("Button_Resume").gameObject;

		backMapButton.SetActive (false);
		HidePauseResumeButtons ();
	}

	void ShowOptionsHUD (){

		canvasOptions.SetActive (true);
	}
	void HideOptionsHUD (){

		canvasOptions.SetActive (false);
	}

	void ShowPauseButton(){
		pauseButton.SetActive (true);
	}

	public void HidePauseResumeButtons(){
		pauseButton.SetActive (false);
		resumeButton.SetActive (false);
	}

	public void _Pause(){
		print("pause");
		canvasQuestions.SetGamePause ();
		pauseButton.SetActive (false);
		resumeButton.SetActive (true);
	}
	public void _Resume(){
		canvasQuestions.SetResume ();
		print("resume");
		pauseButton.SetActive (true);
		resumeButton.SetActive (false);
	}
	/// <summary>
	/// The question panel is deactivated and its timer cancelled, so no answer can be given and no
	/// second counts while the map is open.
	/// </summary>
	public void _ShowMap(){
		terrain.SetActive (false);
		mapCamera.SetActive (true);
		mapButton.SetActive (false);
		backMapButton.SetActive (true);
		configButton.SetActive (false);
		exitButton.SetActive (false);
		canvasHUD.SetActive (false);
		pauseButton.SetActive (false);
		resumeButton.SetActive (false);

		// LOGIC
		canvasQuestions.gamePausedByMap = true;
		canvasQuestions.StopCountDown ();
		canvasQuestions.gameObject.SetActive(false);

		RenderSettings.ambientLight = ambientLightOn;

		AudioManager.instance.PlayFxButton ();

		int numeroFicha = GetComponent<ClassroomModeManager> ().gameTurn;

		// The HUD token for the current turn is cloned, e.g. gameTurn 2 selects the hud child
		// "Ficha2". The clone sits at the origin of Canvas_HUD_Mapa/Ficha with unit scale, and
		// _HideMap destroys it through fichaMapa.
		GameObject ficha = hud.Find("Ficha"+numeroFicha.ToString()).gameObject;

		fichaMapa = GameObject.Instantiate (ficha, ficha.transform.position, ficha.transform.rotation);
		fichaMapa.name = "FICHA_MAPA";
		fichaMapa.transform.parent = GameObject.Find ("Canvas_HUD_Mapa/Ficha").transform;
		fichaMapa.transform.localPosition = Vector3.zero;
		fichaMapa.transform.localScale = Vector3.one;

		gameLight.enabled = false;
		gameLight2.enabled = false;
		quesitosLight.enabled = true;
		// idCharacter is 1-based, so character 1 is characters[0]. The icon moves to layer 11 and
		// to local Y 190 while the map shows. The next line saves its Y first so _HideMap can put
		// it back.
		GetComponent<ClassroomModeManager> ().characters [ClassroomModeData.instance.players [GetComponent<ClassroomModeManager> ().idPlayerTurn].idCharacter - 1].Find ("CharIcon").gameObject.layer = 11;

		posAvatar = GetComponent<ClassroomModeManager> ().characters [ClassroomModeData.instance.players [GetComponent<ClassroomModeManager> ().idPlayerTurn].idCharacter - 1].Find ("CharIcon").localPosition.y;

		GetComponent<ClassroomModeManager> ().characters [ClassroomModeData.instance.players [GetComponent<ClassroomModeManager> ().idPlayerTurn].idCharacter - 1].Find ("CharIcon").localPosition = new Vector3 (0.0f,190.0f,0.0f);
	}

	public void _HideMap(){

		terrain.SetActive (true);
		mapCamera.SetActive (false);
		mapButton.SetActive (true);
		backMapButton.SetActive (false);
		configButton.SetActive (true);
		exitButton.SetActive (true);
		canvasHUD.SetActive (true);

		// LOGIC
		canvasQuestions.gamePausedByMap = false;
		canvasQuestions.gameObject.SetActive (true);
		// Calling CountDown directly gives an immediate tick instead of waiting a second. It runs
		// before _Resume, so if the game was paused before the map opened, this tick leaves the
		// number unchanged. If the question was already answered or timed out, the tick does
		// nothing.
		canvasQuestions.CountDown ();

		RenderSettings.ambientLight = ambientLightOff;


		AudioManager.instance.PlayFxButton ();


		// Closing the map always leaves the game unpaused with the pause button shown, whatever
		// the pause state was before it opened.
		_Resume ();
	
		Destroy (fichaMapa);

		gameLight.enabled = true;
		gameLight2.enabled = true;
		quesitosLight.enabled = false;
		GetComponent<ClassroomModeManager> ().characters [ClassroomModeData.instance.players [GetComponent<ClassroomModeManager> ().idPlayerTurn].idCharacter - 1].Find ("CharIcon").gameObject.layer = 10;
		GetComponent<ClassroomModeManager> ().characters [ClassroomModeData.instance.players [GetComponent<ClassroomModeManager> ().idPlayerTurn].idCharacter - 1].Find ("CharIcon").localPosition = new Vector3 (0.0f, posAvatar, 0.0f);



	}

	/// <summary>
	/// Unlike the map and the exit prompt, the question panel stays active here; only its timer is
	/// frozen.
	/// </summary>
	public void _ShowConfig(){

		canvasConfig.SetActive (true);
		canvasOptions.SetActive (false);

		// LOGIC
		canvasQuestions.gamePausedByMap = true;
		canvasQuestions.StopCountDown ();

		AudioManager.instance.PlayFxButton ();
	}
	public void _HideConfig(){

		canvasConfig.SetActive (false);
		canvasOptions.SetActive (true);

		// LOGIC
		canvasQuestions.gamePausedByMap = false;
		canvasQuestions.CountDown ();

		AudioManager.instance.PlayFxButton ();
	}

	public void _ExitGame(){

		mapButton.SetActive (false);
		configButton.SetActive (false);
		exitButton.SetActive (false);
		canvasHUD.SetActive (false);

		popupExit.SetActive (true);

		// LOGIC
		canvasQuestions.gamePausedByMap = true;
		canvasQuestions.StopCountDown ();
		canvasQuestions.gameObject.SetActive(false);

		AudioManager.instance.PlayFxButton ();
	}
	public void _Exit_NO(){

		mapButton.SetActive (true);
		configButton.SetActive (true);
		exitButton.SetActive (true);
		canvasHUD.SetActive (true);

		popupExit.SetActive (false);

		// LOGIC
		canvasQuestions.gamePausedByMap = false;
		canvasQuestions.CountDown ();
		canvasQuestions.gameObject.SetActive(true);

		AudioManager.instance.PlayFxButton ();
	}

	public void _Exit_YES(){

		// Passes this object and the name of ExitToMainMenu below to the fade-out.
		Transition.instance.Fade ("FadeOUT", gameObject, "ExitToMainMenu");

		AudioManager.instance.PlayFxButton ();
	}

	void ExitToMainMenu(){
		
		// The persistent session data and the XML question holder are destroyed before the menu
		// scene loads, so a new game starts without them.
		Destroy (ClassroomModeData.instance.gameObject);
		Destroy (GameObject.FindWithTag ("XML"));
		Application.LoadLevel("0_Menu");
		Transition.instance.Fade ("FadeIN", null, "");
	}
}
