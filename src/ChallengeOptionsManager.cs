/*
 * Switches the challenge screen between play and three overlays: a top-down map, a settings canvas
 * and an exit prompt. Start caches the option buttons and popup by child name. Each open/close
 * pair flips the same objects in opposite directions and sends AllowRowTheDice and SetPause to
 * sibling components. Opening the map clones the HUD's Ficha1 into the map canvas and swaps which
 * lights are lit, and closing it destroys that clone. Confirming exit starts a fade whose callback
 * clears the persistent challenge objects and loads the menu scene.
 */
using UnityEngine;

/// <summary>
/// Toggles the challenge mode's map view, settings panel and exit confirmation. Each panel locks
/// dice rolling and pauses the countdown while it is open, and undoes both when closed.
/// </summary>
public class ChallengeOptionsManager : MonoBehaviour
{
    //SCENE
    public GameObject terrain;

    //CANVAS
    public GameObject canvasOptions;
    public GameObject canvasConfig;
    public GameObject canvasHUD;

    //MAP
    public GameObject mapCamera, scoreHUD;
    public Light gameLight, gameLight2, quesitosLight;
    public Transform hud;
    /// <summary>
    /// Holds the HUD token clone shown on the map; it is set by _ShowMap and destroyed by _HideMap,
    /// so the two must be called in pairs.
    /// </summary>
    private GameObject fichaMapa;

    //============

    //Botones OPTIONS
    private GameObject mapButton, backMapButton, configButton, exitButton;               


    //Popup
    private GameObject popupExit;


    public Renderer[] maps;

    public Texture hierba,roca,agua;
 

    void Start()
    {
        // Children are looked up by exact name under canvasOptions; if one is missing, Find
        // returns null, reading gameObject throws, and the later fields stay unassigned.
        mapButton=canvasOptions.transform.Find("Button_Map").gameObject;
        backMapButton=canvasOptions.transform.Find("Button_Map_Back").gameObject;
        configButton = canvasOptions.transform.Find("Button_Config").gameObject;
        exitButton = canvasOptions.transform.Find("Button_Exit").gameObject;

        popupExit=canvasOptions.transform.Find("PopUp_Exit").gameObject;
       
        // The back-from-map button only appears while the map is open; _ShowMap and _HideMap
        // toggle it.
        backMapButton.SetActive(false);
        
    }

    void ShowOptionsHUD(){
        canvasOptions.SetActive(true);
    }

    public void HideOptionsHUD(){
        canvasOptions.SetActive(false);
    }



    public void _ShowMap()
    {
        terrain.SetActive(false);
        mapCamera.SetActive(true);

        mapButton.SetActive(false);
        backMapButton.SetActive(true);
        configButton.SetActive(false);
        exitButton.SetActive(false);
        canvasHUD.SetActive(false);
        // SendMessage reaches every component on this same GameObject that defines the method; the
        // matching close method sends the reverse values to restore dice rolling and the
        // countdown.
        SendMessage("AllowRowTheDice", false);
        SendMessage("SetPause", true);
        
        AudioManager.instance.PlayFxButton();

        gameLight.enabled = false;
        gameLight2.enabled = false;
        quesitosLight.enabled = true;
        
        // Local position and scale are reset after reparenting, so the clone sits at the map
        // slot's origin at unit scale whatever its world pose in the HUD was.
        GameObject go = hud.Find("Ficha1").gameObject;
        fichaMapa = Instantiate(go, go.transform.position, go.transform.rotation);
        fichaMapa.name="FICHA_MAPA";
        fichaMapa.transform.parent=GameObject.Find("Canvas_HUD_Mapa/Ficha").transform;
        fichaMapa.transform.localPosition = Vector3.zero;
        fichaMapa.transform.localScale = Vector3.one;

        scoreHUD.SetActive(true);
    }

   


    public void _HideMap()
    {       
        terrain.SetActive(true);
        mapCamera.SetActive(false);

        mapButton.SetActive(true);
        backMapButton.SetActive(false);
        configButton.SetActive(true);
        exitButton.SetActive(true);
        canvasHUD.SetActive(true);
        SendMessage("AllowRowTheDice", true);
        SendMessage("SetPause", false);
        AudioManager.instance.PlayFxButton();

        gameLight.enabled = true;
        gameLight2.enabled = true;
        quesitosLight.enabled = false;

        //Hacemos un reset de los valores
        Destroy(fichaMapa);

        scoreHUD.SetActive(false);
    }


    //Buttons CONFIG
    public void _ShowConfig()
    {
        // The options and config canvases are swapped rather than layered, so only one of them is
        // visible at a time.
        canvasConfig.SetActive(true);
        canvasOptions.SetActive(false);
        SendMessage("AllowRowTheDice", false);
        SendMessage("SetPause", true);
        AudioManager.instance.PlayFxButton();
    }

    public void _HideConfig()
    {
        canvasConfig.SetActive(false);
        canvasOptions.SetActive(true);
        SendMessage("AllowRowTheDice", true);
        SendMessage("SetPause", false);
        AudioManager.instance.PlayFxButton();
    }

    public void _ExitGame()
    {
       
        // _Exit_NO re-enables exactly these objects, so anything hidden here must also be restored
        // there.
        mapButton.SetActive(false);
        configButton.SetActive(false);
        exitButton.SetActive(false);
        canvasHUD.SetActive(false);
        popupExit.SetActive(true);
        SendMessage("AllowRowTheDice", false);
        SendMessage("SetPause", true);
        AudioManager.instance.PlayFxButton();
    }



    public void _Exit_NO()
    {
        mapButton.SetActive(true);
        configButton.SetActive(true);
        exitButton.SetActive(true);
        canvasHUD.SetActive(true);
        popupExit.SetActive(false);
        SendMessage("AllowRowTheDice", true);
        SendMessage("SetPause", false);
        AudioManager.instance.PlayFxButton();
    }


    public void _Exit_YES()
    {
        //Todo es reseteado
        Transition.instance.Fade("FadeOUT", gameObject, "ExitToMainMenu");
        AudioManager.instance.PlayFxButton();
    }

    /// <summary>
    /// Transition calls this by name once FadeOUT finishes on this object. It destroys the
    /// challenge data object and the XML-tagged object before loading 0_Menu, then runs FadeIN with
    /// no callback.
    /// </summary>
    void ExitToMainMenu()
    {
        Destroy(ChallengeModeData.instance.gameObject);

        Destroy(GameObject.FindWithTag("XML"));

        Application.LoadLevel("0_Menu");
        Transition.instance.Fade("FadeIN", null, "");
    }
}
