/*
 * Runs the challenge-mode menu in three steps. First, course toggles unlock a continue button.
 * Then a mouse raycast picks a 3D character on the selection screen. Finally, the chosen model is
 * moved to a name screen before the game scene is loaded. Settings switches, course choices,
 * player name and character id are all written into ChallengeModeData.instance. The fields
 * idCharacter and characterForName are filled by a click in Update, and _ContinueToPlayerName and
 * _StartGame read them later, so a character must be clicked before moving on.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuChallengeMode : MonoBehaviour {
    /// <summary>
    /// Camera pose for the character selection screen, set in Start and restored by _BackTurns; the
    /// PlayerName pose is used by _ContinueToPlayerName.
    /// </summary>
    public Vector3 cameraPositonPlayersSelection = new Vector3(1000f, 101f, -10f);
    public Vector3 cameraPositonPlayerName = new Vector3(1001.63f, 109.97f, -11.49f);

    public Vector3 cameraRotationPlayersSelection = new Vector3(0f, 0f, 0f);
    public Vector3 cameraRotationPlayerName = new Vector3(0, -32.599f, 0);

    public GameObject mainCamera;
    public GameObject challengeCamera;

    public GameObject mainMenu;
    public GameObject menuChallengeMode1;
    public Button continueButton;
    public Toggle[] coursesButtons;

    public GameObject menuChallengeMode2;
    public GameObject menuChallengeMode2Name;
    public Transform characters;
    public Transform placeForCharacter;
    public Text playerLabel;
    public Text playerNamePlaceholder; 
    public InputField playerName;
    public Button nextCharacterButton;
    /// <summary>
    /// Zero-based player index used for the "Jugador n+1" label and the default name; _BackTurns
    /// resets it to 0.
    /// </summary>
    int charactersSelected = 0;

    /// <summary>
    /// Clicks are handled in Update only while this is true and menuChallengeMode2 is active;
    /// _Continue sets it and leaving for the course screen clears it.
    /// </summary>
    bool enableRaycasts = false;
    Ray ray;
    RaycastHit hit;
    /// <summary>
    /// Parsed from the clicked collider's object name and copied to the player in _StartGame.
    /// </summary>
    int idCharacter;

    [SerializeField] GameObject settingsPanel;

    [SerializeField] GameObject setTimePanel;
    [SerializeField] Slider switchEnabledTimeLimit;
    [SerializeField] Slider switchShowInfoAtEnd;
    [SerializeField] LessPlusPanelController gameTimeLimit;

	public Texture hexOff;
	public Texture hexOn;

    /// <summary>
    /// The clicked character's "Model" child and its original parent, so the model can be moved to
    /// placeForCharacter and put back by _BackTurns.
    /// </summary>
    Transform characterForName;
    Transform characterForNameOriginalPos;

    void Start () {
        // Initialized first, because Update reads gameTimeLimit.value whenever the time panel is
        // shown.
        gameTimeLimit.Intialize();

        settingsPanel.SetActive(false);

        foreach (var item in GameObject.FindGameObjectsWithTag("Player")) {
            // Each object tagged Player gets its own animator speed between 0.95 and 1.15, so
            // their animations do not run in step.
            item.GetComponent<Animator>().speed = UnityEngine.Random.Range(0.95f, 1.15f);
        }

        // The listeners ignore the float argument and read the slider instead; a value of exactly
        // 1 counts as on, anything else as off.
        switchEnabledTimeLimit.onValueChanged.AddListener(_ => SwitchEnabledTimeLimitValueChanged(switchEnabledTimeLimit));
        switchShowInfoAtEnd.onValueChanged.AddListener(_ => ShowInfoValueChange(switchShowInfoAtEnd));

        challengeCamera.transform.position = cameraPositonPlayersSelection;
        challengeCamera.transform.eulerAngles = cameraRotationPlayersSelection;

        // Applies the starting switch state once, since the listener only reacts to later changes.
        UpdateSetTimePanelVisbility(switchEnabledTimeLimit.value == 1f);
    }

    void SwitchEnabledTimeLimitValueChanged(Slider slider) {
        var value = slider.value == 1f ? true : false;
        UpdateSetTimePanelVisbility(value);
    }

    /// <summary>
    /// Writes the flag to ChallengeModeData together with the panel visibility, so the stored
    /// setting always matches what is shown.
    /// </summary>
    void UpdateSetTimePanelVisbility(bool show) {
        ChallengeModeData.instance.enabledGameTimeLimit = show;
        setTimePanel.SetActive(show);
    }

    void ShowInfoValueChange(Slider switchShowInfoAtEnd) {
        ChallengeModeData.instance.showInfo = switchShowInfoAtEnd.value == 1f ? true : false;
        Debug.Log("ChallengeModeData.instance.showInfo " + ChallengeModeData.instance.showInfo);
    }

    void CheckIfCanContinue() {
        // Only the first four toggles are read, so the array must hold at least four; the settings
        // panel is shown only while one or more courses are on.
        continueButton.interactable = coursesButtons[0].isOn || coursesButtons[1].isOn || coursesButtons[2].isOn || coursesButtons[3].isOn;

        settingsPanel.SetActive(continueButton.interactable);

        if (continueButton.interactable) {
            // Scale is reset to one before the punch animation starts or stops, so the arrow never
            // stays at a mid-punch size.
            continueButton.GetComponent<RectTransform>().localScale = Vector3.one;
            iTweenEvent.GetEvent(continueButton.gameObject, "PunchArrow").Play();
        } else {
            continueButton.GetComponent<RectTransform>().localScale = Vector3.one;
            iTweenEvent.GetEvent(continueButton.gameObject, "PunchArrow").Stop();
        }
    }

    public void _SelectCourses() {
        // The click sound plays only while the challenge camera is active; the continue check runs
        // either way.
        if (challengeCamera.activeSelf) {
            AudioManager.instance.PlayFxButton();
        }
        CheckIfCanContinue();
    }

    public void _Back() {
        // Ignored while a fade is running, so repeated presses cannot start a second transition.
        if (!Transition.instance.inTransition) {
            // Passes this object and the name of BackToMain to the fade, which is where the menu
            // is actually torn down.
            Transition.instance.Fade("FadeOUT", gameObject, "BackToMain");
            iTweenEvent.GetEvent(continueButton.gameObject, "PunchArrow").Stop();
            continueButton.GetComponent<RectTransform>().localScale = Vector3.one;
            AudioManager.instance.PlayFxButton();
        }
    }

    void BackToMain() {
        // Undoes the course screen: swaps cameras, clears all four toggles and disables continue
        // before showing the main menu again.
        menuChallengeMode1.SetActive(false);
        mainCamera.SetActive(true);
        challengeCamera.SetActive(false);
        continueButton.interactable = false;
        coursesButtons[0].isOn = false;
        coursesButtons[1].isOn = false;
        coursesButtons[2].isOn = false;
        coursesButtons[3].isOn = false;
        mainMenu.SetActive(true);
        Transition.instance.Fade("FadeIN", null, "");
        // SendMessage calls RestoreMode on every component of this GameObject.
        SendMessage("RestoreMode");
    }

    public void _Continue() {
        // A new four-slot array is built on each continue, one flag per toggle in the same order.
        ChallengeModeData.instance.cursosSeleccionados = new bool[4];
        ChallengeModeData.instance.cursosSeleccionados[0] = coursesButtons[0].isOn;
        ChallengeModeData.instance.cursosSeleccionados[1] = coursesButtons[1].isOn;
        ChallengeModeData.instance.cursosSeleccionados[2] = coursesButtons[2].isOn;
        ChallengeModeData.instance.cursosSeleccionados[3] = coursesButtons[3].isOn;
        menuChallengeMode1.SetActive(false);
        menuChallengeMode2.SetActive(true);
        // Moves the character group to the spot the selection camera looks at; _BackTurns later
        // moves it to 1100,0,0.
        characters.position = new Vector3(1000f, 100f, 0f);
        SetCharacterSelectScreen(charactersSelected);
        AudioManager.instance.PlayFxButton();
        enableRaycasts = true;
        ChallengeModeData.instance.SetPlayer();
    }

    void SetCharacterSelectScreen(int n) {
        // For n = 0 the label reads "Jugador 1:" and the placeholder "Jugador 1".
        playerLabel.text = "Jugador " + (n + 1) + ":";
        playerName.text = "";
        playerNamePlaceholder.text = "Jugador " + (n + 1);

        // Resets every selectable character to gray with hexOff, stops its particles, enables its
        // collider and puts its whole hierarchy back on layer 0.
        foreach (MeshCollider c in characters.GetComponentsInChildren<MeshCollider>()) {
            c.GetComponent<Renderer>().material.color = Color.gray;
            c.transform.Find("Hex").GetComponent<Renderer>().material.mainTexture = hexOff;

            c.transform.Find("Particles").GetComponent<ParticleSystem>().Stop();
            
            c.enabled = true;
            foreach (var item in c.transform.parent.GetComponentsInChildren<Transform>()) {
                item.gameObject.layer = 0;
            }
        }

        // Stays disabled until a click in Update picks a character.
        nextCharacterButton.interactable = false;
    }

    void Update () {
        if (enableRaycasts && menuChallengeMode2.activeSelf) {
            if (Input.GetMouseButtonDown(0)) {
                // The ray reaches 100 units; the hit object's name must be an integer, otherwise
                // int.Parse throws a FormatException.
                ray = challengeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray, out hit, 100.0f)) {
                    idCharacter = int.Parse(hit.transform.name);
                    foreach (MeshCollider c in characters.GetComponentsInChildren<MeshCollider>()) {
                        // Clears the highlight on all other characters but leaves any collider
                        // whose color is red untouched.
                        if (c.GetComponent<Renderer>().material.color != Color.red) {
                            c.GetComponent<Renderer>().material.color = Color.gray;
                            c.transform.Find("Hex").GetComponent<Renderer>().material.mainTexture = hexOff;
                            c.transform.Find("Particles").GetComponent<ParticleSystem>().Stop();
                        }
                    }
                    hit.transform.GetComponent<Renderer>().material.color = Color.green;
                    hit.transform.Find("Hex").GetComponent<Renderer>().material.mainTexture = hexOn;
                    hit.transform.Find("Particles").GetComponent<ParticleSystem>().Play();

                    nextCharacterButton.interactable = true;

                    nextCharacterButton.GetComponent<RectTransform>().localScale = Vector3.one;
                    iTweenEvent.GetEvent(nextCharacterButton.gameObject, "PunchArrow").Play();

                    Transform model = hit.transform.parent.Find("Model").GetChild(0);
                    // The trigger name is built from the model's name: a child named "X" fires
                    // "Celeb_X".
                    model.GetComponent<Animator>().SetTrigger("Celeb_" + model.name);
                    AudioManager.instance.PlayFxButton();

                    characterForName = hit.transform.parent.Find("Model");
                    characterForNameOriginalPos = hit.transform.parent;
                }
            }
        }

        // The time limit is recomputed every frame while the set-time panel is visible in the
        // hierarchy.
        if (setTimePanel.activeInHierarchy) {
            UpdateGameTimeLimit();
        }
    } 

    void UpdateGameTimeLimit() {
        // The panel value is multiplied by 60, so a value of 3 stores 180.
        ChallengeModeData.instance.gameTimeLimit = (gameTimeLimit.value * 60);
    }

    public void _ContinueToPlayerName() {
        menuChallengeMode2.SetActive(false);
        menuChallengeMode2Name.SetActive(true);

        challengeCamera.transform.position = cameraPositonPlayerName;
        challengeCamera.transform.eulerAngles = cameraRotationPlayerName;

        // Needs a character picked in Update first, because characterForName is null until then;
        // the model is re-parented under placeForCharacter with a zeroed local pose.
        characterForName.parent = placeForCharacter;
        characterForName.localPosition = Vector3.zero;
        characterForName.localEulerAngles = Vector3.zero;

        nextCharacterButton.GetComponent<RectTransform>().localScale = Vector3.one;

        nextCharacterButton.interactable = true;
    }

    public void _BackTurns() {
        // On the name screen, Back returns to character selection and puts the model back under
        // its original parent; otherwise it leaves selection for the course screen and resets the
        // selection state.
        if (menuChallengeMode2Name.activeSelf) {
            menuChallengeMode2Name.SetActive(false);
            menuChallengeMode2.SetActive(true);
            challengeCamera.transform.position = cameraPositonPlayersSelection;
            challengeCamera.transform.eulerAngles = cameraRotationPlayersSelection;
            characterForName.parent = characterForNameOriginalPos;
            characterForName.localPosition = Vector3.zero;
            characterForName.localEulerAngles = Vector3.zero;

            nextCharacterButton.GetComponent<RectTransform>().localScale = Vector3.one;
            iTweenEvent.GetEvent(nextCharacterButton.gameObject, "PunchArrow").Play();
        } else {
            charactersSelected = 0;
            enableRaycasts = false;
            menuChallengeMode2.SetActive(false);
            characters.position = new Vector3(1100f, 0f, 0f);
            menuChallengeMode1.SetActive(true);
            AudioManager.instance.PlayFxButton();

            iTweenEvent.GetEvent(nextCharacterButton.gameObject, "PunchArrow").Stop();
            nextCharacterButton.GetComponent<RectTransform>().localScale = Vector3.one;
        }

        AudioManager.instance.PlayFxButton();
    }

    public void _StartGame() {
        if (!Transition.instance.inTransition) {

            // Requires an object tagged XML; it receives SelectAllQuestions with true before the
            // player data is stored.
            GameObject.FindWithTag("XML").SendMessage("SelectAllQuestions", true);
            // An empty name becomes the default, so with charactersSelected at 0 it becomes
            // "Jugador 1".
            playerName.text = playerName.text == "" ? "Jugador " + (charactersSelected + 1) : playerName.text;
            ChallengeModeData.instance.player.name = playerName.text;
            ChallengeModeData.instance.player.idCharacter = idCharacter;

            // Scene loading is deferred to LoadChallengeGameScene, named here for the fade.
            Transition.instance.Fade("FadeOUT", gameObject, "LoadChallengeGameScene");

            AudioManager.instance.PlayFxButton();
        }
    }

    void LoadChallengeGameScene() {
        Application.LoadLevel("2_ChallengeMode_PC");
    }
}
