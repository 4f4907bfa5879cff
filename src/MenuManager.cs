/*
 * Runs the main menu flow: a mode button fades the screen out, and the completion callback records
 * the chosen mode, fades back in and opens language selection. Confirming the languages stores
 * them in static fields, relabels subject texts, and starts a coroutine that parses the question
 * XML and enables the camera and root object for the chosen mode. The static mode and language
 * fields are the state the rest of the game reads. A saved-game flag in PlayerPrefs can divert
 * classic mode to a continue-or-new popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MenuManager : MonoBehaviour {

	#region Global vars


	/// <summary>
	/// Static so it carries the selection to code outside this menu; reset to NOT_SELECTED when
	/// backing out of language selection.
	/// </summary>
	public static MenuManager.Modes mode;

	public MenuClassroomMode menuClassroomMode;

	public GameObject mainMenu;
	public GameObject config;
	public GameObject popUpGameCreated;

	public GameObject modoClasico;
	public GameObject ClassicCamera;

	public GameObject modoReto;
	public GameObject ChallengeCamera;

	public GameObject modoAula;
	public GameObject ClassroomCamera;

	public GameObject logos;
	public GameObject languageSelection;
	public XMLParseManager xml;
	public Text bioLanguageSelection;
	public Text geoLanguageSelection;
	public Text bioClassroom;
	public Text phuAndCheClassroom;
	public Text geoClassroom;
	/// <summary>
	/// Per-subject-group question languages, read from the two switches; value 0 means English and
	/// anything else Spanish.
	/// </summary>
	public static Languages FIS_LANG;
	public static Languages GEO_LANG;

	public GameObject panelLanguageSelection;
	public GameObject panelLoadingQuestion;

    [SerializeField] private Sprite bgSprite1;
    [SerializeField] private Sprite bgSprite2;
    [SerializeField] private SpriteRenderer bgSpriteRenderer;

	public enum Modes
	{
		NOT_SELECTED,
		CLASSIC,
		CLASSROOM,
		CHALLENGE
	}

	public enum Languages
	{ 
		ESP,
		ING
	}

	[SerializeField] public SwitchButton switchButtonFISLanguage;
    [SerializeField] public SwitchButton switchButtonGEOLanguage;

	//string
	string biologySP = "Biología";
	string biologyEN = "Biology";
	string geographySP = "Geografía";
	string geographyEN = "Geography";
	string physicsChemisSP = "Física y Química";
	string physicsChemisEN = "Physics and Chemistry";


	#endregion

	// Use this for initialization
	void Start () {
        bgSpriteRenderer.sprite = bgSprite1;
    }

    private void ShowPanelLanguageSelection()
    {
        panelLanguageSelection.SetActive(true);
        panelLoadingQuestion.SetActive(false);
    }

    private void ShowLoadingQuestion()
    {
        print("cargo preguntas");
        panelLanguageSelection.SetActive(false);
        panelLoadingQuestion.SetActive(true);
    }

	/// <summary>
	/// Receives its name as the fade-out callback from _ModoClasico; the other two FadeCompleted
	/// methods mirror it for their modes.
	/// </summary>
	void FadeCompleted_Clasico()
	{
		mainMenu.SetActive(false);
		MenuManager.mode = Modes.CLASSIC;
		Transition.instance.Fade("FadeIN");
		_CLOSE_LOGOS();
	}

	void FadeCompleted_Reto()
	{
		mainMenu.SetActive(false);
		MenuManager.mode = Modes.CHALLENGE;
		Transition.instance.Fade("FadeIN");
		_CLOSE_LOGOS();
	}

	void FadeCompleted_Aula()
	{
		mainMenu.SetActive(false);
		MenuManager.mode = Modes.CLASSROOM;
		Transition.instance.Fade("FadeIN");
		_CLOSE_LOGOS();
	}

	public void _CLOSE_LOGOS() {
		logos.SetActive (false);
		languageSelection.SetActive (true);
		ShowPanelLanguageSelection();
        // The second background marks the language-selection stage; returning to the main menu
        // restores the first.
        bgSpriteRenderer.sprite = bgSprite2;
        AudioManager.instance.PlayFxButton();
	}

	public void _CLOSE_LANGUAGE_SELECTION() {
		// The loading panel is shown before parsing so it is visible during the wait in LoadXML.
		ShowLoadingQuestion();
		FIS_LANG = switchButtonFISLanguage.GetValue () == 0 ? Languages.ING : Languages.ESP;
		GEO_LANG = switchButtonGEOLanguage.GetValue () == 0 ? Languages.ING : Languages.ESP;
		print ("FIS_LANG " + FIS_LANG.ToString () + " GEO_LANG " + GEO_LANG.ToString ());
		ChangeSubjectsNameByLanguage ();
		AudioManager.instance.PlayFxButton();
		StartCoroutine(LoadXML());
	}

	IEnumerator LoadXML(){
		// Waiting one frame lets the loading panel render before the parse runs in this frame.
		yield return null;
		xml.StartParser ();
		languageSelection.SetActive (false);
       // The menu camera is turned off so the mode's own camera below becomes the active view;
       // with NOT_SELECTED no mode camera is enabled.
       Camera.main.gameObject.SetActive(false);
        if (mode.Equals(Modes.CLASSIC))
        {
            ClassicCamera.SetActive(true);
            modoClasico.SetActive(true);
        }
			
		if (mode.Equals (Modes.CHALLENGE)) {
			ChallengeCamera.SetActive (true);
			modoReto.SetActive (true);
		}

		if (mode.Equals (Modes.CLASSROOM)) {			
			ClassroomCamera.SetActive (true);
			modoAula.SetActive (true);
			// Classroom mode also needs its menu initialised after activation.
			menuClassroomMode.Init ();
		}

	}

	void ChangeSubjectsNameByLanguage()
	{
		// FIS_LANG sets both the biology and the physics-and-chemistry labels, and GEO_LANG sets
		// only geography.
		bioLanguageSelection.text = FIS_LANG.Equals (Languages.ESP) ? biologySP + ", " + physicsChemisSP : biologyEN + ", " + physicsChemisEN;
		bioClassroom.text = FIS_LANG.Equals (Languages.ESP) ? biologySP: biologyEN;
		phuAndCheClassroom.text = FIS_LANG.Equals (Languages.ESP) ? physicsChemisSP: physicsChemisEN;
		geoLanguageSelection.text = GEO_LANG.Equals (Languages.ESP) ? geographySP : geographyEN;
		geoClassroom.text = GEO_LANG.Equals (Languages.ESP) ? geographySP : geographyEN;
	}

	public void BackFromLanguageSelection()
	{
		mainMenu.SetActive (true);
        bgSpriteRenderer.sprite = bgSprite1;
        languageSelection.SetActive (false);

	}

	void RestoreMode()
	{
		MenuManager.mode = Modes.NOT_SELECTED;
		Debug.Log ("MODE RESTAURADO");
    }

	public void _ModoClasico(){
		// A flag of 1 in saved preferences means a game exists, so the player chooses between
		// continuing and starting over instead of entering the mode directly.
		if (PlayerPrefs.GetInt ("GameCreated", 0) == 1) {
			popUpGameCreated.SetActive (true);
		} else {
			Transition.instance.Fade ("FadeOUT", gameObject, "FadeCompleted_Clasico");
		}
		AudioManager.instance.PlayFxButton();

	}

	public void _ModoReto(){
		Transition.instance.Fade("FadeOUT", gameObject, "FadeCompleted_Reto");
		AudioManager.instance.PlayFxButton();
	}

	public void _ModoAula(){
		Transition.instance.Fade("FadeOUT", gameObject, "FadeCompleted_Aula");
		AudioManager.instance.PlayFxButton();
	}



	public void _ShowConfig(){
		mainMenu.SetActive (false);
		config.SetActive (true);
		AudioManager.instance.PlayFxButton();
	}

	#region PopUp new game

	public void _NewGame()
	{
		// DeleteAll clears every preference, including the saved music and effects volumes, not
		// just the game data.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("GameCreated", 0);
		popUpGameCreated.SetActive(false);
		// With the flag now 0, this call takes the fade-out path instead of reopening the popup.
		_ModoClasico();
	}

	public void _ContinueGame()
	{
		Debug.Log("Cargar partida previa");
		AudioManager.instance.PlayFxButton();
		// LoadGameScene is named as the completion callback, loading the classic scene after the
		// fade.
		Transition.instance.Fade("FadeOUT", gameObject, "LoadGameScene");
		// Tells the object tagged "XML" to run SelectAllQuestions with true.
		GameObject.FindWithTag("XML").SendMessage("SelectAllQuestions", true);
	}

	public void _ClosePopUp()
	{
		popUpGameCreated.SetActive(false);
		AudioManager.instance.PlayFxButton();
   }
    void LoadGameScene()
    {
        Application.LoadLevel("1_ClassicMode_PC");
    }
	#endregion

	void Update(){
		// Escape quits only from the main menu, not from other panels.
		if (Input.GetKeyDown (KeyCode.Escape) && mainMenu.activeSelf) {
			Debug.Log ("Quit game");
			Application.Quit ();
		}

		// Reading the switches every frame while selection is open keeps the subject labels in
		// step with the switches before the player confirms.
		if (languageSelection.activeInHierarchy) {
			FIS_LANG = switchButtonFISLanguage.GetValue () == 0 ? Languages.ING : Languages.ESP;
			GEO_LANG = switchButtonGEOLanguage.GetValue () == 0  ? Languages.ING : Languages.ESP;
			ChangeSubjectsNameByLanguage ();
		}


	}

	public void _BackFromLanguage(){
		// Ignoring the button during a transition keeps a second fade from starting over the
		// current one.
		if (!Transition.instance.inTransition) {
			Transition.instance.Fade("FadeOUT", this.gameObject, "BackToMain");
			AudioManager.instance.PlayFxButton();
		}
	}

	void BackToMain(){
		languageSelection.SetActive (false);
		mainMenu.SetActive (true);
		bgSpriteRenderer.sprite = bgSprite1;
		Transition.instance.Fade("FadeIN");
		// SendMessage runs RestoreMode on every component of this GameObject that defines it.
		SendMessage("RestoreMode");
	}

	public void ApplicationQuit()
	{
        Application.Quit();
	}

}
