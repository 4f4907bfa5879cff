/*
 * Drives the in-game options bar of classic mode: a map view, a settings panel and a two-step exit
 * flow. Most handlers toggle panels and buttons, play the button sound and send AllowRowTheDice to
 * this GameObject, blocking the dice while a panel is open and allowing them again when it closes.
 * _ShowMap and _HideMap must run as a pair, because _HideMap destroys the token clone and restores
 * the avatar height that _ShowMap stored. Exiting goes through _ExitGame, then _Exit_YES, then
 * either save answer, and ends in ExitToMainMenu after the fade-out.
 */
using UnityEngine;

public class OptionsManager : MonoBehaviour {

	public GameObject terrain;

	public GameObject canvasOptions;
	public GameObject canvasConfig;
	public GameObject canvasHUD;

	public GameObject mapCamera;

	public Light gameLight;
	public Light gameLight2;
	public Light quesitosLight;

	GameObject fichaMapa;
	public Transform hud;

	float posAvatar;

	GameObject mapButton;
	GameObject backMapButton;
	GameObject configButton;
	GameObject exitButton;

	GameObject popupExit;
	GameObject popupSaveGame;

	public Renderer[] maps;

	public Texture hierba;
	public Texture roca;
	public Texture agua;

	/// <summary>
	/// Children are looked up by exact name once here; Transform.Find returns null for a missing
	/// name, so a renamed child makes the .gameObject access throw.
	/// </summary>
	void Start(){
		mapButton = canvasOptions.transform.Find ("Button_Map").gameObject;
		backMapButton = canvasOptions.transform.Find ("Button_Map_Back").gameObject;
		configButton = canvasOptions.transform.Find ("Button_Config").gameObject;
		exitButton = canvasOptions.transform.Find ("Button_Exit").gameObject;
		popupExit = canvasOptions.transform.Find ("PopUp_Exit").gameObject;
		popupSaveGame = canvasOptions.transform.Find ("PopUp_SaveGame").gameObject;
		// The back-from-map button starts hidden and appears only while the map is shown.
		backMapButton.SetActive (false);

	}

	void ShowOptionsHUD(){

		canvasOptions.SetActive (true);

	}

	void HideOptionsHUD(){

		canvasOptions.SetActive (false);

	}

	public void _ShowMap(){
		terrain.SetActive (false);
		mapCamera.SetActive (true);

		mapButton.SetActive (false);
		backMapButton.SetActive (true);
		configButton.SetActive (false);
		exitButton.SetActive (false);

		canvasHUD.SetActive (false);
		SendMessage ("AllowRowTheDice", false);

		AudioManager.instance.PlayFxButton ();

		// The two game lights are swapped for quesitosLight while the map is open; _HideMap swaps
		// them back.
		this.gameLight.enabled=false;
		this.gameLight2.enabled=false;
		this.quesitosLight.enabled=true;

		int turno = GetComponent<ClassicModeManager> ().gameTurn;

		// The map token is cloned from the HUD child named Ficha plus the turn number, e.g. turn 2
		// uses Ficha2, then placed under Canvas_HUD_Mapa/Ficha at zero offset and unit scale.
		GameObject ficha = hud.transform.Find ("Ficha" + turno).gameObject;
		fichaMapa = Instantiate (ficha, ficha.transform.position, ficha.transform.rotation);
		fichaMapa.name = "FICHA_MAPA";
		fichaMapa.transform.parent = GameObject.Find("Canvas_HUD_Mapa/Ficha").transform;
		fichaMapa.transform.localPosition = Vector3.zero;
		fichaMapa.transform.localScale = Vector3.one;

		// idCharacter is 1-based while characters is 0-based, so a player with idCharacter 3 uses
		// characters[2]; its CharIcon moves to layer 11 and y 190, and the old y is kept in
		// posAvatar for _HideMap.
		GetComponent<ClassicModeManager>().characters[ClassicModeData.instance.players[GetComponent<ClassicModeManager>().idPlayerTurn].idCharacter-1].Find("CharIcon").gameObject.layer = 11;
		posAvatar = GetComponent<ClassicModeManager>().characters[ClassicModeData.instance.players[GetComponent<ClassicModeManager>().idPlayerTurn].idCharacter-1].Find("CharIcon").localPosition.y;
		GetComponent<ClassicModeManager>().characters[ClassicModeData.instance.players[GetComponent<ClassicModeManager>().idPlayerTurn].idCharacter-1].Find("CharIcon").localPosition = new Vector3(0, 190, 0);
	}

	public void _HideMap(){
		terrain.SetActive (true);
		mapCamera.SetActive (false);

		mapButton.SetActive (true);
		backMapButton.SetActive (false);
		configButton.SetActive (true);
		exitButton.SetActive (true);

		canvasHUD.SetActive (true);
		SendMessage ("AllowRowTheDice", true);

		AudioManager.instance.PlayFxButton ();

		this.gameLight.enabled=true;
		this.gameLight2.enabled=true;
		this.quesitosLight.enabled=false;

		// Destroys the clone made by _ShowMap, so each map opening leaves no extra token behind.
		Destroy (fichaMapa);

		// The avatar returns to layer 10 and to the height saved in posAvatar; x and z are set to
		// 0 rather than restored.
		GetComponent<ClassicModeManager>().characters[ClassicModeData.instance.players[GetComponent<ClassicModeManager>().idPlayerTurn].idCharacter-1].Find("CharIcon").gameObject.layer = 10;
		GetComponent<ClassicModeManager>().characters[ClassicModeData.instance.players[GetComponent<ClassicModeManager>().idPlayerTurn].idCharacter-1].Find("CharIcon").localPosition = new Vector3(0, posAvatar, 0);

	}

	public void _ShowConfig(){

		canvasConfig.SetActive (true);
		canvasOptions.SetActive (false);
		SendMessage ("AllowRowTheDice", false);
		AudioManager.instance.PlayFxButton ();

	}

	public void _HideConfig(){

		canvasConfig.SetActive (false);
		canvasOptions.SetActive (true);
		SendMessage ("AllowRowTheDice", true);
		AudioManager.instance.PlayFxButton ();

	}

	/// <summary>
	/// First exit step: hides the bar and HUD and shows the confirm popup; _Exit_NO undoes exactly
	/// these changes.
	/// </summary>
	public void _ExitGame(){
		mapButton.SetActive (false);
		configButton.SetActive (false);
		exitButton.SetActive (false);

		canvasHUD.SetActive (false);
		popupExit.SetActive (true);
		SendMessage ("AllowRowTheDice", false);
		AudioManager.instance.PlayFxButton ();
	}

	public void _Exit_NO(){
		mapButton.SetActive (true);
		configButton.SetActive (true);
		exitButton.SetActive (true);

		canvasHUD.SetActive (true);
		popupExit.SetActive (false);
		SendMessage ("AllowRowTheDice", true);
		AudioManager.instance.PlayFxButton ();
	}

	/// <summary>
	/// Confirming leaves the dice blocked; the save popup replaces the confirm popup and both of
	/// its answers leave the scene.
	/// </summary>
	public void _Exit_YES(){

		popupExit.SetActive (false);
		popupSaveGame.SetActive (true);

		AudioManager.instance.PlayFxButton ();
	}

	public void _SaveGame_NO(){
		Transition.instance.Fade ("FadeOUT", this.gameObject, "ExitToMainMenu");
		AudioManager.instance.PlayFxButton ();

	}

	public void _SaveGame_YES(){
		
		Debug.Log ("GUARDAR DATOS");
		// SaveData runs before the fade-out, while ClassicModeData still exists; ExitToMainMenu
		// destroys it later.
		ClassicModeData.instance.SaveData ();
		Transition.instance.Fade ("FadeOUT", this.gameObject, "ExitToMainMenu");
		AudioManager.instance.PlayFxButton ();
	}

	/// <summary>
	/// Runs after the fade-out: the game data object and the XML-tagged object are destroyed before
	/// the menu scene loads, then the fade-in starts.
	/// </summary>
	void ExitToMainMenu(){

		//borro el gamedata
		Destroy (ClassicModeData.instance.gameObject);
		Destroy (GameObject.FindWithTag("XML"));

		Application.LoadLevel("0_Menu");
		Transition.instance.Fade ("FadeIN", null, "");
	}
}
