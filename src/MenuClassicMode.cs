/*
 * Runs the classic-mode setup menu across three screens. The first screen picks the player count
 * and the courses. On the second, each player in turn clicks a character in the 3D scene and
 * enters a name. The third places the chosen characters, rolls dice for turn order and then loads
 * the game scene. Shared results live in ClassicModeData.instance (numPlayers,
 * cursosSeleccionados, players), while charactersSelected tracks which player slot is being
 * filled. Forward steps are _Continue, _ContinueToPlayerName and _ContinueToTurns; backward steps
 * are _BackTurns and _BackToCharactersSelect. _ThrowDices schedules JumpPlayers and
 * ShowDicesResult with Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuClassicMode : MonoBehaviour
{
    public GameObject mainCamera, classicCamera;

    public GameObject mainMenu, menuClassicMode1;
    public Button continueButton;
    public Button[] numPlayersButtons;
    public Toggle[] coursesButtons;

    public GameObject menuClassicMode2;
    public GameObject menuClassicMode2Name;
    public Transform characters;
    /// <summary>
    /// Two camera poses are used: the selection pose looks at the characters container placed at x
    /// = 1000, and the name pose looks at placeForCharacter.
    /// </summary>
    public Vector3 cameraPositonPlayersSelection = new Vector3(1000, 101, -10);
    public Vector3 cameraPositonPlayerName = new Vector3(1001.63f, 109.97f, -11.49f);
    public Vector3 cameraRotationPlayersSelection = new Vector3(0, 0, 0);
    public Vector3 cameraRotationPlayerName = new Vector3(0, -32.599f, 0);

    public Transform placeForCharacter;
    public Text playerLabel, playerNamePlaceholder;
    public InputField playerName;
    public Button nextCharacterButton;

    public GameObject menuClassicMode3;
    public Transform turnsCharacters, helpers;
    public Button throwDicesButton, backButton, startGameButton;

    public Sprite numPlayersOff, numPlayersOn;

    private int numCourses;
    private ColorBlock colorDisabled;

    /// <summary>
    /// Index of the player slot currently choosing, which also equals the number of slots already
    /// filled; with 3 players it runs 0, 1, 2 and reaching 3 opens the turns screen.
    /// </summary>
    private int charactersSelected = 0;

    private bool enableRaycasts;
    private Ray ray;
    private RaycastHit hit;
    /// <summary>
    /// Id of the last clicked character, parsed from the clicked collider's object name.
    /// </summary>
    private int idCharacter;
    [SerializeField]
    private Text textNumOfPlayers;

    [SerializeField]
    private LessPlusPanelController lessPlusPanelController;

    /// <summary>
    /// Hex textures for a free character, the currently highlighted one, and one already taken by
    /// an earlier player.
    /// </summary>
    public Texture hexOff, hexOn, hexBlocked;

    void Start()
    {
        colorDisabled = numPlayersButtons[0].colors;

        // Gives every Player-tagged animator a random speed between 0.95 and 1.15, so characters
        // playing the same clip drift out of step.
        foreach (GameObject chr in GameObject.FindGameObjectsWithTag("Player"))
        {
            chr.GetComponent<Animator>().speed = Random.Range(0.95f, 1.15f);
        }

        // Reads the count from the less/plus panel text; Update repeats this every frame.
        UpdateNumOfPlayers();
        lessPlusPanelController.Intialize();
        classicCamera.transform.position = cameraPositonPlayersSelection;
        classicCamera.transform.eulerAngles = cameraRotationPlayersSelection;

        startGameButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Continue becomes interactable only when numPlayers is non-zero and at least one of the first
    /// four course toggles is on. When it is enabled, the scale is reset to one before PunchArrow
    /// replays so the punch starts from normal size.
    /// </summary>
    private void CheckIfCanContinue()
    {
        continueButton.interactable = ((ClassicModeData.instance.numPlayers != 0) && (
            coursesButtons[0].isOn || coursesButtons[1].isOn || coursesButtons[2].isOn || coursesButtons[3].isOn));
        if (continueButton.interactable)
        {
            continueButton.GetComponent<RectTransform>().localScale = Vector3.one;
            iTweenEvent.GetEvent(continueButton.gameObject, "PunchArrow").Play();
        }
        else
        {
            iTweenEvent.GetEvent(continueButton.gameObject, "PunchArrow").Stop();
        }

    }

    /// <summary>
    /// The buttons are indexed from n - 2, so the first button means two players; n = 4 lights
    /// numPlayersButtons[2]. All buttons are switched off first so only one shows the on sprite.
    /// </summary>
    public void _SelectNumPlayers(int n)
    {
        foreach (Button button in numPlayersButtons)
        {
            button.image.sprite = numPlayersOff;
        }

        numPlayersButtons[n - 2].image.sprite = numPlayersOn;
        ClassicModeData.instance.numPlayers = n;
        AudioManager.instance.PlayFxButton();
        CheckIfCanContinue();
    }

    public void _SelectCourses()
    {
        // The click plays only while classicCamera is active; BackToMain turns that camera off
        // before it clears the toggles.
        if (classicCamera.activeSelf)
        {
            AudioManager.instance.PlayFxButton();
        }
        CheckIfCanContinue();
    }

    public void _Back()
    {
        // Ignored while a fade is running; the actual reset happens in BackToMain, whose name is
        // passed to Fade along with this object.
        if (!Transition.instance.inTransition)
        {
            Transition.instance.Fade("FadeOUT", this.gameObject, "BackToMain");
            iTweenEvent.GetEvent(continueButton.gameObject, "PunchArrow").Stop();
            continueButton.GetComponent<RectTransform>().localScale = Vector3.one;
            AudioManager.instance.PlayFxButton();
        }
    }

    /// <summary>
    /// Restores screen one to its initial state (off sprites, numPlayers 0, Continue disabled, all
    /// four toggles off), shows the main menu and fades in.
    /// </summary>
    private void BackToMain()
    {
        menuClassicMode1.SetActive(false);
        mainCamera.SetActive(true);
        classicCamera.SetActive(false);

        foreach (Button button in numPlayersButtons)
        {
            button.image.sprite = numPlayersOff;
        }

        ClassicModeData.instance.numPlayers = 0;

        continueButton.interactable = false;
        coursesButtons[0].isOn = false;
        coursesButtons[1].isOn = false;
        coursesButtons[2].isOn = false;
        coursesButtons[3].isOn = false;

        mainMenu.SetActive(true);
        Transition.instance.Fade("FadeIN", null, "");

        // Unity SendMessage calls RestoreMode on the components of this same GameObject.
        SendMessage("RestoreMode");
    }

    public void _Continue()
    {
        // A fresh four-element array mirrors the four course toggles in order.
        ClassicModeData.instance.cursosSeleccionados = new bool[4];
        ClassicModeData.instance.cursosSeleccionados[0] = coursesButtons[0].isOn;
        ClassicModeData.instance.cursosSeleccionados[1] = coursesButtons[1].isOn;
        ClassicModeData.instance.cursosSeleccionados[2] = coursesButtons[2].isOn;
        ClassicModeData.instance.cursosSeleccionados[3] = coursesButtons[3].isOn;

        menuClassicMode1.SetActive(false);
        menuClassicMode2.SetActive(true);
        // Moves the selectable characters to x = 1000, in front of the selection camera pose;
        // leaving the screen moves them to x = 1100.
        characters.position = new Vector3(1000, 0, 0);

        SetCharacterSelectScreen(charactersSelected);

        AudioManager.instance.PlayFxButton();

        enableRaycasts = true;

        ClassicModeData.instance.SetPlayers(ClassicModeData.instance.numPlayers);
        Debug.Log(ClassicModeData.instance.players.Length);
    }

    /// <summary>
    /// Rebuilds the selection screen for slot n in two passes. First every character is reset to
    /// gray, hex off, particles stopped, collider on and layer 0 across its whole hierarchy. Then
    /// each filled slot marks its character red with the blocked hex, disables its collider and
    /// moves its hierarchy to layer 1, so an earlier player's pick cannot be clicked.
    /// </summary>
    private void SetCharacterSelectScreen(int n)
    {
        playerName.text = "";
        // The placeholder shows the 1-based slot number, so n = 0 shows player 1.
        playerNamePlaceholder.text = "Jugador " + (n + 1);

        foreach (MeshCollider mesh in characters.GetComponentsInChildren<MeshCollider>())
        {
            mesh.GetComponent<Renderer>().material.color = Color.gray;
            mesh.transform.Find("Hex").GetComponent<Renderer>().material.mainTexture = hexOff;
            mesh.transform.Find("Particles").GetComponent<ParticleSystem>().Stop();
            mesh.enabled = true;
            foreach (Transform child in mesh.transform.parent.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = 0;
            }
        }

        for (int i = 0; i < ClassicModeData.instance.players.Length; i++)
        {
            // A null name marks a free slot; the back methods set name to null to release a
            // character.
            if (ClassicModeData.instance.players[i].name != null)
            {
                // Assumes each character sits at Character{id}/{id}, the same numeric name Update
                // parses on a click.
                Transform mesh = characters.Find("Character" + ClassicModeData.instance.players[i].idCharacter).Find("" + ClassicModeData.instance.players[i].idCharacter);
                mesh.GetComponent<Renderer>().material.color = Color.red;
                mesh.transform.Find("Hex").GetComponent<Renderer>().material.mainTexture = hexBlocked;
                mesh.GetComponent<MeshCollider>().enabled = false;
                foreach (Transform child in mesh.parent.GetComponentsInChildren<Transform>())
                {
                    child.gameObject.layer = 1;
                }
            }
        }

        // Next stays disabled until a character is clicked in Update.
        nextCharacterButton.interactable = false;
    }

    void Update()
    {
        // Picking works only on the second screen and only after _Continue has set enableRaycasts.
        if (enableRaycasts && menuClassicMode2.activeSelf)
        {
            if (Input.GetMouseButtonDown(0))
            {
                ray = classicCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

                // The ray reaches only 100 units, enough to hit the characters from the selection
                // pose.
                if (Physics.Raycast(ray, out hit, 100))
                {
                    // The hit collider's object name must be an integer; int.Parse throws on
                    // anything else.
                    idCharacter = int.Parse(hit.transform.name);


                    foreach (MeshCollider mesh in characters.GetComponentsInChildren<MeshCollider>())
                    {
                        // Red marks a character taken by an earlier slot, so those keep their
                        // blocked look while the rest are reset.
                        if (mesh.GetComponent<Renderer>().material.color != Color.red)
                        {
                            mesh.GetComponent<Renderer>().material.color = Color.gray;
                            mesh.transform.Find("Hex").GetComponent<Renderer>().material.mainTexture = hexOff;
                            mesh.transform.Find("Particles").GetComponent<ParticleSystem>().Stop();
                        }

                    }

                    hit.transform.GetComponent<Renderer>().material.color = Color.green;
                    hit.transform.Find("Hex").GetComponent<Renderer>().material.mainTexture = hexOn;
                    hit.transform.Find("Particles").GetComponent<ParticleSystem>().Play();
                    nextCharacterButton.interactable = true;
                    nextCharacterButton.GetComponent<RectTransform>().localScale = Vector3.one;
                    iTweenEvent.GetEvent(nextCharacterButton.gameObject, "PunchArrow").Play();

                    // The animated model is the first child of the sibling Model object, and the
                    // trigger name is Celeb_ plus that model's name.
                    Transform model = hit.transform.parent.Find("Model").GetChild(0);

                    model.GetComponent<Animator>().SetTrigger("Celeb_" + model.name);
                    AudioManager.instance.PlayFxButton();

                    // The Model transform and its parent are saved so the name screen can borrow
                    // the model and later return it to the same spot.
                    characterForName = hit.transform.parent.Find("Model");
                    characterForNameOriginalPos = hit.transform.parent;
                }
            }
        }
        // Runs every frame on any screen, so numPlayers always follows the panel text.
        UpdateNumOfPlayers();
    }

    private void UpdateNumOfPlayers()
    {
        ClassicModeData.instance.numPlayers = int.Parse(textNumOfPlayers.text);
    }

    /// <summary>
    /// Needs a prior click in Update, which sets characterForName. The model is reparented under
    /// placeForCharacter with a zero local pose, so it appears in front of the name camera pose.
    /// </summary>
    public void _ContinueToPlayerName()
    {
        menuClassicMode2.SetActive(false);
        menuClassicMode2Name.SetActive(true);
        classicCamera.transform.position = cameraPositonPlayerName;      
        classicCamera.transform.eulerAngles = cameraRotationPlayerName;

        characterForName.parent = placeForCharacter;
        characterForName.localPosition = Vector3.zero;
        characterForName.localEulerAngles = Vector3.zero;

        iTweenEvent.GetEvent(nextCharacterButton.gameObject, "PunchArrow").Stop();
        nextCharacterButton.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    Transform characterForName;
    Transform characterForNameOriginalPos;
    /// <summary>
    /// Returns the borrowed model, stores the name and character in the current slot, and advances.
    /// With numPlayers = 3, the third confirm makes charactersSelected 3 and opens the turns
    /// screen. Otherwise the selection screen reopens for the next slot, with the just-taken
    /// character shown red.
    /// </summary>
    public void _ContinueToTurns()
    {
        characterForName.parent = characterForNameOriginalPos;
        characterForName.localPosition = Vector3.zero;
        characterForName.localEulerAngles = Vector3.zero;

        // An empty name becomes the same default that the placeholder showed for this slot.
        playerName.text = playerName.text == "" ? "Jugador " + (charactersSelected + 1) : playerName.text;
        ClassicModeData.instance.players[charactersSelected].name = playerName.text;
        ClassicModeData.instance.players[charactersSelected].idCharacter = idCharacter;

        classicCamera.transform.position = cameraPositonPlayersSelection;
        classicCamera.transform.eulerAngles = cameraRotationPlayersSelection;
        charactersSelected++;

        if (charactersSelected == ClassicModeData.instance.numPlayers)
        {
            Debug.Log("MOSTRAR PANTALLA DE TURNOS");
            menuClassicMode2Name.SetActive(false);
            characters.position = new Vector3(1100, 0, 0);
            menuClassicMode3.SetActive(true);

            PlaceCharacters();
        }
        else
        {
            menuClassicMode2Name.SetActive(false);
            menuClassicMode2.SetActive(true);
            SetCharacterSelectScreen(charactersSelected);
        }

        AudioManager.instance.PlayFxButton();
    }

    /// <summary>
    /// On the name screen, back returns to selection for the same slot: the model is put back, and
    /// the arrow replays because the clicked highlight remains. On the selection screen, back steps
    /// to the previous slot and clears it, so that player chooses again.
    /// </summary>
    public void _BackTurns()
    {
        if (menuClassicMode2Name.activeSelf)
        {
            menuClassicMode2Name.SetActive(false);
            menuClassicMode2.SetActive(true);
            classicCamera.transform.position = cameraPositonPlayersSelection;
            classicCamera.transform.eulerAngles = cameraRotationPlayersSelection;

            characterForName.parent = characterForNameOriginalPos;
            characterForName.localPosition = Vector3.zero;
            characterForName.localEulerAngles = Vector3.zero;

            nextCharacterButton.GetComponent<RectTransform>().localScale = Vector3.one;
            iTweenEvent.GetEvent(nextCharacterButton.gameObject, "PunchArrow").Play();
        }
        else
        {
            charactersSelected--;

            iTweenEvent.GetEvent(nextCharacterButton.gameObject, "PunchArrow").Stop();
            nextCharacterButton.GetComponent<RectTransform>().localScale = Vector3.one;

            // Going back from the first slot leaves selection for screen one, keeping
            // charactersSelected at 0.
            if (charactersSelected < 0)
            {
                charactersSelected = 0;

                menuClassicMode2.SetActive(false);
                characters.position = new Vector3(1100, 0, 0);
                menuClassicMode1.SetActive(true);
            }
            else
            {
                ClassicModeData.instance.players[charactersSelected].name = null;
                ClassicModeData.instance.players[charactersSelected].idCharacter = 0;

                SetCharacterSelectScreen(charactersSelected);
            }
        }

        AudioManager.instance.PlayFxButton();
    }

    /// <summary>
    /// Chooses the helper named after the count, such as 3players for three, and moves player i's
    /// turn character under its Pos i child. Those characters stay reparented until
    /// _BackToCharactersSelect moves them back.
    /// </summary>
    private void PlaceCharacters()
    {
        Transform helper = helpers.Find("" + ClassicModeData.instance.numPlayers + "players");

        print("ClassicModeData.instance.numPlayers " + ClassicModeData.instance.numPlayers + " t " + helper);

        for (int i = 1; i <= ClassicModeData.instance.numPlayers; i++)
        {
            Transform turnCharacter = turnsCharacters.Find("Character" + ClassicModeData.instance.players[i - 1].idCharacter);
            turnCharacter.parent = helper.Find("Pos" + i);

            turnCharacter.localPosition = Vector3.zero;
            turnCharacter.localEulerAngles = Vector3.zero;

            print("c " + turnCharacter);

            iTweenEvent.GetEvent(turnCharacter.Find("Dado").gameObject, "DiceScale").Play();

        }

        throwDicesButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the throw button and disables back, then spins each die at a random speed.
    /// </summary>
    public void _ThrowDices()
    {
        Debug.Log("Lanzar Dados");

        throwDicesButton.gameObject.SetActive(false);
        backButton.interactable = false;

        Transform helper = helpers.Find("" + ClassicModeData.instance.numPlayers + "players");

        for (int i = 1; i <= ClassicModeData.instance.numPlayers; i++)
        {
            helper.Find("Pos" + i + "/Character" + ClassicModeData.instance.players[i - 1].idCharacter + "/Dado/Model").GetComponent<Animator>().Play("Dice");
            helper.Find("Pos" + i + "/Character" + ClassicModeData.instance.players[i - 1].idCharacter + "/Dado/Model").GetComponent<Animator>().speed = Random.Range(0.95f, 1.15f);
            helper.Find("Pos" + i + "/Character" + ClassicModeData.instance.players[i - 1].idCharacter + "/Dado/Particles2").GetComponentInChildren<ParticleSystem>().Play();
        }

        // Both timers start now: players jump at 0.3 s and results show at 0.7 s.
        Invoke("ShowDicesResult", 0.7f);
        Invoke("JumpPlayers", 0.3f);

        AudioManager.instance.PlayFxButton();
    }

    private void JumpPlayers()
    {
        // Every Player-tagged object gets the Jump trigger, not only the characters on the turns
        // screen.
        foreach (GameObject chr in GameObject.FindGameObjectsWithTag("Player"))
        {
            print("go " + chr);
            chr.GetComponent<Animator>().SetTrigger("Jump");
        }
    }

    /// <summary>
    /// Draws one distinct value from 1 to 6 per player, rejecting repeats against the result
    /// string, so character i - 1 of result is player i's roll. Distinct values exist only while
    /// numPlayers is at most 6.
    /// </summary>
    private void ShowDicesResult()
    {
        string result = "";
        Transform helper = helpers.Find("" + ClassicModeData.instance.numPlayers + "players");

        for (int i = 1; i <= ClassicModeData.instance.numPlayers; i++)
        {
            // Hides the spinning die and plays the burst before the rolled number is shown.
            helper.Find("Pos" + i + "/Character" + ClassicModeData.instance.players[i - 1].idCharacter + "/Dado/Model").gameObject.SetActive(false);
            helper.Find("Pos" + i + "/Character" + ClassicModeData.instance.players[i - 1].idCharacter + "/Dado/Particles").GetComponentInChildren<ParticleSystem>().Play();

            bool stop = false;

            while (!stop)
            {
                int no = Random.Range(1, 7);
                if (!result.Contains("" + no))
                {
                    result += no;
                    stop = true;
                }
            }

            //Dado
            helper.Find("Pos" + i + "/Character" + ClassicModeData.instance.players[i - 1].idCharacter + "/Dado/Number").GetComponent<TextMesh>().text = "" + result[i - 1];
            helper.Find("Pos" + i + "/Character" + ClassicModeData.instance.players[i - 1].idCharacter + "/Dado/Number").GetComponent<MeshRenderer>().enabled = true;
            iTweenEvent.GetEvent(helper.Find("Pos" + i + "/Character" + ClassicModeData.instance.players[i - 1].idCharacter + "/Dado/Number").gameObject, "PunchNumber").Play();
        }

        Debug.Log(result);

        // Scans from 6 down to 1, so the highest roll gets turn 1. With result 425: 5 is at index
        // 2 (turn 1), 4 at index 0 (turn 2), 2 at index 1 (turn 3). Because the values are unique,
        // IndexOf finds exactly one player.
        int t = 1;
        for (int i = 6; i > 0; i--)
        {
            if (result.Contains("" + i))
            {
                ClassicModeData.instance.players[result.IndexOf("" + i)].turn = t;
                Debug.Log("EL JUGADOR: " + ClassicModeData.instance.players[result.IndexOf("" + i)].name + " TIENE EL TURNO: " + t);
                t++;
            }
        }

        startGameButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns each turn character, the first child of each Pos, to turnsCharacters.
    /// charactersSelected drops from numPlayers to the last slot and that slot is cleared, so the
    /// last player picks again.
    /// </summary>
    public void _BackToCharactersSelect()
    {
        Transform helper = helpers.Find("" + ClassicModeData.instance.numPlayers + "players");

        for (int i = 1; i <= ClassicModeData.instance.numPlayers; i++)
        {
            Transform turnCharacter = helper.Find("Pos" + i).GetChild(0);
            turnCharacter.parent = turnsCharacters;

            turnCharacter.localPosition = Vector3.zero;
            turnCharacter.localEulerAngles = Vector3.zero;
        }

        menuClassicMode3.SetActive(false);
        menuClassicMode2.SetActive(true);
        charactersSelected--;

        ClassicModeData.instance.players[charactersSelected].name = null;
        ClassicModeData.instance.players[charactersSelected].idCharacter = 0;

        SetCharacterSelectScreen(charactersSelected);
        characters.position = new Vector3(1000, 0, 0);

        AudioManager.instance.PlayFxButton();
    }

    public void _StartGame()
    {
        // Ignored during a fade. Before fading out, it sends SelectAllQuestions with true to the
        // object tagged XML; LoadGameScene is the fade callback.
        if (!Transition.instance.inTransition)
        {
            GameObject.FindWithTag("XML").SendMessage("SelectAllQuestions", true);
            Transition.instance.Fade("FadeOUT", this.gameObject, "LoadGameScene");
            AudioManager.instance.PlayFxButton();
        }

    }

    /// <summary>
    /// Loads the game scene by name.
    /// </summary>
    private void LoadGameScene()
    {
        Application.LoadLevel("1_ClassicMode_PC");
    }
}
