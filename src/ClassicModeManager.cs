/*
 * Runs the board-game loop of a Unity scene, from laying out players to turning turns over. Start
 * fills the HUD and board from ClassicModeData and recolours part of the "Fisica" boxes according
 * to BIO_PERCENT. Each turn, PlayTurn picks the player whose turn equals gameTurn, flies the
 * camera to them and shows a dice. Update takes a click on the dice, ShowDiceResult rolls 1 to 6
 * and ZoomOutCamera asks PathManager for reachable boxes; a second click on a "Proposal" box sends
 * the piece along its path. Question canvases are opened through SendMessage, and the
 * animate…Character methods start coroutines that move gameTurn forward only after a wrong answer
 * and then call PlayTurn again. The coroutines share idPlayerTurn, gameTurn, the round counters
 * and the restoringLight flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text;
using System;
using System.Collections.Generic;

/// <summary>
/// Needs a PathManager on the same GameObject, because Start reads it with GetComponent and dice
/// rolls and box clicks go through it.
/// </summary>
public class ClassicModeManager : MonoBehaviour
{
    /// <summary>
    /// Al pulsar botón de test no se inicia el juego y te pausa las preguntas
    /// </summary>
    public bool testModeOn = false;

    /// <summary>
    /// Children are found by path: "Ficha1" to "Ficha6", each with PlayerName, Avatar, Quesito0 to
    /// Quesito5 and Casa_ON; SetUpGame destroys the slots above numPlayers.
    /// </summary>
    public Transform hud;
    /// <summary>
    /// Indexed by a player's idCharacter - 1, so idCharacter 1 uses avatars[0].
    /// </summary>
    public Sprite[] avatars;
    /// <summary>
    /// Indexed the same way as avatars; each entry must contain Model, Model/CamDice and Model/Dado
    /// with its Model, Number, Particles and Particles2 children.
    /// </summary>
    public Transform[] characters;
    /// <summary>
    /// Parent of the Casilla boxes; boxes are found by name through casillaActual, so box names
    /// must match what PathManager and the players' data use.
    /// </summary>
    public Transform casillas;

    public GameObject gameCamera;
    public GameObject canvasQuestion;
    public GameObject canvasChesseQuestion;
    public GameObject questionSelector;
    public GameObject canvasQuestionsRound;
    public GameObject canvasLastQuestion;

    public Material matBiologia;
    public Material matFisca;

    /// <summary>
    /// Running count of "Fisica" question boxes seen so far in SetBiologiaCasilla's walk; Start
    /// resets it to zero right before that walk.
    /// </summary>
    int casillaFisicaCounter;
    /// <summary>
    /// The same running count for "Fisica" cheese boxes.
    /// </summary>
    int quesitoFisicaCounter;

    PathManager myPathManager;

    /// <summary>
    /// A 1-based turn number compared against players[].turn, not an index into players; after
    /// numPlayers it wraps back to 1.
    /// </summary>
    public int gameTurn = 1;
    /// <summary>
    /// An index into ClassicModeData.instance.players. It starts at 0 and is replaced in PlayTurn
    /// by the index whose turn equals gameTurn.
    /// </summary>
    public int idPlayerTurn;

    /// <summary>
    /// Gates the dice click in Update; PlayTurn sets it and a dice hit clears it, so one turn gives
    /// one roll.
    /// </summary>
    bool canThrowDice = false;
    /// <summary>
    /// Gates the box click in Update; set at the end of ZoomOutCamera and cleared by the first
    /// valid "Proposal" hit.
    /// </summary>
    bool canSelectCasilla = false;
    /// <summary>
    /// Shared by both raycasts in Update; only the last cast's result is read.
    /// </summary>
    RaycastHit hit;
    /// <summary>
    /// Set by _StartGame so only the first camera flight uses the slower 2.5 s eased move, then
    /// cleared.
    /// </summary>
    bool firstZoom;

    /// <summary>
    /// Cached in PlayTurn for the current character; JumpPlayer and the question methods call it,
    /// so they rely on PlayTurn having run first.
    /// </summary>
    FaceAnimator faceAnim;

    // PARTICULAS DE ACIERTO
    public GameObject goodParticle;
    public GameObject badParticle;
    public GameObject chesseParticles;

    //Cuestionario preguntas asteroides
    private int roundQuestions = 1;
    /// <summary>
    /// Count of right answers in the current six-question round; three or more send the player to
    /// the last question.
    /// </summary>
    private int roundAciertos = 0;
    public Movie movieManager;

    private bool firstVideo = true;

    void Start()
    {
        // Cojo referencia a PathManager
        myPathManager = GetComponent<PathManager>();

        // Orden de inicialización de partida
        SetUpGame();

        // Must be zero before SetBiologiaCasilla, since both counters decide which boxes change.
        casillaFisicaCounter = 0;
        quesitoFisicaCounter = 0;

        // SetBiologiaCasilla reads BIO_PERCENT, so this call has to come before it.
        ClassicModeData.instance.SetBioPercent();

        SetBiologiaCasilla();
    }


    /// <summary>
    /// Walks the boxes in GetComponentsInChildren order, which is hierarchy order, so which boxes
    /// turn into biology depends on their order under casillas.
    /// </summary>
    void SetBiologiaCasilla()
    {
        foreach (Casilla child in casillas.GetComponentsInChildren<Casilla>())
        {
            // Matches only the exact subtype "Fisica". A box already switched carries the "$"
            // suffix and will no longer match.
            if (child.boxType.Equals("Question") && child.boxSubType.Equals("Fisica"))
            {
                // Every Fisica question box first gets matFisca. With BIO_PERCENT 0 none change,
                // with 4 all change, otherwise the first BIO_PERCENT * 4 change; for example
                // BIO_PERCENT 2 switches the boxes seen while the counter is 0 to 7, eight in all.
                child.GetComponent<Renderer>().material = matFisca;
                //el numero 16 son todas las casillas que son fisica
                if (ClassicModeData.BIO_PERCENT != 0)
                {
                    //quitamos todas
                    if (ClassicModeData.BIO_PERCENT == 4)
                    {
                        child.GetComponent<Renderer>().material = matBiologia;
                        // The "$" suffix keeps the box's subtype distinct;
                        // ContinueAfterChesseQuestion treats "Fisica$" like "Fisica" for colour
                        // and slot.
                        child.boxSubType += "$";
                    }

                    else if (casillaFisicaCounter < ClassicModeData.BIO_PERCENT * 4)
                    {
                        child.GetComponent<Renderer>().material = matBiologia;
                        child.boxSubType += "$";
                    }
                }

                // Counts every Fisica question box, switched or not, so the threshold counts
                // positions in the walk and not switched boxes.
                casillaFisicaCounter++;
            }
            if (child.boxType.Equals("CheeseQuestion") && child.boxSubType.Equals("Fisica"))
            {
                // For cheese boxes the threshold uses integer division and is inclusive.
                // BIO_PERCENT 1 gives 0, so only the first box switches; 2 or 3 give 1, so the
                // first two switch; 4 switches all.
                child.GetComponent<Renderer>().material = matFisca;
                //el numero 6 son todos los quesitos que son fisica
                if (ClassicModeData.BIO_PERCENT != 0)
                {
                    print("quesitoFisicaCounter " + quesitoFisicaCounter);
                    //quitamos todas
                    if (ClassicModeData.BIO_PERCENT == 4)
                    {
                        child.GetComponent<Renderer>().material = matBiologia;
                        child.boxSubType += "$";
                    }

                    else if (quesitoFisicaCounter <= ClassicModeData.BIO_PERCENT / 2)
                    {
                        child.GetComponent<Renderer>().material = matBiologia;
                        child.boxSubType += "$";
                        print("pongo bio en " + child);
                    }

                }
                // Counts every Fisica cheese box, whether switched or not.
                quesitoFisicaCounter++;
            }
        }
    }

    /// <summary>
    /// HUD slot i shows the player whose turn is i, so later code can reach a player's slot through
    /// gameTurn. Characters are placed on their saved casillaActual.
    /// </summary>
    void SetUpGame()
    {
        // Si la partida de actualiza con los datos iniciales
        if (PlayerPrefs.GetInt("GameCreated") == 1)
        {
            // Cargo datos de la pool de players del GameManager
            ClassicModeData.instance.LoadData();
        }

        // HUD slots are fixed at six; slots above numPlayers are destroyed instead of hidden.
        for (int i = 1; i <= 6; i++)
        {
            // Si hay más players que los que aparecen en el HUD
            if (i <= ClassicModeData.instance.numPlayers)
            {
                // If no player has turn i, this stays 0 and the first player's data fills the
                // slot.
                int playerActual = 0;
                // Busco la data del player, por el turn
                for (int j = 0; j < ClassicModeData.instance.numPlayers; j++)
                {
                    // If two players share a turn value, the later index wins.
                    if (ClassicModeData.instance.players[j].turn == i)
                    {
                        playerActual = j;
                    }
                }

                // Ponemos su nombre, avatar y sus quesitos
                hud.Find("Ficha" + i.ToString() + "/PlayerName").GetComponent<Text>().text = ClassicModeData.instance.players[playerActual].name;
                hud.Find("Ficha" + i.ToString() + "/Avatar").GetComponent<Image>().sprite = avatars[ClassicModeData.instance.players[playerActual].idCharacter - 1];
                for (int j = 0; j < 6; j++)
                {
                    // Reads character j of the quesitos string, where '1' means that piece is won;
                    // the string needs at least six characters.
                    hud.Find("Ficha" + i.ToString() + "/Quesito" + j.ToString()).GetComponent<Image>().enabled = (ClassicModeData.instance.players[playerActual].quesitos[j] == '1') ? true : false;
                }

                // A string with no '0' means all pieces are won, which lights Casa_ON.
                if (!ClassicModeData.instance.players[playerActual].quesitos.Contains("0"))
                {
                    // AQUI SE DEBE ACTIVAR SI ESTA EN ON PARA LA ANTERIOR OPERACION
                    hud.Find("Ficha" + i.ToString() + "/Casa_ON").GetComponent<Image>().enabled = true;
                }

                // Ponemos los personajes en la casilla donde se inicia el juego
                Transform casilla = casillas.Find(ClassicModeData.instance.players[playerActual].casillaActual);
                // Busco la posición en la casilla que esté libre
                bool foundPosition = false;
                // Tries Pos0, Pos1 and so on until it finds a position with no child, so players
                // sharing a start box get separate spots.
                int pos = 0;
                while (!foundPosition)
                {
                    if (casilla.Find("Positions/Pos" + pos).childCount == 0) // Si la pos que busco no tiene personaje colocado
                    {
                        foundPosition = true;
                    }
                    else
                    {
                        pos++;
                    }
                }

                casilla = casilla.Find("Positions/Pos" + pos);
                // Parenting to the chosen Pos also makes it occupied for the next player in this
                // loop, since its childCount becomes 1.
                characters[ClassicModeData.instance.players[playerActual].idCharacter - 1].parent = casilla;
                // Le pongo su localPosition a cero para que se coloque en la posición de la casilla
                characters[ClassicModeData.instance.players[playerActual].idCharacter - 1].localPosition = Vector3.zero;
            }

            // Si no hay más players que los que aparecen en el HUD (eliminamos el GameObject)
            else
            {
                // Unity's Destroy takes effect at the end of the frame, so the slot is gone before
                // later frames look it up.
                Destroy(hud.Find("Ficha" + i.ToString()).gameObject);
            }
        }

        Transition.instance.Fade("FadeIN", null, "");
    }

    /// <summary>
    /// Hides the passed object, such as a start button, and opens the first turn with the slow
    /// camera zoom.
    /// </summary>
    public void _StartGame(GameObject g)
    {
        AudioManager.instance.PlayFxButton();
        g.SetActive(false);
        firstZoom = true;
        PlayTurn();
    }
        
    /// <summary>
    /// idPlayerTurn still holds the previous player at the top, so the layer reset below clears
    /// the last player's highlight before the new player is looked up by gameTurn.
    /// </summary>
    void PlayTurn()
    {
        // With idPlayerTurn still 0 on the first call, the layer reset below runs on player 0's
        // character, which is harmless at game start.
        print("idPlayerTurn " + idPlayerTurn + " length " + ClassicModeData.instance.players.Length);
        // Guardamos el personaje que juega este turno
        int idPlayerPlaying = ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1;
        print("idCharacter " + idPlayerPlaying + characters.Length);

        // Clears layer 10 from the previous player's objects; the new player gets it back further
        // down.
        SetLayerRecursively(characters[idPlayerPlaying].gameObject, 0);

        // If no player has turn gameTurn, idPlayerTurn keeps the previous player.
        for (int i = 0; i < ClassicModeData.instance.numPlayers; i++)
        {
            if(ClassicModeData.instance.players[i].turn == gameTurn)
            {
                idPlayerTurn = i;
            }
        }

        // Ponemos la cámara en él para que le haga zoom
        gameCamera.transform.parent = characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1];
        
        // Movemos la cámara a la posición de zoom del jugador
        Transform camTransform = characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model/CamDice");

        // The first flight takes 2.5 s with easeOutSine; later flights take 1.8 s with iTween's
        // default easing.
        if (firstZoom)
        {
            iTween.MoveTo(gameCamera, camTransform.position, 2.5f);
            iTween.RotateTo(gameCamera, iTween.Hash("rotation", camTransform.eulerAngles, "easetype", iTween.EaseType.easeOutSine, "time", 2.5f));
            firstZoom = false;
        }
        else
        {
            iTween.MoveTo(gameCamera, camTransform.position, 1.8f);
            iTween.RotateTo(gameCamera, camTransform.eulerAngles, 1.8f);
        }

        // Undoes what ShowDiceResult did last roll: zero scale so DiceScale can grow it, zero
        // rotation, and the dice model turned back on.
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model/Dado").localScale = Vector3.zero;
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model/Dado/Model").localEulerAngles = Vector3.zero;
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model/Dado/Model").gameObject.SetActive(true);
        // camTransform's parent is the character's Model, so this is the same Model/Dado reset
        // above.
        Transform dice = camTransform.parent.Find("Dado");
        iTweenEvent.GetEvent(dice.gameObject, "DiceScale").Play();     

        // Only from here on can Update accept a dice click.
        canThrowDice = true;

        // Mostramos HUD y opciones de este turno
        SendMessage("ShowOptionsHUD");

        // Layer 10 is set on the current character and on all of its children, including inactive
        // ones.
        SetLayerRecursively(characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].gameObject, 10);

        // RestoreLights with true also plays "PlayerLight_OFF" and raises restoringLight, which
        // stops any LightsOff loop still running.
        StartCoroutine("RestoreLights", true);

        Animator anim = characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>();
        // The trigger name is built from the Animator's object name, so every model needs a
        // matching "Celeb_" trigger.
        anim.SetTrigger("Celeb_" + anim.transform.name);

        faceAnim = characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<FaceAnimator>();
        faceAnim.Baile();
    }

    // Función recursiva para cambiar en todos los hijos la capa y que la luz solo le afecte
    public static void SetLayerRecursively(GameObject go, int layerNumber)
    {
        // Passing true includes inactive children, and the result also holds go's own Transform,
        // so the root changes layer too.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    // Ponemos a false que el jugador pueda lanzar el dado si ha pulsado en la camara aerea ver tablero
    void AllowRowTheDice(bool b)
    {
        // Lets other components turn dice input off or back on without touching the rest of the
        // turn.
        canThrowDice = b;
    }

    void Update()
    {
        // Player pulsa y puede lanzar dado y el collider del dado ha sido pulsado
        if (canThrowDice)
        {
            // A 100-unit ray from gameCamera, so a dice hidden behind another collider will not
            // register.
            if (Input.GetMouseButtonDown(0) && Physics.Raycast(gameCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), out hit, 100))
            {
                print("hit.transform.parent.name " + hit.transform.parent.name);
                // A hit counts only when its parent is named "Dado", so clicks on other colliders
                // do nothing while canThrowDice stays true.
                if (hit.transform.parent.name == "Dado")
                {
                    print("-----------------------------------pulso dado");
                    // Cleared at once so a second click during the roll cannot start a second
                    // roll.
                    canThrowDice = false;

                    // Ocultamos HUD para no pulsar nada más
                    SendMessage("HideOptionsHUD");

                    // Necesitamos pararla antes de lo planeado
                    hit.transform.GetComponent<Animator>().Play("Dice");
                    // Slows the dice spin to 0.95 while the timers below run: JumpPlayer after
                    // 0.01 s and ShowDiceResult after 1.2 s.
                    hit.transform.GetComponent<Animator>().speed = 0.95f;
                    // Invocamos tiempo de totación
                    Invoke("ShowDiceResult", 1.2f);

                    // The near-zero delay runs JumpPlayer through Invoke on a later frame, not
                    // inside this Update.
                    Invoke("JumpPlayer", 0.01f);

                    // Lanzamos partículas de salida
                    characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model/Dado/Particles2").GetComponentInChildren<ParticleSystem>().Play();             
                }
            }
        }

        // Player pulsa y puede seleccionar casilla
        if (canSelectCasilla && Input.GetMouseButtonDown(0) && Physics.Raycast(gameCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), out hit, 500f) && hit.transform.tag == "Proposal")
        {
            // Cleared first so a second click cannot start a second path while the piece is
            // moving.
            canSelectCasilla = false;

            // Stored by name because ZoomOutCamera and SetUpGame look the box up with
            // casillas.Find, so the Proposal object's name must match a box under casillas.
            ClassicModeData.instance.players[idPlayerTurn].casillaActual = hit.transform.name;

            // myPathManager
            myPathManager.TravelPath(hit.transform, characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1]);

            // Hacemos que la cámara vuelva a enfocar al jugador
            Camera.main.SendMessage("FollowTarget", characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1]);

            // With false only the ambient light fades back; the player light animation is left
            // alone.
            StartCoroutine("RestoreLights", false);
        }
    }

    /// <summary>
    /// Runs from the Invoke in Update, just after the dice click, and uses faceAnim as cached by
    /// PlayTurn.
    /// </summary>
    void JumpPlayer()
    {
        int personaje = ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1;
        print("jump " + personaje);
        // Saltamos con el cuadradito
        characters[personaje].Find("Model").GetComponentInChildren<Animator>().SetTrigger("Jump");
        faceAnim.Jump();
    }

    void ShowDiceResult()
    {
        // Runs 1.2 s after the dice click. It hides the spinning model and resets its Animator so
        // the next turn starts with a fresh dice.
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model/Dado/Particles").GetComponentInChildren<ParticleSystem>().Play();

        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model/Dado/Model").gameObject.SetActive(false);
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model/Dado/Model").GetComponent<Animator>().StopPlayback();
        // Rebind resets the Animator to its default state, so the next "Dice" play starts from the
        // beginning.
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model/Dado/Model").GetComponent<Animator>().Rebind();

        // Elegimos un número aleatorio
        int diceResult = UnityEngine.Random.Range(1, 7);

        // Ponemos numero lanzado en textmesh
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model/Dado/Number").GetComponent<TextMesh>().text = diceResult.ToString();
        // DiceNumberLookAt turns the number to match the camera only while this renderer is
        // enabled.
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model/Dado/Number").GetComponent<MeshRenderer>().enabled = true;

        iTweenEvent.GetEvent(characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model/Dado/Number").gameObject, "PunchNumber").Play();

        // Reproducimos sonido
        AudioManager.instance.PlayFxDice();

        // Comenzamos la coroutina de hace el zoom out a la cámara y sube de la casilla donde está el player a las casillas disponibles
        StartCoroutine("ZoomOutCamera", diceResult);
    }

    /// <summary>
    /// Receives the roll from ShowDiceResult. It waits 0.4 s so the number stays visible, then
    /// computes reachable boxes before the aerial view and input are enabled.
    /// </summary>
    public IEnumerator ZoomOutCamera(int n)
    {
        yield return new WaitForSeconds(0.4f);

        // Calculamos las posiciones posibles
        myPathManager.CalculatePaths(casillas.Find(ClassicModeData.instance.players[idPlayerTurn].casillaActual), n);

        // The short pause puts the aerial camera move on a later frame than the path calculation.
        yield return new WaitForSeconds(0.01f);

        // Hacemos Zoom a la cámara para que se aleje y vea el tablero
        Camera.main.SendMessage("AerialCam", characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1]);

        // Box selection opens only after the paths are computed, so Update's Proposal hits are for
        // this roll.
        canSelectCasilla = true;

        // Apagamos las luces de los players y dejamos en penumbra el tablero
        StartCoroutine("LightsOff");
    }

    /// <summary>
    /// Opens the normal question for a subtype, possibly carrying the "$" suffix, and hides the
    /// selector that QuestionSelector showed. The canvas gets the subtype through SendMessage.
    /// </summary>
    public void DoQuestion(string boxSubType)
    {
        // Lanzamos pregunta
        canvasQuestion.SetActive(true);
        questionSelector.SetActive(false);
        canvasQuestion.SendMessage("DoQuestion", boxSubType);

        // Thinking stays on until animateAnswerCharacter turns it off.
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", true);
        faceAnim.Think();
    }

    /// <summary>
    /// Plays the reaction to a normal answer, stops the clock sound and hands off to
    /// ContinueAfterQuestion.
    /// </summary>
    public void animateAnswerCharacter(bool acierto)
    {
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetTrigger(acierto ? "Right_answer" : "Wrong_answer");
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", false);
        if (acierto)
            faceAnim.Right_answer();
        else
            faceAnim.Wrong_answer();

        if (acierto)
            AudioManager.instance.PlayFxRightAnswer();
        else
            AudioManager.instance.PlayFxWrongAnswer();

        AudioManager.instance.StopFxClock();

        StartCoroutine(ContinueAfterQuestion(acierto));
    }

    /// <summary>
    /// Timeline after an answer: 1 s, particles, then 1.5 s before the canvas closes and the next
    /// turn starts.
    /// </summary>
    IEnumerator ContinueAfterQuestion(bool acierto)
    {
        yield return new WaitForSeconds(1);

        Vector3 particlesPosition = characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].position + new Vector3(0, 2.5f, 0.6f);
        // Both particle kinds use goodParticle's rotation.
        Instantiate(acierto ? goodParticle : badParticle, particlesPosition, goodParticle.transform.rotation);

        yield return new WaitForSeconds(1.5f);

        canvasQuestion.SetActive(false);
        hud.gameObject.SetActive(true);

        // A wrong answer passes the turn. With 3 players gameTurn goes 3 to 4, which wraps to 1; a
        // right answer keeps gameTurn, so PlayTurn gives the same player another roll.
        if (acierto == false)
        {
            gameTurn++;

            if (gameTurn > ClassicModeData.instance.numPlayers)
            {
                gameTurn = 1;
            }
        }

        PlayTurn();
    }


    /// <summary>
    /// Opens the cheese question for a subtype through SendMessage; unlike DoQuestion it does not
    /// hide questionSelector.
    /// </summary>
    void DoChesseQuestion(string boxSubType)
    {
        canvasChesseQuestion.SetActive(true);
        canvasChesseQuestion.SendMessage("DoChesseQuestion", boxSubType);

        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", true);
        faceAnim.Think();
    }

    /// <summary>
    /// Reacts to a cheese answer with the cheese triggers and passes the subtype on so the right
    /// piece can be awarded.
    /// </summary>
    public void animateChesseAnswerCharacter(bool acierto, string boxSubType)
    {
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetTrigger(acierto ? "Right_chesse_answer" : "Wrong_chesse_answer");
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", false);
        if (acierto)
            faceAnim.Right_cheese_answer();
        else
            faceAnim.Wrong_cheese_answer();

        if (acierto)
            AudioManager.instance.PlayFxRightAnswer();
        else
            AudioManager.instance.PlayFxWrongAnswer();

        AudioManager.instance.StopFxClock();


        StartCoroutine(ContinueAfterChesseQuestion(acierto, boxSubType));
    }

    /// <summary>
    /// Timeline: 1.5 s, coloured particles on a right answer, then 1 s after a right answer or 2 s
    /// after a wrong one, then the award and the next turn.
    /// </summary>
    IEnumerator ContinueAfterChesseQuestion(bool acierto, string boxSubType)
    {
        yield return new WaitForSeconds(1.5f);

        // NO BORRAR SIN ANTES MIRAR Y ASEGURARSE QUE NO LANZA PARTICULAS DEMASIADO ARRIBA 
        if (acierto) // CUANDO EL QUESITO ESTA CONSEGUIDO SE LANZAN PARTICULAS
        {
            Vector3 particlesPosition = characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].position + new Vector3(0.1f, 1.3f, 0.4f);
            GameObject singleParticle = Instantiate(chesseParticles, particlesPosition, chesseParticles.transform.rotation);
            Color col = new Color();

            // A subtype not listed keeps the default Color, all zeros, so the particles turn black
            // apart from their own alpha.
            switch (boxSubType)
            {
                //Matematicas encarnado
                case "Matematicas":
                    col = new Color(1f, 0f, 0f, 1f);
                    break;
                //Fisica verde
                case "Fisica":
                case "Fisica$":
                    col = new Color(0f, 1f, 0f, 1f);
                    break;
                //Geografia - Azul
                case "Geografia":
                    col = new Color(0f, 0f, 1f, 1f);
                    break;
                //Literatura - Naranja
                case "Literatura":
                    col = new Color(219f / 255f, 122f / 255f, 47f / 255f, 1f);
                    break;
                //Cultura - Rosado
                case "Cultura":
                    col = new Color(1f, 84f / 255f, 1f, 1f);
                    break;
                //Electricidad - Amarillo
                case "Electricidad":
                    col = new Color(1f, 1f, 0f, 1f);
                    break;
            }
            foreach (ParticleSystem item in singleParticle.GetComponentsInChildren<ParticleSystem>())
            {
                // The system with this exact name keeps its own colour; every other child system
                // takes the subtype colour.
                if (item.name != "CFXM4 Mid Circle")
                {
                    // Only the RGB changes; each system keeps its own start alpha.
                    item.startColor = new Color(col.r, col.g, col.b, item.startColor.a);
                }
            }

        }

        yield return new WaitForSeconds(acierto ? 1 : 2);

        canvasChesseQuestion.SetActive(false);
        hud.gameObject.SetActive(true);

       

        if (acierto)
        {
            Debug.Log("TENGO QUE ANIMAR EL QUESITO " + boxSubType + " DEL JUGADOR " + ClassicModeData.instance.players[idPlayerTurn].name);

            // Ficha actual: ClassicModeData.instance.players[idPlayerTurn]	
            int quesito = 0;
            // Maps a subtype to its piece index 0 to 5, the same position used in the quesitos
            // string and in HUD Quesito0 to Quesito5; an unlisted subtype falls back to 0.
            switch (boxSubType)
            {
                case "Matematicas":
                    quesito = 0;
                    break;
                case "Fisica":
                case "Fisica$":
                    quesito = 1;
                    break;
                case "Geografia":
                    quesito = 2;
                    break;
                case "Literatura":
                    quesito = 3;
                    break;
                case "Cultura":
                    quesito = 4;
                    break;
                case "Electricidad":
                    quesito = 5;
                    break;

            }


            // Ficha que jugaba
            GameObject fichaActual = hud.Find("Ficha" + gameTurn.ToString() + "/Quesito" + quesito.ToString()).gameObject;

            // The HUD slot is found through gameTurn because SetUpGame put the player with turn i
            // into slot i.
            fichaActual.GetComponent<Image>().enabled = true;
            iTween.PunchScale(fichaActual, new Vector3(9, 9, 9), 2.5f);

            // Strings are immutable, so the piece flag is set through a StringBuilder and stored
            // back; winning a piece already held leaves the string unchanged.
            StringBuilder sb = new StringBuilder(ClassicModeData.instance.players[idPlayerTurn].quesitos);
            sb[quesito] = '1';
            ClassicModeData.instance.players[idPlayerTurn].quesitos = sb.ToString();

            // Once no '0' remains, all six pieces are won and Casa_ON is lit and punched.
            if (ClassicModeData.instance.players[idPlayerTurn].quesitos.Contains("0") == false)
            {
                // AQUI SE DEBE ACTIVAR SI ESTA EN ON PARA LA ANTERIOR OPERACION
                GameObject casaON = hud.Find("Ficha" + gameTurn.ToString() + "/Casa_ON").gameObject;
                casaON.GetComponent<Image>().enabled = true;
                iTween.PunchScale(casaON, new Vector3(4, 4, 4), 2.5f);
            }

            AudioManager.instance.PlayFxCheese();

            // Gives the piece animation and sound time before PlayTurn moves the camera.
            yield return new WaitForSeconds(1.5f);
        }

        // Solo cambiamos de turno si ha fallado
        if (acierto == false)
        {
            // As in ContinueAfterQuestion, only a wrong answer passes the turn to the next
            // gameTurn.
            gameTurn++;

            if (gameTurn > ClassicModeData.instance.numPlayers)
            {
                gameTurn = 1;
            }
        }

        PlayTurn();
    }


    /// <summary>
    /// Hides the HUD and shows the selector; DoQuestion hides it again when a question starts.
    /// </summary>
    void QuestionSelector()
    {
        hud.gameObject.SetActive(false);
        questionSelector.SetActive(true);
    }

    /// <summary>
    /// Asks question number roundQuestions of the six-question round, one subtype per step in a
    /// fixed order.
    /// </summary>
    void QuestionsRound()
    {

        print("nueva q round");
        hud.gameObject.SetActive(false);
        canvasQuestionsRound.SetActive(true);

        // Stays empty if roundQuestions is outside 1 to 6, and then the empty string is sent to
        // the canvas.
        string boxSubType = "";

        switch (roundQuestions)
        {
            case 1:
                boxSubType = "Matematicas";
                break;
            case 2:
                boxSubType = "Fisica";
                break;
            case 3:
                boxSubType = "Geografia";
                break;
            case 4:
                boxSubType = "Literatura";
                break;
            case 5:
                boxSubType = "Cultura";
                break;
            case 6:
                boxSubType = "Electricidad";
                break;
            default:
                break;
        }
        print("d");
        canvasQuestionsRound.SendMessage("DoQuestion", boxSubType);

        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", true);
        faceAnim.Think();
    }

    /// <summary>
    /// Reacts to a round answer the same way as a normal one and hands off to
    /// ContinueAfterRoundQuestion.
    /// </summary>
    public void animateRoundAnswerCharacter(bool acierto)
    {
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetTrigger(acierto ? "Right_answer" : "Wrong_answer");
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", false);
        if (acierto)
            faceAnim.Right_answer();
        else
            faceAnim.Wrong_answer();

        if (acierto)
            AudioManager.instance.PlayFxRightAnswer();
        else
            AudioManager.instance.PlayFxWrongAnswer();

        AudioManager.instance.StopFxClock();


        StartCoroutine(ContinueAfterRoundQuestion(acierto));
    }

    /// <summary>
    /// The counter is raised after each answer, so the sixth answer makes it 7 and ends the round.
    /// For example, 4 right of 6 leads to the last question, while 2 right of 6 passes the turn.
    /// </summary>
    IEnumerator ContinueAfterRoundQuestion(bool acierto)
    {
        yield return new WaitForSeconds(1);

        Vector3 particlesPosition = characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].position + new Vector3(0, 2.5f, 0.6f);
        Instantiate(acierto ? goodParticle : badParticle, particlesPosition, goodParticle.transform.rotation);

        // Raised before the check below, so the question just answered counts toward the six.
        roundQuestions++;

        if (acierto)
            roundAciertos++;

        // Pregunta de la series
        if (roundQuestions <= 6)
        {
            yield return new WaitForSeconds(1.5f);

            QuestionsRound();
        }
        // Acaba la serie de preguntas
        else
        {
            yield return new WaitForSeconds(1.5f);

            // 3 o mas aciertos
            if (roundAciertos >= 3)
            {
                Debug.Log("MOSTRAR INFOGRAFÍA");

                // Closes the round canvas before either the video or the last question takes over.
                canvasQuestionsRound.SetActive(false);

                // Se reproduce un vídeo... CHAPUZAS
                if (Application.loadedLevelName.Contains("PC"))
                    StartCoroutine(movieManager.PlayVideo());
                // Without the video, the last question that its end would send follows at once.
                else
                    DoLastQuestion();

            }
            // 2 o menos aciertos
            else
            {
                // Too few right answers: back to the HUD, and the turn passes as after any wrong
                // answer.
                canvasQuestionsRound.SetActive(false);
                hud.gameObject.SetActive(true);

                gameTurn++;
                if (gameTurn > ClassicModeData.instance.numPlayers)
                {
                    gameTurn = 1;
                }

                PlayTurn();
            }

            // The counters reset after the branch; PlayTurn and DoLastQuestion only start
            // animations and coroutines, so the next round still starts from 1 and 0.
            roundQuestions = 1;
            roundAciertos = 0;
        }
    }


    // Última pregunta para los quesitos (Partida clásica)

    public void DoLastQuestion()
    {
        // Lanzamos pregunta
        canvasLastQuestion.SetActive(true);
        // The canvas gets no subtype; it is sent only the method name.
        canvasLastQuestion.SendMessage("DoLastQuestion");

        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", true);
        faceAnim.Think();
    }

    /// <summary>
    /// Uses the cheese answer triggers for the last question as well.
    /// </summary>
    public void animateLastAnswerCharacter(bool acierto)
    {
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetTrigger(acierto ? "Right_chesse_answer" : "Wrong_chesse_answer");
        characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", false);
        if (acierto)
            faceAnim.Right_cheese_answer();
        else
            faceAnim.Wrong_cheese_answer();

        if (acierto)
            AudioManager.instance.PlayFxRightAnswer();
        else
            AudioManager.instance.PlayFxWrongAnswer();

        AudioManager.instance.StopFxClock();


        StartCoroutine(ContinueAfterLastQuestion(acierto));
    }

    IEnumerator ContinueAfterLastQuestion(bool acierto)
    {
        // A wrong answer leaves its reaction on screen for 1 s longer than a right one.
        yield return new WaitForSeconds(acierto ? 2.5f : 3.5f);

        canvasLastQuestion.SetActive(false);

        // ACIERTO FIN
        if (acierto)
        {
            // A right last answer ends the mode. The winner's character Transform goes through
            // SendMessage to ShowEndClassicMode, and no PlayTurn follows.
            SendMessage("ShowEndClassicMode", characters[ClassicModeData.instance.players[idPlayerTurn].idCharacter - 1]);
        }
        //FALLO ONTINUAR PARTIDA
        else
        {
            // A wrong last answer returns the HUD and passes the turn as usual.
            hud.gameObject.SetActive(true);
            gameTurn++;
            if (gameTurn > ClassicModeData.instance.numPlayers)
            {
                gameTurn = 1;
            }

            PlayTurn();
        }
    }




    /// <summary>
    /// Always starts from 0.67, whatever the current ambient light is. Steps are 0.04 on Android
    /// and iPhone and 0.02 elsewhere, so it takes 17 or 34 steps and ends at about -0.01.
    /// </summary>
    IEnumerator LightsOff()
    {
        float colorValue = 0.67f;
        float decrementoLuz = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ? 0.04f : 0.02f;

        // Stops early once RestoreLights raises restoringLight, so the two coroutines do not fight
        // over ambientLight.
        while (colorValue > 0 && restoringLight == false)
        {
            colorValue -= decrementoLuz;
            RenderSettings.ambientLight = new Color(colorValue, colorValue, colorValue);
            // WaitForSeconds resumes no sooner than the next frame, so the fade speed follows the
            // frame rate.
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Shared by the two light coroutines: raised while RestoreLights runs and read by LightsOff to
    /// stop.
    /// </summary>
    bool restoringLight = false;

    /// <summary>
    /// Fades up from the current red channel to 0.67; it stops at the first value not below 0.67,
    /// so it can end slightly above it.
    /// </summary>
    IEnumerator RestoreLights(bool iluminatePlayer)
    {
        restoringLight = true;

        // Needs an object tagged "PlayerLights" with an Animator whose state is named
        // "PlayerLight_OFF".
        if (iluminatePlayer)
            GameObject.FindWithTag("PlayerLights").GetComponent<Animator>().Play("PlayerLight_OFF");

        float colorValue = RenderSettings.ambientLight.r;
        float colorValueDesired = 0.67f;
        float incrementoLuz = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ? 0.04f : 0.02f;

        while (colorValue < colorValueDesired)
        {
            colorValue += incrementoLuz;
            RenderSettings.ambientLight = new Color(colorValue, colorValue, colorValue);
            yield return new WaitForSeconds(0.01f);
        }

        // Lowering the flag does not restart a LightsOff that has already stopped; ZoomOutCamera
        // starts a new one on the next roll.
        restoringLight = false;
    }
}
