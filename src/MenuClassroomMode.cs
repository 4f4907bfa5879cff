/*
 * Drives the three-step setup menu for classroom mode: choosing the game settings, a map, and then
 * each player's character, name and turn order. The first screen shares its state with the
 * ClassroomModeData singleton, and the cell limits follow the number of selected questions and
 * players. The character screens move 3D models between parents and hand the chosen name and
 * character id into the players array one slot at a time. A dice roll then sets the turn order
 * before the scene change. Start or Init must run before the handlers, because they fetch the XML
 * manager and prepare the steppers and the data arrays.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuClassroomMode : MonoBehaviour
{
    public GameObject mainCamera;
    public GameObject classroomCamera;
    public GameObject mainMenu;

    public GameObject menuClassroomMode1;
    public Button continueButton;

    public Button[] numPlayersButtons;
    public Sprite numPlayersOff;
    public Sprite numPlayersOn;

    public Sprite mapOn;
    public Sprite mapOff;

    public Text questionsTime;
    public Button lessTime;
    public Button moreTime;

    public Text cellsText;
    public Text cellsMaxText;
    public Text cellsMinText;
    public Button lessCells;
    public Button moreCells;
    /// <summary>
    /// Not read by any method shown here.
    /// </summary>
    int preguntasTotal = 1500;
    int cellsMax;
    int cellsMin;

    /// <summary>
    /// Count of selected topics for each course index, raised and lowered by _SwitchQuestions and
    /// read by _StartGame. _StartGame reads indexes 0 to 3, so the array needs at least four
    /// entries.
    /// </summary>
    public int[] numTemasCursos;

    public Button[] coursesButtons;
    public Color[] coursesColors;

    public Image backgroundPanel;

    public GameObject buttons_asignaturas;
    public GameObject buttons_comunes;

    public Transform scrollViews;

    public Text questionsSelectedText;
    /// <summary>
    /// Running total of questions in every selected topic and pool, added to or taken from as
    /// toggles change.
    /// </summary>
    int preguntasEscogidas = 0;
    /// <summary>
    /// Lowest allowed seconds per question for the current number of players: 10, 20 or 30.
    /// </summary>
    int minTime = 10;

    XMLParseManager myXML;

    public LessPlusPanelController numOfPlayers;
    public LessPlusPanelController numOfCells;
    public LessPlusPanelController timePerRound;

    public Sprite spriteLCourseOn, spriteLCourseOff,
    spriteCourseOn, spriteCourseOff,
    spriteRCourseOn, spriteRCourseOff,
    spriteMathOn, spriteMathOff,
    spriteLanguageOn, spriteLanguageOff,
    spriteLiterOn, spriteLiterOff,
    spriteBioOn, spriteBioOff,
    spriteCultureOn, spriteCultureOff,
    spriteREEOn, spriteREEOff;

    public Button btnMath, btnLang, btnLiter, btnBio, btnCulture, btnREE;

    public Button[] subjectButtons;

    public Color subjectOn;
    public Color subjectOff;

    public GameObject physicButton;
    public GameObject bioButton;

    public static bool SHOW_BIO;
    /// <summary>
    /// Randomizes each tagged player's animation speed between 0.95 and 1.15 so the idle animations
    /// fall out of step with one another.
    /// </summary>
    private void Start()
    {
        foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player"))
        {
            p.GetComponent<Animator>().speed = Random.Range(0.95f, 1.15f);
        }

        // Both cell limits start at 0. UpdateMaxCells also sets the stepper to 0 and reads it back
        // into cells, so Continue stays disabled until some questions are selected.
        UpdateMinCells(0);
        UpdateMaxCells(0);
        cellsText.text = ClassroomModeData.instance.cells.ToString() + " casillas";
        myXML = GameObject.FindWithTag("XML").GetComponent<XMLParseManager>();

        // Created here so that _StartGame can fill one flag for each of four courses.
        ClassroomModeData.instance.cursosSeleccionados = new bool[4];

        numOfPlayers.Intialize();
        numOfCells.Intialize();
        timePerRound.Intialize();
        // InitNumPlayers runs before InitMoreTime. Its time changes are then replaced by the time
        // stepper's value.
        InitNumPlayers();
        InitMoreTime();

        DeselectSubjects();
        // The subject buttons stay hidden until a course is picked in _SelectCourse.
        buttons_asignaturas.SetActive(false);

        physicButton.SetActive(true);
        bioButton.SetActive(false);
    }

    /// <summary>
    /// Repeats the Start setup so the menu can be reset without reloading. Unlike Start, it leaves
    /// buttons_asignaturas as it is.
    /// </summary>
    public void Init()
    {
        foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player"))
        {
            p.GetComponent<Animator>().speed = Random.Range(0.95f, 1.15f);
        }

        UpdateMinCells(0);
        UpdateMaxCells(0);
        cellsText.text = ClassroomModeData.instance.cells.ToString() + " casillas";
        myXML = GameObject.FindWithTag("XML").GetComponent<XMLParseManager>();

        ClassroomModeData.instance.cursosSeleccionados = new bool[4];

        numOfPlayers.Intialize();
        numOfCells.Intialize();
        timePerRound.Intialize();
        InitNumPlayers();
        InitMoreTime();

        DeselectSubjects();
        physicButton.SetActive(true);
        bioButton.SetActive(false);
    }


    /// <summary>
    /// Forwards the players stepper value to _SelectNumPlayers, which expects a value from 2 upward
    /// because it indexes numPlayersButtons with n - 2.
    /// </summary>
    public void SetNumOfPlayerByButton()
    {
        _SelectNumPlayers((int)numOfPlayers.value);
        print("numero de jugadores " + ((int)numOfPlayers.value).ToString());
    }

    /// <summary>
    /// Continue is enabled only when both the player count and the cell count are non-zero. When
    /// enabled, its scale is reset before the punch animation, so repeated punches start from
    /// normal size.
    /// </summary>
    void CheckIfCanContinue()
    {
        continueButton.interactable = ClassroomModeData.instance.numPlayers != 0 && ClassroomModeData.instance.cells!=0;

        if (continueButton.interactable)
        {
            continueButton.GetComponent<RectTransform>().localScale = Vector3.one;
            iTweenEvent.GetEvent(continueButton.gameObject, "PunchArrow").Play();
        }
    }

    /// <summary>
    /// 
    /// NAVEGACION
    /// 
    /// </summary>

    public void _Back()
    {
        // Ignored while a scene transition is running. Otherwise it stops the arrow animation,
        // destroys the XML manager's object and loads the main menu scene.
        if (!Transition.instance.inTransition)
        {
            iTweenEvent.GetEvent(continueButton.gameObject, "PunchArrow").Stop();
            continueButton.GetComponent<RectTransform>().localScale = Vector3.one;

            AudioManager.instance.PlayFxButton();

            Destroy(myXML.gameObject);

            Application.LoadLevel("0_Menu");

        }
    }

    /// <summary>
    /// Returns to the main menu inside the same scene. It clears the player count and button
    /// sprites and disables Continue, then sends RestoreMode to the components on this object.
    /// </summary>
    void BackToMain()
    {


        menuClassroomMode1.SetActive(false);

        mainCamera.SetActive(true);
        classroomCamera.SetActive(false);

        foreach (Button b in numPlayersButtons)
        {
            b.image.sprite = numPlayersOff;
        }

        ClassroomModeData.instance.numPlayers = 0;

        continueButton.interactable = false;


        mainMenu.SetActive(true);
        Transition.instance.Fade("FadeIN", null, "");
        SendMessage("RestoreMode");
    }

    public void _Continue()
    {

        // Leaves the map screen for the first character selection. The character models move to x
        // = 1000, where the classroom camera is placed a few lines below.
        menuClassroomMode1Map.SetActive(false);

        //pasamos a la pantalla de seleccion de personaje

        menuClassroomMode2.SetActive(true);

        characters.position = new Vector3(1000, 0, 0);
        SetCharacterSelectScreen(0);

        AudioManager.instance.PlayFxButton();

        // Lets Update start handling clicks on the character hexes.
        enableRaycasts = true;


        // Prepares the players array for the chosen count. SetCharacterSelectScreen and the turn
        // screens index into that array.
        ClassroomModeData.instance.SetPlayers(ClassroomModeData.instance.numPlayers);

        AudioManager.instance.PlayFxButton();

        classroomCamera.transform.position = new Vector3(1000, 1, -12);
        classroomCamera.transform.eulerAngles = Vector3.zero;

        // The board is capped at 48 cells here, the same cap ChangeCellsLimits puts on the
        // computed maximum.
        if(ClassroomModeData.instance.cells > 48)
        {
            ClassroomModeData.instance.cells = 48;
        }
        startGameButton.gameObject.SetActive(false);

    }

    /// <summary>
    /// Starts with two players. For two players the time is raised by 10 and then lowered by 10 in
    /// _LessTime, so the net value is unchanged, but the time buttons and label are refreshed
    /// against the new minimum. For example, 30 becomes 40 and then 30 again.
    /// </summary>
    public void InitNumPlayers()
    {
        print("inicioooooooooooooo players" );
        int players = 2;
        foreach (Button b in numPlayersButtons)
        {
            b.image.sprite = numPlayersOff;
        }
        numPlayersButtons[(players) - 2].image.sprite = numPlayersOn;

        ClassroomModeData.instance.numPlayers = players;

        CheckIfCanContinue();
        switch (players)
        {
            case 5:
            case 6:
                minTime = 30;

                // With five or six players, a time at or below 30 is set to 40 and then stepped
                // down to 30. A higher time is left as it is and the label is not refreshed.
                if(ClassroomModeData.instance.questionsTime <= minTime)
                {
                    ClassroomModeData.instance.questionsTime = 40;
                    _LessTime();
                }
                break;

            case 3:
            case 4:
                minTime = 20;
                ClassroomModeData.instance.questionsTime += 10;
                _LessTime();
                break;

            case 2:
                minTime = 10;
                ClassroomModeData.instance.questionsTime += 10;
                _LessTime();
                break;
        }
        timePerRound.SetMinValue(minTime);


        print("a ChangeCellsLimits");
        // Recomputes the cell limits, since the maximum depends on the player count.
        ChangeCellsLimits(preguntasEscogidas);
    }

    public void _SelectNumPlayers(int n)
    {
        foreach (Button b in numPlayersButtons)
        {
            b.image.sprite = numPlayersOff;
        }
        // Button index is n - 2, so button 0 stands for two players.
        numPlayersButtons[(n) - 2].image.sprite = numPlayersOn;

        ClassroomModeData.instance.numPlayers = n;

        CheckIfCanContinue();

        AudioManager.instance.PlayFxButton();

        switch (n)
        {
            case 5:
            case 6:
                minTime = 30;

                if (ClassroomModeData.instance.questionsTime <= minTime)
                {
                    ClassroomModeData.instance.questionsTime = 40;
                    _LessTime();
                }
                break;

            case 3:
            case 4:
                minTime = 20;
                ClassroomModeData.instance.questionsTime += 10;
                _LessTime();
                break;

            case 2:
                minTime = 10;
                ClassroomModeData.instance.questionsTime += 10;
                _LessTime();
                break;
        }
        timePerRound.SetMinValue(minTime);
        print("b ChangeCellsLimits");
        ChangeCellsLimits(preguntasEscogidas);
    }

    /// <summary>
    /// Steps the time down by 10 only while it is above minTime. The less button is disabled at
    /// minTime and the more button at 150. The label is refreshed even when nothing changes.
    /// </summary>
    public void _LessTime()
    {
        if(ClassroomModeData.instance.questionsTime > minTime)
        {
            ClassroomModeData.instance.questionsTime -= 10;
            lessTime.interactable = ClassroomModeData.instance.questionsTime == minTime ? false : true;
            moreTime.interactable = ClassroomModeData.instance.questionsTime == 150 ? false : true;
            lessTime.GetComponent<Animator>().enabled = ClassroomModeData.instance.questionsTime == minTime ? false : true;
            moreTime.GetComponent<Animator>().enabled = ClassroomModeData.instance.questionsTime == 150 ? false : true;
        }

        questionsTime.text = ClassroomModeData.instance.questionsTime.ToString() + "s";
    }

    public void InitMoreTime()
    {
        ClassroomModeData.instance.questionsTime = (int)timePerRound.value;
    }

    public void _MoreTime()
    {
        // The time is taken from the stepper value, which can't go below minTime.
        ClassroomModeData.instance.questionsTime = (int)timePerRound.value;

        AudioManager.instance.PlayFxButton();


        print("time " + ClassroomModeData.instance.questionsTime.ToString());

    }

    /// <summary>
    /// Sets the lower cell limit on both the label and the stepper. It then copies the stepper's
    /// value into cells, so any clamping the stepper does is carried over.
    /// </summary>
    void UpdateMinCells(int c)
    {

        Debug.Log("Actualizo min cells " + c);
        cellsMin = c;
        cellsMinText.text = "Mín: " + cellsMin.ToString();

        // Computed from cells before the stepper is updated, so it reflects the old cell count.
        lessCells.interactable = ClassroomModeData.instance.cells > c ? true : false;

        numOfCells.SetMinValue(c);

        SetNumOfCells();

    }

    /// <summary>
    /// Raising or lowering the maximum also moves the stepper and cells to that maximum. Each
    /// change of limits therefore resets the board size to the largest allowed.
    /// </summary>
    void UpdateMaxCells(int c)
    {
        print("actualizo max cells " + c);
        cellsMax = c;

        numOfCells.SetMaxValue(c);

        SetNumOfCells(c);
    }

    /// <summary>
    /// Steps cells down by one inside the cellsMin to cellsMax range and disables each button at
    /// its limit. Only _MoreCells plays the sound inside its range check. _LessCells plays it on
    /// every press.
    /// </summary>
    public void _LessCells()
    {
        if (ClassroomModeData.instance.cells > cellsMin)
        {
            ClassroomModeData.instance.cells -= 1;
            cellsText.text = ClassroomModeData.instance.cells.ToString() + " casillas";
            lessCells.interactable = ClassroomModeData.instance.cells == cellsMin ? false : true;
            moreCells.interactable = ClassroomModeData.instance.cells == cellsMax ? false : true;
            lessCells.GetComponent<Animator>().enabled = ClassroomModeData.instance.cells == cellsMin ? false : true;
            moreCells.GetComponent<Animator>().enabled = ClassroomModeData.instance.cells == cellsMax ? false : true;
        }

        AudioManager.instance.PlayFxButton();
    }

    public void _MoreCells()
    {
        if (ClassroomModeData.instance.cells < cellsMax)
        {
            ClassroomModeData.instance.cells += 1;
            cellsText.text = ClassroomModeData.instance.cells.ToString() + " casillas";
            lessCells.interactable = ClassroomModeData.instance.cells == cellsMin ? false : true;
            moreCells.interactable = ClassroomModeData.instance.cells == cellsMax ? false : true;
            lessCells.GetComponent<Animator>().enabled = ClassroomModeData.instance.cells == cellsMin ? false : true;
            moreCells.GetComponent<Animator>().enabled = ClassroomModeData.instance.cells == cellsMax ? false : true;

            AudioManager.instance.PlayFxButton();
        }

    }

    /// <summary>
    /// Pushes a value into the stepper, then reads the stepper back into ClassroomModeData.cells
    /// through the overload below.
    /// </summary>
    public void SetNumOfCells(int value)
    {
        
        print("SetNumOfCells " + value);
        numOfCells.SetValue(value);

        SetNumOfCells();
    }

    public void SetNumOfCells()
    {
        print("dentro SetNumOfCells");
        ClassroomModeData.instance.cells = (int)numOfCells.value;
    }

    int selectedCourse;

    /// <summary>
    /// Highlights course n, using the left-end or right-end sprite for the first or last button and
    /// the middle sprite for all others. Course 4 shows the common question buttons. Every other
    /// course shows the subject buttons and the info text.
    /// </summary>
    public void _SelectCourse(int n)
    {
        buttons_asignaturas.SetActive(true);

        //quitamos la seleccion de cursos
        int i = 0;
        foreach (Button b in coursesButtons)
        {
            if (i == 0)
            {
                b.image.sprite = spriteLCourseOff;
            }
            else if (i == coursesButtons.Length - 1)
            {
                b.image.sprite = spriteRCourseOff;
            }
            else
            {
                b.image.sprite = spriteCourseOff;
            }
            i++;
        }

        //seleccionamos el curso
        if (n == 0)
        {
            coursesButtons[(n)].image.sprite = spriteLCourseOn;
        }
        else if (n == coursesButtons.Length - 1)
        {
            coursesButtons[(n)].image.sprite = spriteRCourseOn;
        }
        else
        {
            coursesButtons[(n)].image.sprite = spriteCourseOn;
        }

        if (n == 4)
        {
            buttons_comunes.SetActive(true);
            buttons_asignaturas.SetActive(false);
        }
        else
        {
            buttons_comunes.SetActive(false);
            buttons_asignaturas.SetActive(true);
            infoText.SetActive(true);


        }

        selectedCourse = n;
        // Closes any topic list left open from the previous course, because _ShowScrollView builds
        // its lookup from selectedCourse.
        if (activeScroll != null)
        {
            activeScroll.SetActive(false);
        }

        DeselectSubjects();

        // The click sound plays only while the classroom camera is active.
        if (classroomCamera.activeSelf)
        {
            AudioManager.instance.PlayFxButton();
        }

        // Course 0 sets SHOW_BIO and swaps the physics button for the biology button. Every other
        // course restores the physics button.
        if (n == 0)
        {

            SHOW_BIO = true;

            physicButton.SetActive(false);
            bioButton.SetActive(true);
        }
        else
        {
            SHOW_BIO = false;

            physicButton.SetActive(true);
            bioButton.SetActive(false);
        }

    }

    GameObject activeScroll;

    /// <summary>
    /// Opens the topic list for the current course and subject, found by the child name
    /// course_subject. Only Fisica and Geografia add "-ing" when their language setting is English.
    /// For example, course 2 with English physics looks up "2_Fisica-ing".
    /// </summary>
    public void _ShowScrollView(string asignatura)
    {
        string fisSufix = MenuManager.FIS_LANG.Equals(MenuManager.Languages.ING) ? "-ing" : "";
        string geoSufix = MenuManager.GEO_LANG.Equals(MenuManager.Languages.ING) ? "-ing" : "";

        print("asignatura " + asignatura + " geoLangSufix " + geoSufix + " val " + selectedCourse + "_" + asignatura + geoSufix);
        if (activeScroll != null)
        {
            activeScroll.SetActive(false);
        }

        if (asignatura.Equals("Fisica"))
        {
            activeScroll = scrollViews.Find(selectedCourse + "_" + asignatura + fisSufix).gameObject;
        }
        else if (asignatura.Equals("Geografia"))
        {
            print("b");
            activeScroll = scrollViews.Find(selectedCourse + "_" + asignatura + geoSufix).gameObject;
        }
        else activeScroll = scrollViews.Find(selectedCourse + "_" + asignatura).gameObject;
        
        activeScroll.SetActive(true);
        // The scrollbar is set to 1 each time a list opens, so every list starts from the same
        // end.
        activeScroll.transform.Find("Scrollbar").GetComponent<Scrollbar>().value = 1;

        infoText.SetActive(false);

        AudioManager.instance.PlayFxButton();
    }

    void DeselectSubjects()
    {
        foreach (Button b in subjectButtons)
        {
            b.image.color = subjectOff;
        }
    }

    /// <summary>
    /// Colours only the pressed button as on. Subject buttons are not tracked by any other state.
    /// </summary>
    public void PressedSubjectButton(Button btn)
    {
        foreach (Button b in subjectButtons)
        {
            b.image.color = subjectOff;
        }

        btn.image.color = subjectOn;
    }

    public GameObject infoText;
    /// <summary>
    /// When set, the question toggles open a preview canvas instead of changing the selection.
    /// </summary>
    bool debugQuestions = false;
    public GameObject canvasDebugQuestions;

    /// <summary>
    /// The toggle name encodes the selection. Its first character is the subject index digit, and
    /// the text from index 2 onward is the topic title. For example, "3_Algebra" means subject 3
    /// and topic "Algebra". The search walks the topics until it finds that title and stops only on
    /// a match, so each toggle name must match a topic of that subject.
    /// </summary>
    public void _SwitchQuestions(Toggle t)
    {
        Debug.Log(debugQuestions + " HE PULSADO: " + t.name + ". Debo acceder al xml para el curso: " + selectedCourse + ", asignatura " + t.name.Substring(0, 1) + " y tema: " + t.name.Substring(2));
        int posTema = 0;

        string asignaturaID = t.name.Substring(0, 1);

        if (!debugQuestions)
        {
            bool found = false;
            while (!found)
            {
                string t_temaReceived = myXML.cursos[selectedCourse].asignaturas[int.Parse(t.name.Substring(0, 1))].temas[posTema].tema;
               
                 // English-flagged subjects are matched against the English topic title instead of
                 // the default one.
                 if (XMLParseManager.IsIngTemaById(asignaturaID))
                {
                    t_temaReceived = myXML.cursos[selectedCourse].asignaturas[int.Parse(t.name.Substring(0, 1))].temas[posTema].temaIng;
                    print("--------------es ingles " + t_temaReceived);
                }

                print("tema " + t_temaReceived + " t.name.Substring(2)" + t.name.Substring(2) + " asignatura " + asignaturaID);
                if (t_temaReceived == t.name.Substring(2))
                {
                    found = true;
                    myXML.cursos[selectedCourse].asignaturas[int.Parse(t.name.Substring(0, 1))].temas[posTema].selected = t.isOn;

                    // Adds the topic's question count when the toggle turns on and subtracts it
                    // when it turns off. The nested assignments inside the conditional expression
                    // come to the same net effect.
                    preguntasEscogidas = t.isOn ? preguntasEscogidas += myXML.cursos[selectedCourse].asignaturas[int.Parse(t.name.Substring(0, 1))].temas[posTema].questions.Count :
                    preguntasEscogidas = preguntasEscogidas -= myXML.cursos[selectedCourse].asignaturas[int.Parse(t.name.Substring(0, 1))].temas[posTema].questions.Count;

                    print("numTemasCursos " + numTemasCursos.Length + " selectedCourse " + selectedCourse);
                    // Tracks how many topics are selected per course, so _StartGame can tell which
                    // courses have any.
                    numTemasCursos[selectedCourse] = t.isOn ? numTemasCursos[selectedCourse] + 1 : numTemasCursos[selectedCourse] - 1;

                }
                else
                {
                    posTema++;
                }

            }
            print("c ChangeCellsLimits " + preguntasEscogidas);
            ChangeCellsLimits(preguntasEscogidas);
        }
        else
        {
            canvasDebugQuestions.SetActive(true);
            bool found = false;
            while (!found)
            {
                XMLParseManager.Tema tema = myXML.cursos[selectedCourse].asignaturas[int.Parse(t.name.Substring(0, 1))].temas[posTema];
                if ((XMLParseManager.IsIngTemaById(asignaturaID) ? tema.temaIng : tema.tema) == t.name.Substring(2))
                {
                    found = true;
                }
                else
                {
                    posTema++;
                }
            }

            canvasDebugQuestions.GetComponent<QuestionsViewer>()._SHOW_CANVAS_DEBUG_QUESTION(selectedCourse, int.Parse(t.name.Substring(0, 1)), posTema);
            // The toggle is set back off so that previewing never counts as selecting.
            t.isOn = false;
        }
        AudioManager.instance.PlayFxButton();
    }

    public void _SWITCH_DEBUG_MODE(Toggle t)
    {
        debugQuestions = t.isOn;
        AudioManager.instance.PlayFxButton();
    }

    public void _CLOSE_DEBUG_CANVAS()
    {
        canvasDebugQuestions.SetActive(false);
        AudioManager.instance.PlayFxButton();
    }
    /// <summary>
    /// Works like _SwitchQuestions for the single culture pool. It sets the data flag and adds or
    /// removes the whole pool's question count.
    /// </summary>
    public void _CultureQuestions(Toggle t)
    {
        if (!debugQuestions)
        {
            ClassroomModeData.instance.cultureQuestionsON = t.isOn;
            preguntasEscogidas = t.isOn ? preguntasEscogidas += myXML.cultureQuestions.Count :
                    preguntasEscogidas = preguntasEscogidas -= myXML.cultureQuestions.Count;

            print("d ChangeCellsLimits");
            ChangeCellsLimits(preguntasEscogidas);
        }
        else
        {
            canvasDebugQuestions.SetActive(true);
            canvasDebugQuestions.GetComponent<QuestionsViewer>()._SHOW_CANVAS_CULTURE_QUESTION();
            t.isOn = false;
        }
        AudioManager.instance.PlayFxButton();
    }

    public void _ElectricityQuestions(Toggle t)
    {
        if (!debugQuestions)
        {
            ClassroomModeData.instance.electricityQuestionsON = t.isOn;
            preguntasEscogidas = t.isOn ? preguntasEscogidas += myXML.electricityQuestions.Count :
                    preguntasEscogidas = preguntasEscogidas -= myXML.electricityQuestions.Count;

            print("e ChangeCellsLimits");
            ChangeCellsLimits(preguntasEscogidas);
        }
        else
        {
            canvasDebugQuestions.SetActive(true);
            canvasDebugQuestions.GetComponent<QuestionsViewer>()._SHOW_CANVAS_ELECTRICITY_QUESTION();
            t.isOn = false;
        }
        AudioManager.instance.PlayFxButton();
    }

    /// <summary>
    /// Actualiza los valores de las casillas para al menos una casilla por cada jugador y la mitad de las casillas con respecto al total
    /// </summary>
    void ChangeCellsLimits(int questions)
    {
        if (cellsMin == 0)
        {
            UpdateMinCells(5);
        }
        if (questions == 0)
        {
            UpdateMinCells(0);
        }

        print("propuesta de max cells players " + ClassroomModeData.instance.numPlayers);
        if (ClassroomModeData.instance.numPlayers > 1)
        {
            // The maximum is half the questions per player. The division is integer division, done
            // before multiplying by 0.5. For example, 120 questions and 4 players give 120 / 4 =
            // 30, then 15. Larger values are capped at 48. A nonzero result below 5 is raised to
            // 5, so 20 questions for 3 players give 6, then 3, then 5. With one player or none,
            // the maximum is left unchanged.
            int maxQuest = Mathf.RoundToInt(((questions/ ClassroomModeData.instance.numPlayers) * 0.5f));
            if (maxQuest > 48)
            {
                maxQuest = 48;
            }

            if(maxQuest < 5 && maxQuest!=0)
            {
                maxQuest = 5;
            }

            print("----------------------------------quiero actualizar" + maxQuest);
            UpdateMaxCells(maxQuest);
        }

        CheckIfCanContinue();

        questionsSelectedText.text = preguntasEscogidas.ToString();

    }

    public Button continueButtonMap;
    public Button[] mapButtons;

    /// <summary>
    /// A mapType of -1 means no map is chosen.
    /// </summary>
    void CheckIfCanContinueMap()
    {
        continueButtonMap.interactable = ClassroomModeData.instance.mapType == -1 ? false : true;

        if (continueButtonMap.interactable)
        {
            continueButtonMap.GetComponent<RectTransform>().localScale = Vector3.one;

            iTweenEvent.GetEvent(continueButtonMap.gameObject, "PunchArrow").Play();
        }
    }

    public void _SelectMap(int n)
    {

        foreach (Button b in mapButtons)
        {
            b.image.sprite = mapOff;
        }
        mapButtons[(n)].image.sprite = mapOn;

        ClassroomModeData.instance.mapType = n;

        AudioManager.instance.PlayFxButton();

        CheckIfCanContinueMap();
        
    }
    /// <summary>
    /// Going back from the map screen clears the map choice to -1 and disables its Continue button,
    /// so a map must be chosen again.
    /// </summary>
    public void _BackToClassroomConfig()
    {
        AudioManager.instance.PlayFxButton();

        menuClassroomMode1Map.SetActive(false);
        menuClassroomMode1.SetActive(true);

        //desactivamos los mapas
        foreach (Button b in mapButtons)
        {
            b.image.sprite = mapOff;
        }

        ClassroomModeData.instance.mapType = -1;

        continueButtonMap.interactable = false;

        iTweenEvent.GetEvent(continueButtonMap.gameObject, "PunchArrow").Stop();
        continueButtonMap.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    public void _ContinueToSelectMap()
    {
        menuClassroomMode1.SetActive(false);
        menuClassroomMode1Map.SetActive(true);

        AudioManager.instance.PlayFxButton();
    }

    public GameObject menuClassroomMode1Map;

    public GameObject menuClassroomMode2;
    public GameObject menuClassroomMode2Name;

    public Transform characters;
    public Transform placeForCharacter;

    public Text playerLabel;

    public Text playerNamePlaceholder;

    public InputField playerName;

    public Button nextCharacterButton;

    public Vector3 cameraPositonPlayerName = new Vector3(1001.63f, 109.97f, -11.49f);
    public Vector3 cameraRotationPlayerName = new Vector3(0, -32.599f, 0);

    /// <summary>
    /// Index of the next player slot to fill, which also counts how many players have finished
    /// choosing.
    /// </summary>
    int charactersSelected = 0;

    /// <summary>
    /// Starts with every hex unlocked: gray, off texture, particles stopped, collider on, layer 0.
    /// Then it marks red and disables the collider of each hex whose character belongs to a player
    /// with a non-null name. A disabled collider is not hit by the raycast in Update. The red
    /// colour is also how Update knows not to reset that hex.
    /// </summary>
    void SetCharacterSelectScreen(int n)
    {
        //reseteamos las imagenes de los placeholders
        playerName.text = "";
        // The placeholder shows the 1-based player number, for example "Jugador 1" for slot 0.
        playerNamePlaceholder.text = "Jugador " + (n+1);

        //activamos los hexagonos de la pantalla de seleccion de personaje
        foreach (MeshCollider m in characters.GetComponentsInChildren<MeshCollider>())
        {
            m.GetComponent<Renderer>().material.color = Color.gray;
            m.transform.Find("Hex").GetComponent<Renderer>().material.mainTexture = hexOff;
            m.transform.Find("Particles").GetComponent<ParticleSystem>().Stop();
            m.enabled = true;


            foreach (Transform x in m.transform.parent.GetComponentsInChildren<Transform>())
            {
                x.gameObject.layer = 0;
            }
        }

        for (int i = 0; i < ClassroomModeData.instance.players.Length; i++)
        {

            if (ClassroomModeData.instance.players[i].name != null)
            {

                Transform character = characters.Find("Character" + ClassroomModeData.instance.players[i].idCharacter).Find("" + ClassroomModeData.instance.players[i].idCharacter);

                character.GetComponent<Renderer>().material.color = Color.red;
                character.transform.Find("Hex").GetComponent<Renderer>().material.mainTexture = hexBlocked;
                character.GetComponent<MeshCollider>().enabled = false;


                foreach (Transform x in character.transform.parent.GetComponentsInChildren<Transform>())
                {
                    x.gameObject.layer = 1;
                }
            }
        }


        nextCharacterButton.interactable = false;
    }

    bool enableRaycasts;

    Ray ray;
    RaycastHit hit;

    public Texture hexOff;
    public Texture hexOn;
    public Texture hexBlocked;

    int idCharacter;

    /// <summary>
    /// Selects a character when the character screen is active. Each hit object must be named with
    /// its integer character id, because the name is parsed straight into idCharacter.
    /// </summary>
    private void Update()
    {
        if (enableRaycasts && menuClassroomMode2.activeSelf)
        {
            if (Input.GetMouseButtonDown(0))
            {
                ray = classroomCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                // The ray reaches 100 units from the classroom camera.
                if (Physics.Raycast(ray, out hit, 100))
                {

                    idCharacter = int.Parse(hit.transform.name);

                    foreach (MeshCollider m in characters.GetComponentsInChildren<MeshCollider>())
                    {
                        // Hexes already taken are red and keep their blocked look. Every other hex
                        // goes back to gray before the new one turns green.
                        if(m.GetComponent<Renderer>().material.color != Color.red)
                        {
                            m.GetComponent<Renderer>().material.color = Color.gray;
                            m.transform.Find("Hex").GetComponent<Renderer>().material.mainTexture = hexOff;
                            m.transform.Find("Particles").GetComponent<ParticleSystem>().Stop();
                        }

                       
                    }

                    hit.transform.GetComponent<Renderer>().material.color = Color.green;
                    hit.transform.Find("Hex").GetComponent<Renderer>().material.mainTexture = hexOn;
                    hit.transform.Find("Particles").GetComponent<ParticleSystem>().Play();

                    
                    //cuando hacemos clic en un personaje lo seleccionamos, activamos el boton siguiente y hacemos que los personajes salten
                    nextCharacterButton.interactable = true;
                    nextCharacterButton.GetComponent<RectTransform>().localScale = Vector3.one;

                    nextCharacterButton.GetComponent<RectTransform>().localScale = Vector3.one;
                    iTweenEvent.GetEvent(nextCharacterButton.gameObject, "PunchArrow").Play();

                    Transform model = hit.transform.parent.Find("Model").GetChild(0);
                    // The celebration trigger name is built from the model's own name, so each
                    // character's animator needs a trigger called "Celeb_" followed by that name.
                    model.GetComponent<Animator>().SetTrigger("Celeb_" + model.name);

                    AudioManager.instance.PlayFxButton();


                    // Keeps the model and its original parent so that _ContinueToPlayerName can
                    // move the model in front of the camera and _ContinueToTurns or _BackTurns can
                    // put it back.
                    characterForName = hit.transform.parent.Find("Model");
                    characterForNameOriginalPos = hit.transform.parent;
                }
            }
        }
    }

    Transform characterForName;
    Transform characterForNameOriginalPos;

    /// <summary>
    /// Needs a character chosen in Update first, because it moves characterForName under
    /// placeForCharacter.
    /// </summary>
    public void _ContinueToPlayerName()
    {
        menuClassroomMode2.SetActive(false);
        menuClassroomMode2Name.SetActive(true);

        classroomCamera.transform.position = cameraPositonPlayerName;
        classroomCamera.transform.eulerAngles = cameraRotationPlayerName;

        characterForName.parent = placeForCharacter;

        characterForName.localPosition = Vector3.zero;
        characterForName.localEulerAngles = Vector3.zero;


        iTweenEvent.GetEvent(nextCharacterButton.gameObject, "PunchArrow").Stop();
        nextCharacterButton.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    /// <summary>
    /// Stores the current player's name and character in the next slot. An empty name becomes
    /// "Jugador" plus the 1-based slot number. A non-null name is what later marks that character
    /// as taken.
    /// </summary>
    public void _ContinueToTurns()
    {
        characterForName.parent = characterForNameOriginalPos;

        characterForName.localPosition = Vector3.zero;
        characterForName.localEulerAngles = Vector3.zero;

        playerName.text = playerName.text == "" ? "Jugador " + (charactersSelected + 1) : playerName.text;

        //grabamos el jugador seleccionado
        ClassroomModeData.instance.players[charactersSelected].name = playerName.text;
        ClassroomModeData.instance.players[charactersSelected].idCharacter = idCharacter;

        classroomCamera.transform.position = new Vector3(1000, 1, -10);


        charactersSelected++;

        // Once every player has chosen, the turn screen opens and the character models move away
        // to x = 1100. Otherwise the selection screen reopens for the next slot, with the
        // characters chosen so far shown as blocked.
        if (charactersSelected == ClassroomModeData.instance.numPlayers)
        {
            classroomCamera.transform.position = new Vector3(1000, 1, -12);
            classroomCamera.transform.eulerAngles = Vector3.zero;


            menuClassroomMode2Name.SetActive(false);
            characters.position = new Vector3(1100, 0, 0);
            menuClassroomMode3.SetActive(true);
            //iniciamos la pantalla de los turnos 

            PlaceCharacters();
        }
        else
        {
            classroomCamera.transform.position = new Vector3(1000, 1, -12);
            classroomCamera.transform.eulerAngles = Vector3.zero;

            menuClassroomMode2Name.SetActive(false);
            menuClassroomMode2.SetActive(true);
            SetCharacterSelectScreen(charactersSelected);
        }

        AudioManager.instance.PlayFxButton();


    }

    /// <summary>
    /// From the name screen, Back only returns the model and shows the selection screen again. From
    /// the selection screen it steps back one slot and clears it. Below slot 0, it goes back to the
    /// map screen instead.
    /// </summary>
    public void _BackTurns()
    {
        if (menuClassroomMode2Name.activeSelf)
        {
            menuClassroomMode2Name.SetActive(false);
            menuClassroomMode2.SetActive(true);

            classroomCamera.transform.position = new Vector3(1000, 1, -12);
            classroomCamera.transform.eulerAngles = Vector3.zero;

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

            if (charactersSelected < 0)
            {
                charactersSelected = 0;
                menuClassroomMode2.SetActive(false);
                characters.position = new Vector3(1100, 0, 0);
                menuClassroomMode1Map.SetActive(true);
            }
            else
            {
                //borramos el objeto previo del array
                ClassroomModeData.instance.players[charactersSelected].name = null;
                ClassroomModeData.instance.players[charactersSelected].idCharacter = 0;

                SetCharacterSelectScreen(charactersSelected);
            }
        }
        AudioManager.instance.PlayFxButton();
    }


    public GameObject menuClassroomMode3;

    public Transform turnsCharacters;
    public Transform helpers;

    public Button throwDicesButton;
    public Button backButton;
    public Button startGameButton;


    /// <summary>
    /// Moves each player's copy of their character from turnsCharacters to the position helper for
    /// the current player count. For example, with 3 players the helper is "3players" and player 1
    /// goes under "Pos1". Each player then gets a dice-scale animation.
    /// </summary>
    void PlaceCharacters()
    {
        Transform helper = helpers.Find(ClassroomModeData.instance.numPlayers + "players");

        for (int i = 1; i <= ClassroomModeData.instance.numPlayers; i++)
        {
            Transform turnCharacter = turnsCharacters.Find("Character" + ClassroomModeData.instance.players[i - 1].idCharacter);
            turnCharacter.parent = helper.Find("Pos" + i);

            turnCharacter.localPosition = Vector3.zero;
            turnCharacter.localEulerAngles = Vector3.zero;

            iTweenEvent.GetEvent(turnCharacter.Find("Dado").gameObject, "DiceScale").Play();
        }

        throwDicesButton.interactable = true;

        throwDicesButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Locks the throw and back buttons and starts the dice animations at slightly different
    /// speeds. The players jump after 0.3 s and the results appear after 0.7 s.
    /// </summary>
    public void _ThrowDices()
    {
        Debug.Log("Lanzar Dados");

        throwDicesButton.interactable = false;
        throwDicesButton.gameObject.SetActive(false);

        backButton.interactable = false;

        Transform helper = helpers.Find(ClassroomModeData.instance.numPlayers + "players");

        for (int i = 1; i <= ClassroomModeData.instance.numPlayers; i++)
        {
            // These paths work only after PlaceCharacters, which puts each character under its Pos
            // child.
            helper.Find("Pos" + i + "/Character" + ClassroomModeData.instance.players[i - 1].idCharacter + "/Dado/Model").GetComponent<Animator>().Play("Dice");
            helper.Find("Pos" + i + "/Character" + ClassroomModeData.instance.players[i - 1].idCharacter + "/Dado/Model").GetComponent<Animator>().speed = Random.Range(0.95f, 1.15f);
            helper.Find("Pos" + i + "/Character" + ClassroomModeData.instance.players[i - 1].idCharacter + "/Dado/Particles2").GetComponentInChildren<ParticleSystem>().Play();
        }

        Invoke("ShowDicesResult", 0.7f);
        Invoke("JumpPlayers", 0.3f);
        AudioManager.instance.PlayFxButton();
    }

    void JumpPlayers()
    {
        foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player"))
        {
            p.GetComponent<Animator>().SetTrigger("Jump");
        }
    }
    /// <summary>
    /// Draws a different die value from 1 to 6 for each player and builds a string of digits, where
    /// the character at index i - 1 belongs to player i. Because the values must differ and come
    /// from six faces, the loop relies on there being no more than six players.
    /// </summary>
    void ShowDicesResult()
    {
        string result = "";
        Transform helper = helpers.Find(ClassroomModeData.instance.numPlayers + "players");

        for (int i = 1; i <= ClassroomModeData.instance.numPlayers; i++)
        {
            helper.Find("Pos" + i + "/Character" + ClassroomModeData.instance.players[i - 1].idCharacter + "/Dado/Model").gameObject.SetActive(false);
            helper.Find("Pos" + i + "/Character" + ClassroomModeData.instance.players[i - 1].idCharacter + "/Dado/Particles").GetComponentInChildren<ParticleSystem>().Play();

            bool stop = false;
            while (!stop)
            {
                int aux = Random.Range(1, 7);
                if (!result.Contains(aux.ToString()))
                {
                    result += aux.ToString();
                    stop = true;
                }
            }

            helper.Find("Pos" + i + "/Character" + ClassroomModeData.instance.players[i - 1].idCharacter + "/Dado/Number").GetComponent<TextMesh>().text = result[i - 1].ToString();
            helper.Find("Pos" + i + "/Character" + ClassroomModeData.instance.players[i - 1].idCharacter + "/Dado/Number").GetComponent<MeshRenderer>().enabled = true;
            iTweenEvent.GetEvent(helper.Find("Pos" + i + "/Character" + ClassroomModeData.instance.players[i - 1].idCharacter + "/Dado/Number").gameObject, "PunchNumber").Play();
        }

        Debug.Log(result);
        int turn = 1;
        // Turns are handed out from the highest die down. For example, the result "425" gives
        // player 3 turn 1, player 1 turn 2 and player 2 turn 3.
        for (int i = 6; i > 0; i--)
        {
            if (result.Contains(i.ToString()))
            {
                ClassroomModeData.instance.players[result.IndexOf(i.ToString())].turn = turn;
                Debug.Log("EL JUGADOR: " + ClassroomModeData.instance.players[result.IndexOf(i.ToString())].name
                    + " TIENE EL TURNO: " + turn);
                turn++;
            }
        }

        startGameButton.gameObject.SetActive(true);
        startGameButton.interactable = true;
    }

    /// <summary>
    /// Returns the turn-screen characters to turnsCharacters and reopens character selection for
    /// the last player. It clears that player's slot so the character becomes free again.
    /// </summary>
    public void _BackToCharactersSelect()
    {
        Transform helper = helpers.Find(ClassroomModeData.instance.numPlayers + "players");
        for (int i = 1; i <= ClassroomModeData.instance.numPlayers; i++)
        {
            Transform turnCharacter = helper.Find("Pos" + i).GetChild(0);
            turnCharacter.parent = turnsCharacters;
            turnCharacter.localPosition = Vector3.zero;
            turnCharacter.localEulerAngles = Vector3.zero;

        }

        menuClassroomMode3.SetActive(false);
        menuClassroomMode2.SetActive(true);

        // Here charactersSelected equals numPlayers, so after the decrement it points at the last
        // filled slot.
        charactersSelected--;

        //borramos el objeto previo del array
        ClassroomModeData.instance.players[charactersSelected].name = null;
        ClassroomModeData.instance.players[charactersSelected].idCharacter = 0;

        SetCharacterSelectScreen(charactersSelected);

        characters.position = new Vector3(1000, 0, 0);

        AudioManager.instance.PlayFxButton();

    }

    public void _StartGame()
    {
        if (!Transition.instance.inTransition)
        {
            Debug.Log("START THE GAME!!!");

            //guardamos los cursos seleccionados
            ClassroomModeData.instance.cursosSeleccionados[0] = numTemasCursos[0] > 0 ? true : false;
            ClassroomModeData.instance.cursosSeleccionados[1] = numTemasCursos[1] > 0 ? true : false;
            ClassroomModeData.instance.cursosSeleccionados[2] = numTemasCursos[2] > 0 ? true : false;
            ClassroomModeData.instance.cursosSeleccionados[3] = numTemasCursos[3] > 0 ? true : false;


            // Passes this object and the method name to the transition, and the fade then loads
            // the classroom scene.
            Transition.instance.Fade("FadeOUT", gameObject, "LoadClassroomModeScene");
            AudioManager.instance.PlayFxButton();

        }        
    }

    void LoadClassroomModeScene()
    {
        Application.LoadLevel("3_ClassroomMode");
    }


    //colores

    private Color courseOff = new Color(0.7f, 0.7f, 0.7f, 1);
    private Color courseOn = new Color(1, 1, 1, 1);
}
