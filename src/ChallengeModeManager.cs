/*
 * Runs one player's turn-based challenge session on a board of cells. Start prepares the HUD, the
 * cell materials and the countdown, and _StartGame begins the loop. A dice click rolls a number,
 * the path manager offers reachable cells, and a click on one moves the character there. The
 * question, cheese, round and last-question flows each end by scoring, locking the cell and
 * calling PlayTurn again, or by ending the match. The timeOver flag, once set by
 * ShowTimeOverPanel, stops input, the countdown and every later turn step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The selected character is always found as characters[player.idCharacter - 1], so idCharacter is
/// 1-based and must not exceed the array length. The same index picks the avatar sprite.
/// </summary>
public class ChallengeModeManager : MonoBehaviour
{

    /// <summary>
    /// HUD root; its children are reached by path, such as Ficha1/PlayerName, Ficha1/Avatar,
    /// Ficha1/Quesito0 to Quesito5 and Ficha1/Casa_ON, so renaming them breaks the lookups.
    /// </summary>
    public Transform hud;
    public Sprite[] avatars;
	public Transform[] characters;
    /// <summary>
    /// Parent of every board cell; cells are found by name under it, and each one holds
    /// Positions/Pos0 as the spot where a character stands.
    /// </summary>
    public Transform casillas;
    public GameObject gameCamera;

    public GameObject canvasQuestion;
    public GameObject canvasChesseQuestion;
    public GameObject questionSelector;
    public GameObject canvasQuestionsRound;
    public GameObject canvasLastQuestion;

    /// <summary>
    /// Running total: 25 per right normal question, 75 per right cheese question and 100 for a
    /// right last question.
    /// </summary>
    public int score;
    public Text scoreText;

    public Material lockedGoodBox;
    public Material lockedBadBox;

    public Text conuntDownText;
    public GameObject conuntDownPanel;

    public ChallengeOptionsManager challengeOptionsManager;

    public Material matBiologia;
    public Material matFisca;

    private int casillaFisicaCounter;
    private int quesitoFisicaCounter;

    /// <summary>
    /// Sets both the number of quesito slots read from the player's quesitos string and the number
    /// of questions in a round.
    /// </summary>
    private const int NUM_QUESTIONS = 6;

    private ChallengePathManager myPathManager;
    private ChallengeStats myStatsManager;

    /// <summary>
    /// Becomes true in PlayTurn and false once the dice is clicked, so one roll is allowed per
    /// turn.
    /// </summary>
    private bool canThrowDice;
    /// <summary>
    /// Set in ZoomOutCamera after paths are calculated, and cleared on the first valid cell click.
    /// </summary>
    private bool canSelectCasilla;
    private RaycastHit hit;
    /// <summary>
    /// Stays false until _StartGame copies the time-limit setting into it, so the clock cannot tick
    /// before the game starts.
    /// </summary>
    private bool countDownAllowed;

    /// <summary>
    /// 1-based position in the question round; QuestionsRound maps values 1 to 6 to a subject, and
    /// ContinueAfterRoundQuestion advances it.
    /// </summary>
    private int roundQuestions = 1;
    public bool pause;
    /// <summary>
    /// Counts down from gameTimeLimit in seconds and is clamped at 0 when it runs out.
    /// </summary>
    public float timeRemaining; //esto es para mostrarlo publico en MANAGER DEBUG

    private bool infographicLaunched;
    public GameObject panelTimeOver;
    /// <summary>
    /// Once true it is never reset here, and Update, PlayTurn, JumpPlayer, ShowDiceResult and the
    /// question entry points all do nothing while it holds.
    /// </summary>
    private bool timeOver;
    /// <summary>
    /// Static, so it survives scene reloads; Start resets it to 0 each time the scene starts.
    /// </summary>
    public static int lockedCells;
    /// <summary>
    /// Static result of the last question, set before the end screen is requested so other classes
    /// can read it.
    /// </summary>
    public static bool LAST_QUESTION_RIGHT;
    [SerializeField] private Text textEndMatch;

    /// <summary>
    /// Makes the very first camera move into the dice view slower and eased; PlayTurn clears it
    /// after that first move.
    /// </summary>
    private bool firstZoom;
    /// <summary>
    /// Found in PlayTurn, so the face calls in JumpPlayer and the answer handlers need PlayTurn to
    /// have run at least once.
    /// </summary>
    private FaceAnimator faceAnim;

    public GameObject goodParticle;
    public GameObject badParticle;
    public GameObject chesseParticles;
    private int roundAciertos = 0;

    public Movie movieManager;
    private bool firstVideo = true;
    /// <summary>
    /// True while RestoreLights runs; LightsOff checks it on each step and stops dimming, so a
    /// restore always wins over a fade out.
    /// </summary>
    private bool restoringLight = false;

    public GameObject retryMessage;

    // Use this for initialization
    void Start()
    {
        // Both components must be on this same GameObject, because GetComponent looks only here.
        myPathManager = GetComponent<ChallengePathManager>();
        myStatsManager = GetComponent<ChallengeStats>();

        SetUpGame();
        InitCountDown();

        infographicLaunched = false;
        panelTimeOver.SetActive(false);
        timeOver = false;

        casillaFisicaCounter = 0;
        quesitoFisicaCounter = 0;

        // SetBioPercent must run before SetBiologiaCasilla, which reads the resulting BIO_PERCENT.
        ChallengeModeData.instance.SetBioPercent();

        lockedCells = 0;
        SetBiologiaCasilla();

        pause = false;
        LAST_QUESTION_RIGHT = false;
    }

    /// <summary>
    /// While true, Update skips the countdown but still takes dice and cell clicks.
    /// </summary>
    public void SetPause(bool value)
    {
        pause = value;
    }

    /// <summary>
    /// Recolours Fisica question and cheese cells and marks some of them with a trailing "$", so
    /// they keep Fisica as their base while showing the matBiologia material. Cells are visited in
    /// GetComponentsInChildren order, and a separate counter for each kind counts only the Fisica
    /// cells seen so far. It also counts all question and cheese cells for a log line.
    /// </summary>
    private void SetBiologiaCasilla()
    {
        int numOfquestion = 0;
        foreach (Casilla currentCasilla in casillas.GetComponentsInChildren<Casilla>())
        {
            if (currentCasilla.boxType.Equals("Question") || currentCasilla.boxType.Equals("CheeseQuestion"))
                numOfquestion++;
            if (currentCasilla.boxType.Equals("Question") && currentCasilla.boxSubType.Equals("Fisica"))
            {
                currentCasilla.GetComponent<Renderer>().material = matFisca;

                // With BIO_PERCENT at 0 every Fisica cell keeps matFisca and no "$" is added.
                if (ChallengeModeData.BIO_PERCENT != 0)
                {
                    if (ChallengeModeData.BIO_PERCENT == 4)
                    {
                        //ponerlo todo a bio
                        currentCasilla.GetComponent<Renderer>().material = matBiologia;
                        currentCasilla.boxSubType = currentCasilla.boxSubType + "$";
                    }
                    else if (casillaFisicaCounter < ChallengeModeData.BIO_PERCENT * 4)
                    {
                        // Only the first BIO_PERCENT * 4 Fisica question cells are switched. With
                        // BIO_PERCENT 2, counters 0 to 7 switch, so eight cells are marked, and
                        // the rest stay Fisica.
                        currentCasilla.GetComponent<Renderer>().material = matBiologia;
                        //Añadimos el $ para el caso de fácil para que sepa que es fisica de base pero que le tiene que
                        //dar la pregunta fácil de biología
                        currentCasilla.boxSubType = currentCasilla.boxSubType + "$";
                    }
                }
                // Counts every Fisica question cell, switched or not, so the limit above is
                // measured in visiting order.
                casillaFisicaCounter++;
            }

            /* Cheese */
            if (currentCasilla.boxType.Equals("CheeseQuestion") && currentCasilla.boxSubType.Equals("Fisica"))
            {
                // Cheese cells use a separate counter and an inclusive, integer-halved limit. With
                // BIO_PERCENT 1, 1/2 is 0, so only the first Fisica cheese cell switches. With 3,
                // 3/2 is 1, so the first two switch.
                currentCasilla.GetComponent<Renderer>().material = matFisca;
                if (ChallengeModeData.BIO_PERCENT != 0)
                {
                    print("quesitoFisicaCounter " + quesitoFisicaCounter);
                    if (ChallengeModeData.BIO_PERCENT == 4)
                    {
                        //ponerlo todo a bio
                        currentCasilla.GetComponent<Renderer>().material = matBiologia;
                        currentCasilla.boxSubType = currentCasilla.boxSubType + "$";
                    }
                    else if (quesitoFisicaCounter <= ChallengeModeData.BIO_PERCENT / 2)
                    {
                        // The "$" suffix is matched as its own case ("Fisica$") in
                        // ContinueAfterChesseQuestion, so it still gives the Fisica quesito.
                        currentCasilla.GetComponent<Renderer>().material = matBiologia;
                        currentCasilla.boxSubType = currentCasilla.boxSubType + "$";
                        //PARA DIFICIL
                        print("pongo bio en " + currentCasilla);
                    }
                }
                quesitoFisicaCounter++;
            }

        }
        print("----------------------numofquestion " + numOfquestion);

    }

    /// <summary>
    /// The panel shows only when the time limit is enabled, but timeRemaining and its text are
    /// always set from gameTimeLimit.
    /// </summary>
    private void InitCountDown()
    {
        conuntDownPanel.SetActive(ChallengeModeData.instance.enabledGameTimeLimit);
        countDownAllowed = false;
        timeRemaining = ChallengeModeData.instance.gameTimeLimit;
        conuntDownText.text = CustomTools.FormatTime(timeRemaining);
    }

    /// <summary>
    /// Builds the HUD from the saved player data and places the character on its saved cell, so a
    /// resumed game starts where it left off.
    /// </summary>
    void SetUpGame()
    {
        hud.Find("Ficha1/PlayerName").GetComponent<Text>().text = ChallengeModeData.instance.player.name;
        hud.Find("Ficha1/Avatar").GetComponent<Image>().sprite = avatars[ChallengeModeData.instance.player.idCharacter - 1];

        // Each character of quesitos is a flag for one slot. With "100100", slots 0 and 3 are
        // shown and the others are hidden.
        for (int i = 0; i < NUM_QUESTIONS; i++)
        {
            hud.Find("Ficha1/Quesito" + i).GetComponent<Image>().enabled = ChallengeModeData.instance.player.quesitos[i] == '1';
        }

        //Si todos son 0 significa que han acabado
        if (!ChallengeModeData.instance.player.quesitos.Contains("0"))
        {
            // Casa_ON shows only when no slot is still "0". A string with no "0" at all, such as
            // an empty one, also shows it.
            hud.Find("Ficha1/Casa_ON").GetComponent<Image>().enabled = true;
        }

        // Parenting to the cell's Pos0 and zeroing localPosition snaps the character exactly onto
        // that marker.
        characters[ChallengeModeData.instance.player.idCharacter - 1].parent = casillas.Find(ChallengeModeData.instance.player.casillaActual + "/Positions/Pos0");
        characters[ChallengeModeData.instance.player.idCharacter - 1].localPosition = Vector3.zero;

        score = 0;
        scoreText.text = score.ToString();

        // Starts the fade-in transition with no callback.
        Transition.instance.Fade("FadeIN", null, "");
    }

    /// <summary>
    /// Start button handler: g is the object to hide, usually the start panel. The countdown is
    /// only enabled after the first turn begins.
    /// </summary>
    public void _StartGame(GameObject g)
    {
        g.SetActive(false);

        firstZoom = true;
        PlayTurn();

        AudioManager.instance.PlayFxButton();
        countDownAllowed = ChallengeModeData.instance.enabledGameTimeLimit;
    }

    /// <summary>
    /// Begins a turn. The camera is parented to the character and tweened to its Model/CamDice
    /// marker, then the dice is reset and scaled in, the roll is enabled and the options HUD is
    /// shown. The lights are restored and the character plays its celebration.
    /// </summary>
    void PlayTurn()
    {
        if (!timeOver)
        {
            gameCamera.transform.parent = characters[ChallengeModeData.instance.player.idCharacter - 1];
            Transform t = characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model/CamDice");

            // The first zoom takes 5 seconds with easeOutSine; later turns use a plain 3-second
            // move and rotation.
            if (firstZoom)
            {
                iTween.MoveTo(gameCamera, t.position, 5f);
                iTween.RotateTo(gameCamera, iTween.Hash("rotation", t.eulerAngles, "easetype", iTween.EaseType.easeOutSine, "time", 5));
                firstZoom = false;
            }
            else
            {
                iTween.MoveTo(gameCamera, t.position, 3f);
                iTween.RotateTo(gameCamera, t.eulerAngles, 3f);
            }

            //Activar animación de subida del dado y el model
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model/Dado").localScale = Vector3.zero;
            // The dice is zeroed in scale and rotation before DiceScale plays, so each turn starts
            // the grow animation from nothing with the faces upright.
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model/Dado/Model").localEulerAngles = Vector3.zero;
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model/Dado/Model").gameObject.SetActive(true);

            // t.parent is the character's Model, so this is the same Model/Dado object reset just
            // above.
            iTweenEvent.GetEvent(t.parent.Find("Dado").gameObject, "DiceScale").Play();

            canThrowDice = true;
            // SendMessage reaches every component on this GameObject that has ShowOptionsHUD, not
            // only this class.
            SendMessage("ShowOptionsHUD");
            // Passing true also plays PlayerLight_OFF on the object tagged PlayerLights, and
            // setting restoringLight cancels any LightsOff still dimming from the cell selection.
            StartCoroutine("RestoreLights", true);

            // The trigger name depends on the animator object's own name, such as "Celeb_" plus
            // that name, so each model needs a matching trigger.
            Animator anim = characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>();
            anim.SetTrigger("Celeb_" + anim.transform.name);

            faceAnim = characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<FaceAnimator>();
            faceAnim.Baile();
        }


    }

    /// <summary>
    /// Lets other components enable or block the roll through SendMessage.
    /// </summary>
    void AllowRowTheDice(bool b)
    {
        canThrowDice = b;
    }

    /// <summary>
    /// Called from Update only while countDownAllowed is true and pause is false, once per frame
    /// with that frame's deltaTime.
    /// </summary>
    private void UpdateCountDown()
    {
        if (!timeOver)
        {
            // A last frame can push the value below zero; the next frame then clamps it to 0 and
            // ends the match.
            if (timeRemaining > 0)
            {
                timeRemaining -= Time.deltaTime;
            }
            else
            {
                timeRemaining = 0;
                
                // infographicLaunched makes sure the time-over panel opens only once, even though
                // this branch runs on every frame at zero.
                if (!infographicLaunched)
                {
                    conuntDownPanel.SetActive(false);
                    infographicLaunched = true;
                    ShowTimeOverPanel();
                }
            }

            conuntDownText.text = CustomTools.FormatTime(timeRemaining);
        }
    }

    /// <summary>
    /// Ends play by setting timeOver, hiding every question canvas, the HUD and the countdown, and
    /// showing the end panel. It is reached when the clock hits zero and after the sixth round
    /// question.
    /// </summary>
    void ShowTimeOverPanel()
    {
        timeOver = true;

        hud.gameObject.SetActive(false);
        challengeOptionsManager.HideOptionsHUD();
        canvasQuestionsRound.SetActive(false);
        canvasQuestion.SetActive(false); // desactivamos la pregunta si estaba activa
        canvasChesseQuestion.SetActive(false); // desactivamos la pregunta queso si estaba activa
        questionSelector.SetActive(false);
        canvasQuestionsRound.SetActive(false); // desactivamos la pregunta ronda si estaba activa
        canvasLastQuestion.SetActive(false);
        conuntDownPanel.SetActive(false);

        panelTimeOver.SetActive(true);

        // The time-out text is used only when the time limit was active and the clock is at or
        // below zero. Every other path uses the completion text.
        if (countDownAllowed)
        {
            if (timeRemaining <= 0)
            {
                textEndMatch.text = "¡Tiempo agotado!";
            }
            else
            {
                if (ChallengeModeData.instance.showInfo)
                {
                    textEndMatch.text = "¡Has completado todas las casillas!";
                }
                else
                {
                    textEndMatch.text = "¡Has completado todas las casillas!";
                }
            }
        }
        else
        {
            if (ChallengeModeData.instance.showInfo)
            {
                textEndMatch.text = "¡Has completado todas las casillas!";
            }
            else
            {
                textEndMatch.text = "¡Has completado todas las casillas!";
            }
        }
    }

    /// <summary>
    /// End-panel button. With showInfo it hands over to the infographic video; without it,
    /// ShowEndChallengeMode is sent with the player's character.
    /// </summary>
    public void PressEndMatch()
    {
        if (ChallengeModeData.instance.showInfo)
        {
            panelTimeOver.SetActive(false);

            LaunchInfographic();
        }
        else
        {
            panelTimeOver.SetActive(false);

            canvasLastQuestion.SetActive(false);
            SendMessage("ShowEndChallengeMode", characters[ChallengeModeData.instance.player.idCharacter - 1]);
        }
    }
    /// <summary>
    /// Skips the round flow by running ContinueAfterRoundQuestion in forced mode, which goes
    /// straight to the video.
    /// </summary>
    private void FakeEndChallenge()
    {
        StartCoroutine(ContinueAfterRoundQuestion(true, true));
    }

    /// <summary>
    /// Handles input and the clock only until timeOver is set. The dice click and the cell click
    /// are separate checks, and each needs its own flag.
    /// </summary>
    void Update()
    {
        if (!timeOver)
        {
            if (canThrowDice && Input.GetMouseButtonDown(0))
            {

                // A ray up to 100 units from the game camera through the mouse; it counts as a
                // roll only if the hit object's parent is named Dado.
                if (Physics.Raycast(gameCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), out hit, 100))
                {
                    if (hit.transform.parent.name == "Dado")
                    {
                        canThrowDice = false;
                        SendMessage("HideOptionsHUD");
                        hit.transform.GetComponent<Animator>().Play("Dice");
                        hit.transform.GetComponent<Animator>().speed = 0.95f;
                        // The jump starts almost at once, and the number is shown 1.2 seconds
                        // later, roughly when the dice animation has played.
                        Invoke("ShowDiceResult", 1.2f);
                        Invoke("JumpPlayer", 0.01f);
                        characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model/Dado/Particles2").GetComponentInChildren<ParticleSystem>().Play();
                    }
                }
            }

            // Cell choice uses a longer 500-unit ray, because by then the camera has moved to the
            // aerial view.
            if (canSelectCasilla && Input.GetMouseButtonDown(0))
            {
                if (Physics.Raycast(gameCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), out hit, 500))
                {

                    // Only cells tagged Proposal, the ones offered by CalculatePaths, are
                    // accepted; any other hit leaves selection enabled.
                    if (hit.transform.tag == "Proposal")
                    {
                        // The cell name is stored before moving, and LockBox later uses that name
                        // to lock the cell the player answered on.
                        canSelectCasilla = false;
                        //Guardar casilla en posicion actual del jugador
                        ChallengeModeData.instance.player.casillaActual = hit.transform.name;

                        // The path manager moves the character along the chosen path. The main
                        // camera gets FollowTarget, and RestoreLights(false) brightens the scene
                        // without the player-light animation.
                        myPathManager.TravelPath(hit.transform, characters[ChallengeModeData.instance.player.idCharacter - 1]);
                        Camera.main.SendMessage("FollowTarget", characters[ChallengeModeData.instance.player.idCharacter - 1]);

                        //Encendemos las luces
                        StartCoroutine("RestoreLights", false);
                    }
                }
            }

            // With pause true the clock freezes, but dice and cell clicks are still taken.
            if (countDownAllowed && !pause)
            {
                UpdateCountDown();
            }
        }

    }

    void JumpPlayer()
    {
        if (!timeOver)
        {
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetTrigger("Jump");
            faceAnim.Jump();
        }
    }

    /// <summary>
    /// Runs through Invoke 1.2 seconds after the click. It hides and rebinds the dice model so the
    /// next PlayTurn starts from its default pose, then shows the rolled number.
    /// </summary>
    void ShowDiceResult()
    {
        if (!timeOver)
        {
            //Activamos partículas y desactivamos dado y model
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model/Dado/Particles").GetComponentInChildren<ParticleSystem>().Play();
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model/Dado/Model").gameObject.SetActive(false);

            //Reseteamos el dado
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model/Dado/Model").GetComponent<Animator>().StopPlayback();
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model/Dado/Model").GetComponent<Animator>().Rebind();

            // The int overload of Random.Range excludes the upper bound, so the roll is 1 to 6.
            int diceNumber = UnityEngine.Random.Range(1, 7);
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model/Dado/Number").GetComponent<TextMesh>().text = diceNumber.ToString();
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model/Dado/Number").GetComponent<MeshRenderer>().enabled = true;
            iTweenEvent.GetEvent(characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model/Dado/Number").gameObject, "PunchNumber").Play();
            AudioManager.instance.PlayFxDice();
            // Started by name, so the roll is passed as the coroutine's single argument.
            StartCoroutine("ZoomOutCamera", diceNumber);
        }
    }

    /// <summary>
    /// Waits for the number punch, asks the path manager for cells n steps from the current cell,
    /// then switches to the aerial camera, allows cell selection and dims the scene.
    /// </summary>
    public IEnumerator ZoomOutCamera(int n)
    {
        yield return new WaitForSeconds(0.4f);
        // casillaActual must name a child of casillas, or Find returns null for the path search.
        myPathManager.CalculatePaths(casillas.Find(ChallengeModeData.instance.player.casillaActual), n);
        yield return new WaitForSeconds(0.01f);
        Camera.main.SendMessage("AerialCam", characters[ChallengeModeData.instance.player.idCharacter - 1]);
        canSelectCasilla = true;

        // LightsOff stops early if RestoreLights starts while it is dimming.
        StartCoroutine("LightsOff");
    }

    /// <summary>
    /// Opens the normal question canvas for the cell's subtype. The subtype string, including any
    /// "$" suffix, is passed on to that canvas unchanged.
    /// </summary>
    public void DoQuestion(string boxSubType)
    {
        if (!timeOver)
        {
            canvasQuestion.SetActive(true);
            questionSelector.SetActive(false);
            canvasQuestion.SendMessage("DoQuestion", boxSubType);
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", true);

            faceAnim.Think();
        }
    }

    /// <summary>
    /// Entry point once a normal answer is known. It plays the answer animation, face and sound,
    /// stops the clock sound, records the stat under boxType, then continues the turn in a
    /// coroutine.
    /// </summary>
    public void animateAnswerCharacter(bool acierto, string boxType)
    {
        if (!timeOver)
        {
            // Thinking is cleared right after the trigger, so the animator leaves the thinking
            // pose for the result animation.
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetTrigger(acierto ? "Right_answer" : "Wrong_answer");
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", false);

            if (acierto)
                faceAnim.Right_answer();
            else
                faceAnim.Wrong_answer();

            //AUDIO
            if (acierto)
                AudioManager.instance.PlayFxRightAnswer();
            else
                AudioManager.instance.PlayFxWrongAnswer();

            AudioManager.instance.StopFxClock();

            //Actualizar contador de stats
            myStatsManager.SetStat(boxType, acierto);

            // All follow-up timing is in the coroutine, so this method returns at once.
            StartCoroutine(ContinueAfterQuestion(acierto));
        }
    }

    /// <summary>
    /// Takes about 2.5 seconds: a right or wrong particle appears after 1 second, then the question
    /// closes, the score updates, the cell locks and the next turn starts.
    /// </summary>
    IEnumerator ContinueAfterQuestion(bool acierto)
    {
        yield return new WaitForSeconds(1f);

        // The particle appears 2.5 units above and 0.6 units along z from the character, using the
        // good particle's rotation for both outcomes.
        Vector3 p = characters[ChallengeModeData.instance.player.idCharacter - 1].position + new Vector3(0.0f, 2.5f, 0.6f);
        Instantiate(acierto ? goodParticle : badParticle, p, goodParticle.transform.rotation);

        yield return new WaitForSeconds(1.5f);

        // Ocultamos el panel de pregunta y mostramos el HUD
        canvasQuestion.SetActive(false);
        hud.gameObject.SetActive(true);

        //Cómputo final de puntos
        if (acierto)
        {
            // Example: two right normal answers and one right cheese answer give 25 + 25 + 75 =
            // 125.
            score += 25;
            scoreText.text = score.ToString();
            iTween.PunchScale(scoreText.gameObject, new Vector3(0.2f, 0.2f, 0.2f), 2.5f);
        }

        Debug.Log("SOLICITO EL BLOQUEO DE LA CASILLA: " + ChallengeModeData.instance.player.casillaActual);
        LockBox(ChallengeModeData.instance.player.casillaActual, acierto);

        // The next turn starts even if the cell just locked was the last one, since the lock
        // result is not checked here.
        PlayTurn();
    }

    /// <summary>
    /// Locks the named cell. It sets its type to "Locked", gives it the good or bad locked
    /// material, moves it to layer 11 and counts it in the shared static counter.
    /// </summary>
    private bool LockBox(string box, bool acierto)
    {
        // A cell named Casilla_0 is never locked or counted, so ending a turn there leaves it as
        // it is.
        if (!box.Equals("Casilla_0"))
        {
            // The counter is not checked against the cell's prior state, so locking the same name
            // twice counts it twice.
            lockedCells++;
            GameObject b = casillas.Find(box).gameObject;
            b.GetComponent<Casilla>().boxType = "Locked";
            b.GetComponent<Renderer>().material = acierto ? lockedGoodBox : lockedBadBox;
            b.layer = 11;
        }

        // Returns true once 146 or more cells are counted as locked.
        return lockedCells >= 146;
    }

    private bool AllCellsLocked()
    {
        return lockedCells >= 146;
    }



    /// <summary>
    /// Same as DoQuestion but for the cheese canvas, which receives the subtype through
    /// DoChesseQuestion.
    /// </summary>
    private void DoChesseQuestion(string boxSubType)
    {
        if (!timeOver)
        {
            canvasChesseQuestion.SetActive(true);
            canvasChesseQuestion.SendMessage("DoChesseQuestion", boxSubType);
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", true);
            faceAnim.Think();
        }
    }

    /// <summary>
    /// Cheese answer entry point. It works like animateAnswerCharacter but uses the cheese triggers
    /// and face, and it records elapsed play time with the stat.
    /// </summary>
    public void animateChesseAnswerCharacter(bool acierto, string boxSubType)
    {
        if (!timeOver)
        {
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetTrigger(acierto ? "Right_chesse_answer" : "Wrong_chesse_answer");
            characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", false);

            if (acierto)
                faceAnim.Right_cheese_answer();
            else
                faceAnim.Wrong_cheese_answer();

            if (acierto)
                AudioManager.instance.PlayFxRightAnswer();
            else
                AudioManager.instance.PlayFxWrongAnswer();

            AudioManager.instance.StopFxClock();

            //Actualizar contador de stats
            myStatsManager.SetStatCheese(boxSubType, acierto, ChallengeModeData.instance.gameTimeLimit - timeRemaining);

            // The cheese stat gets seconds elapsed as gameTimeLimit minus timeRemaining. A
            // 600-second limit with 450 left records 150.
            StartCoroutine(ContinueAfterChesseQuestion(acierto, boxSubType));
        }
    }

    /// <summary>
    /// After 1.5 seconds a right answer spawns cheese particles tinted for the subject. The canvas
    /// closes after 1 more second on a right answer, 2 on a wrong one. A right answer then fills
    /// the HUD slot, updates quesitos and adds 75. After 1.2 seconds more the cell locks and the
    /// next turn starts.
    /// </summary>
    IEnumerator ContinueAfterChesseQuestion(bool acierto, string boxSubType)
    {
        yield return new WaitForSeconds(1.5f);

        if (acierto)
        {
            Color col = new Color();
            // "Fisica$" shares the Fisica colour, so biology-marked cells still tint as Fisica.
            // Any other subtype leaves col at its default of all zeros.
            switch (boxSubType)
            {
                case "Matematicas": col = new Color(255 / 255.0f, 0 / 255.0f, 0 / 255.0f, 255 / 255.0f); break;
                case "Fisica":
                case "Fisica$": col = new Color(0 / 255.0f, 255 / 255.0f, 0 / 255.0f, 255 / 255.0f); break;
                case "Geografia": col = new Color(0 / 255.0f, 0 / 255.0f, 255 / 255.0f, 255 / 255.0f); break;
                case "Literatura": col = new Color(219 / 255.0f, 122 / 255.0f, 47 / 255.0f, 255 / 255.0f); break;
                case "Cultura": col = new Color(255 / 255.0f, 84 / 255.0f, 255 / 255.0f, 255 / 255.0f); break;
                case "Electricidad": col = new Color(255 / 255.0f, 255 / 255.0f, 0 / 255.0f, 255 / 255.0f); break;
            }
            Vector3 p = characters[ChallengeModeData.instance.player.idCharacter - 1].position + new Vector3(0.1f, 1.3f, 0.4f);
            GameObject singleParticle = Instantiate(chesseParticles, p, chesseParticles.transform.rotation);
            ParticleSystem[] particles = singleParticle.GetComponentsInChildren<ParticleSystem>();

            // Each child system except "CFXM4 Mid Circle" takes the subject's RGB but keeps its
            // own alpha.
            foreach (ParticleSystem particle in particles)
            {
                if (particle.name != "CFXM4 Mid Circle")
                    particle.startColor = new Color(col.r, col.g, col.b, particle.startColor.a);
            }
        }

        yield return new WaitForSeconds(acierto ? 1 : 2); //Esperamos

        // Ocultamos el panel de pregunta y mostramos el HUD
        canvasChesseQuestion.SetActive(false);
        hud.gameObject.SetActive(true);

        //Si aciertas te llevas el quesito como premio
        if (acierto)
        {
            Debug.Log("TENGO QUE ANIMAR EL QUESITO " + boxSubType + " DEL JUGADOR " + ChallengeModeData.instance.player.name);
            //Tengo q mirar cual es el quesito que acaba de conseguir (para ello necesito saber la categoría en la cual se lo han dado)
            int hudCheeseNum = 0;

            // Slot order must match the Quesito0 to Quesito5 HUD images and the quesitos
            // characters. A subtype not listed falls back to slot 0.
            switch (boxSubType)
            {
                case "Matematicas": hudCheeseNum = 0; break;
                case "Fisica":
                case "Fisica$": hudCheeseNum = 1; break;
                case "Geografia": hudCheeseNum = 2; break;
                case "Literatura": hudCheeseNum = 3; break;
                case "Cultura": hudCheeseNum = 4; break;
                case "Electricidad": hudCheeseNum = 5; break;
            }

            GameObject hudCheese = hud.Find("Ficha1/Quesito" + hudCheeseNum).gameObject;
            hudCheese.GetComponent<Image>().enabled = true;
            iTween.PunchScale(hudCheese, new Vector3(9.0f, 9.0f, 9.0f), 2.5f);

            //Cambiamos quesito del jugador
            StringBuilder s = new StringBuilder(ChallengeModeData.instance.player.quesitos); //Strings are immutable, so we need this to work with it
            // Marks the won slot. With "000000" and Geografia, the string becomes "001000";
            // winning the same slot again leaves it unchanged. An index past the string's end
            // throws.
            s[hudCheeseNum] = '1';
            // Written back to the shared player data, so SetUpGame shows the same slots the next
            // time it runs.
            ChallengeModeData.instance.player.quesitos = s.ToString();

            //Si son todos 1 significa que ha conseguido el esquema para acabar el juego
            if (!ChallengeModeData.instance.player.quesitos.Contains("0"))
            {
                // Casa_ON lights once the last "0" becomes "1", the same check SetUpGame uses on
                // load.
                GameObject hudKey = hud.Find("Ficha1/Casa_ON").gameObject;
                hudKey.GetComponent<Image>().enabled = true;
                iTween.PunchScale(hudKey, new Vector3(4.0f, 4.0f, 4.0f), 2.5f);
            }

            //Computo de puntos extra
            score += 75;
            // Unlike normal questions, the 75 points are added only after the quesito update and
            // the HUD punch.
            scoreText.text = score.ToString();
            iTween.PunchScale(scoreText.gameObject, new Vector3(0.2f, 0.2f, 0.2f), 2.5f);
            AudioManager.instance.PlayFxCheese();
        }

        yield return new WaitForSeconds(1.2f);

        // A cheese cell locks with the good or bad material whether or not the quesito was won.
        LockBox(ChallengeModeData.instance.player.casillaActual, acierto);
        PlayTurn();
    }

    /// <summary>
    /// Hides the HUD and shows the question selector.
    /// </summary>
    void QuestionSelector()
    {
        hud.gameObject.SetActive(false);
        questionSelector.SetActive(true);
    }

    /// <summary>
    /// Asks the round question that matches roundQuestions. Values 1 to 6 map to the six subjects
    /// in quesito slot order; any other value sends an empty subject.
    /// </summary>
    void QuestionsRound()
    {
        print("pregunta round");
        hud.gameObject.SetActive(false);
        canvasQuestionsRound.SetActive(true);

        string questionMatter = "";
        switch (roundQuestions)
        {
            case 1: questionMatter = "Matematicas"; break;
            case 2: questionMatter = "Fisica"; break;
            case 3: questionMatter = "Geografia"; break;
            case 4: questionMatter = "Literatura"; break;
            case 5: questionMatter = "Cultura"; break;
            case 6: questionMatter = "Electricidad"; break;
        }

        // Round questions go through the round canvas's own DoQuestion, not the normal question
        // canvas.
        canvasQuestionsRound.SendMessage("DoQuestion", questionMatter);
        characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", true);
        faceAnim.Think();
    }

    /// <summary>
    /// Round answer entry point. Unlike the other handlers it runs even after timeOver, then
    /// records the stat and moves the round on.
    /// </summary>
    public void animateRoundAnswerCharacter(bool acierto, string boxType)
    {
        print("paso " + acierto);
        //El personaje animara final de la pregunta
        print("animateRoundAnswerCharacter");
        characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetTrigger(acierto ? "Right_answer" : "Wrong_answer");
        characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", false);

        if (acierto)
            faceAnim.Right_answer();
        else
            faceAnim.Wrong_answer();

        if (acierto)
            AudioManager.instance.PlayFxRightAnswer();
        else
            AudioManager.instance.PlayFxWrongAnswer();

        AudioManager.instance.StopFxClock();

        //Actualizar contador de stats
        myStatsManager.SetStat(boxType, acierto);

        // false means the normal round path: particle, advance and then the next question or the
        // end panel.
        StartCoroutine(ContinueAfterRoundQuestion(acierto, false));
    }

    /// <summary>
    /// In forced mode it closes every canvas and plays the video. Otherwise it shows the result
    /// particle and advances the round count, asking the next question after 1.5 seconds until six
    /// have been asked. After that it opens the end panel.
    /// </summary>
    IEnumerator ContinueAfterRoundQuestion(bool acierto, bool forced)
    {
        print("ContinueAfterRoundQuestion " + forced);
        // Hides the time-over panel first, so the forced path can run even while that panel is
        // open.
        panelTimeOver.SetActive(false);
        yield return new WaitForSeconds(1f);

        if (forced)
        {
            Debug.Log("forzada MOSTRAR INFOGRAFÍA");
            hud.gameObject.SetActive(false);
            challengeOptionsManager.HideOptionsHUD();
            canvasQuestionsRound.SetActive(false);
            canvasQuestion.SetActive(false); // desactivamos la pregunta si estaba activa
            canvasChesseQuestion.SetActive(false); // desactivamos la pregunta queso si estaba activa
            questionSelector.SetActive(false);
            canvasQuestionsRound.SetActive(false); // desactivamos la pregunta ronda si estaba activa
            canvasLastQuestion.SetActive(false);
            conuntDownPanel.SetActive(false);
            print("intento mostrar video " + movieManager);
            // The video coroutine runs on this component, so stopping or disabling this object
            // stops it too.
            StartCoroutine(movieManager.PlayVideo());
        }
        else
        {
            Vector3 p = characters[ChallengeModeData.instance.player.idCharacter - 1].position + new Vector3(0.0f, 2.5f, 0.6f);
            Instantiate(acierto ? goodParticle : badParticle, p, goodParticle.transform.rotation);



            // Advanced after every answer, right or wrong. After the sixth answer it becomes 7,
            // which ends the round.
            roundQuestions++;

            // roundAciertos only counts right round answers; it is not added to the score.
            if (acierto)
                roundAciertos++;

            if (roundQuestions <= NUM_QUESTIONS)
            {
                yield return new WaitForSeconds(1.5f); //Esperamos
                QuestionsRound();
            }
            else
            {
                // With the clock still above zero, the panel shows the completion text.
                ShowTimeOverPanel();
            }
        }

    }

    /// <summary>
    /// Opens the last-question canvas, which receives DoLastQuestion with no argument. It does not
    /// check timeOver.
    /// </summary>
    public void DoLastQuestion()
    {

        canvasLastQuestion.SetActive(true);
        canvasLastQuestion.SendMessage("DoLastQuestion");
        characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", true);
        faceAnim.Think();
    }

    /// <summary>
    /// Uses the cheese-style animations for the last answer and stores the result in the static
    /// flag before the end screen is requested.
    /// </summary>
    public void animateLastAnswerCharacter(bool acierto)
    {
        characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetTrigger(acierto ? "Right_chesse_answer" : "Wrong_chesse_answer");
        characters[ChallengeModeData.instance.player.idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", false);

        if (acierto)
            faceAnim.Right_cheese_answer();
        else
            faceAnim.Wrong_cheese_answer();

        if (acierto)
            AudioManager.instance.PlayFxRightAnswer();
        else
            AudioManager.instance.PlayFxWrongAnswer();

        AudioManager.instance.StopFxClock();

        LAST_QUESTION_RIGHT = acierto;

        // The end screen is requested only after the delay in ContinueAfterLastQuestion.
        StartCoroutine(ContinueAfterLastQuestion(acierto));
    }

    /// <summary>
    /// Waits 2.5 seconds after a right answer or 3.5 after a wrong one, closes the canvas, adds 100
    /// points when right, and always sends ShowEndChallengeMode.
    /// </summary>
    IEnumerator ContinueAfterLastQuestion(bool acierto)
    {
        yield return new WaitForSeconds(acierto ? 2.5f : 3.5f);

        // Ocultamos el panel de pregunta y mostramos el HUD
        canvasLastQuestion.SetActive(false);

        if (acierto)
        {
            //Computo de puntos extra
            score += 100;
            // The score text is updated without the punch animation, since the end screen follows
            // right away.
            scoreText.text = score.ToString();

            SendMessage("ShowEndChallengeMode", characters[ChallengeModeData.instance.player.idCharacter - 1]);
        }
        else
        {
            SendMessage("ShowEndChallengeMode", characters[ChallengeModeData.instance.player.idCharacter - 1]);
        }
    }

    /// <summary>
    /// Dims the ambient light from 0.67 toward black in steps every 0.01 seconds. It stops at or
    /// below zero, or as soon as restoringLight is set.
    /// </summary>
    IEnumerator LightsOff()
    {
        float colorValue = 0.67f;
        // Mobile players step twice as fast. At 0.04 the loop takes 17 steps and ends at about
        // -0.01; at 0.02 it takes 34 steps and ends at the same value.
        float decrementoLuz = (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) ? 0.04f : 0.02f;
        while (colorValue > 0 && !restoringLight)
        {
            colorValue -= decrementoLuz;
            RenderSettings.ambientLight = new Color(colorValue, colorValue, colorValue);
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Raises ambient light from its current red value up to 0.67 in the same step sizes LightsOff
    /// uses. It holds restoringLight for the whole climb so a running LightsOff stops.
    /// </summary>
    IEnumerator RestoreLights(bool iluminatePlayer)
    {
        restoringLight = true;
        if (iluminatePlayer)
            GameObject.FindWithTag("PlayerLights").GetComponent<Animator>().Play("PlayerLight_OFF");

        float colorValueDesired = 0.67f;
        float incrementoLuz = (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) ? 0.04f : 0.02f;
        // Starts from the red channel only, since both light coroutines always set all three
        // channels equal.
        float colorValue = RenderSettings.ambientLight.r;
        // The last step can go slightly past 0.67. Starting from -0.01 at 0.02 per step, it takes
        // 34 steps.
        while (colorValue < colorValueDesired)
        {
            colorValue += incrementoLuz;
            RenderSettings.ambientLight = new Color(colorValue, colorValue, colorValue);
            yield return new WaitForSeconds(0.01f);
        }

        // Clearing the flag lets a later LightsOff dim the scene again.
        restoringLight = false;
    }

    /// <summary>
    /// Shows the retry message for about 1.5 seconds, then asks the same round question again,
    /// because roundQuestions is not advanced here.
    /// </summary>
    IEnumerator RetryRound()
    {
        yield return new WaitForSeconds(0.6f);
        retryMessage.SetActive(true);
        iTween.PunchScale(retryMessage, new Vector3(0.25f, 0.25f, 0.25f), 1.1f);
        yield return new WaitForSeconds(1.5f);
        retryMessage.SetActive(false);
        QuestionsRound();
    }

    /// <summary>
    /// Closes every question canvas, the HUD, the options HUD and the countdown before starting the
    /// video, so nothing interactive stays on top of it.
    /// </summary>
    private void LaunchInfographic()
    {
        Debug.Log("ShowInfo MOSTRAR INFOGRAFÍA");
        hud.gameObject.SetActive(false);
        challengeOptionsManager.HideOptionsHUD();
        canvasQuestionsRound.SetActive(false);
        canvasQuestion.SetActive(false); // desactivamos la pregunta si estaba activa
        canvasChesseQuestion.SetActive(false); // desactivamos la pregunta queso si estaba activa
        questionSelector.SetActive(false);
        canvasQuestionsRound.SetActive(false); // desactivamos la pregunta ronda si estaba activa
        canvasLastQuestion.SetActive(false);
        conuntDownPanel.SetActive(false);

        // The video coroutine is started on this component, so it runs only while this object is
        // active.
        StartCoroutine(movieManager.PlayVideo());
    }
}
