using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Classroom set-up screens of scene 0_Menu, run by MenuClassroomMode on MenuScene.Manager, all below
/// modoAula: Canvas/MenuClassroomMode1 (players, time per question, cells, courses, subjects, topic scroll
/// views, culture and electricity toggles, the debug switch, continue, back), Canvas/MenuClassroomMode1Map,
/// Canvas/CharacterSelect, Canvas/PlayerName, Canvas/TurnsScreen, Canvas/CanvasDebugQuestions (the question
/// viewer) and Stage with the characters to tap and the turn dice.
/// </summary>
public static class MenuClassroomSetup
{
    static readonly string[] Subjects = { "Matematicas", "Fisica", "Geografia", "Literatura" };

    public static void Build()
    {
        MenuClassroomMode m = MenuScene.Manager.AddComponent<MenuClassroomMode>();
        MenuScene.Menu.menuClassroomMode = m;
        m.mainCamera = MenuScene.MainCamera;
        m.classroomCamera = MenuScene.Menu.ClassroomCamera;
        m.mainMenu = MenuScene.MainMenu;
        m.numPlayersOff = Make.Sprite("NumPlayersOff");
        m.numPlayersOn = Make.Sprite("NumPlayersOn");
        m.mapOff = Make.Sprite("MapOff");
        m.mapOn = Make.Sprite("MapOn");
        m.numTemasCursos = new int[4];
        m.subjectOn = Color.white;
        m.subjectOff = Color.gray;
        foreach (string s in new[] { "spriteLCourse", "spriteCourse", "spriteRCourse" })
        {
            Make.Set(m, s + "On", Make.Sprite(s.Substring(6) + "On"));
            Make.Set(m, s + "Off", Make.Sprite(s.Substring(6) + "Off"));
        }
        // As the scene file holds it, a new ClassroomModeData's serialized players array is empty, not null
        // (a copy kept from an earlier load keeps its own).
        foreach (GameObject g in Engine.Roots.Where(r => r.name == "ClassroomModeData"))
        {
            ClassroomModeData data = g.GetComponent<ClassroomModeData>();
            if (data.players == null) data.players = new ClassroomModeData.Player[0];
        }

        Transform root = MenuScene.Menu.modoAula.transform;
        Transform canvas = root.Find("Canvas");
        GameObject first = Make.Ui("MenuClassroomMode1", canvas);
        m.menuClassroomMode1 = first;
        Transform s1 = first.transform;
        Make.Text(s1, "Title", "Modo aula");

        // Players: the less/plus panel and the older one-button-a-count row (2..6), hidden
        m.numOfPlayers = Rigs.LessPlus(s1, "Panel_Players", 2, 6, 1, 2, "", Rigs.Call(m, "SetNumOfPlayerByButton"));
        GameObject row = Make.Ui("NumPlayersButtons", s1, false);
        m.numPlayersButtons = Enumerable.Range(2, 5)
            .Select(n => Make.Button(row.transform, "Button_" + n, Rigs.Call(m, "_SelectNumPlayers", n), "" + n)).ToArray();

        // Time per question, 10 s steps; its value label is questionsTime. The older less/more buttons that
        // the script still sets stay hidden: the panel's own buttons step the value.
        m.timePerRound = Rigs.LessPlus(s1, "Panel_Time", 10, 150, 10, 40, "s", Rigs.Call(m, "_MoreTime"));
        m.questionsTime = m.timePerRound.transform.Find("Value").GetComponent<Text>();
        m.lessTime = OldButton(m.timePerRound.transform, "Button_LessTime", m._LessTime);
        m.moreTime = OldButton(m.timePerRound.transform, "Button_MoreTime", m._MoreTime);

        // Cells: limits set by the chosen questions (ChangeCellsLimits)
        m.numOfCells = Rigs.LessPlus(s1, "Panel_Cells", 0, 0, 1, 0, "casillas", Rigs.Call(m, "SetNumOfCells"));
        m.lessCells = OldButton(m.numOfCells.transform, "Button_LessCells", m._LessCells);
        m.moreCells = OldButton(m.numOfCells.transform, "Button_MoreCells", m._MoreCells);
        m.cellsText = m.numOfCells.transform.Find("Value").GetComponent<Text>();
        m.cellsMinText = Make.Text(m.numOfCells.transform, "Min");
        m.cellsMaxText = Make.Text(m.numOfCells.transform, "Max");

        // Courses 1..4 and the fifth, the common banks
        GameObject courses = Make.Ui("Courses", s1);
        m.coursesButtons = Enumerable.Range(0, 5)
            .Select(i => Make.Button(courses.transform, "Button_Course" + (i + 1), Rigs.Call(m, "_SelectCourse", i), i < 4 ? (i + 1) + "º ESO" : "Comunes"))
            .ToArray();

        // Subjects: the language labels of modoAula/Canvas go on Biologia, Fisica and Geografia
        m.buttons_asignaturas = Make.Ui("Buttons_Asignaturas", s1);
        Transform sa = m.buttons_asignaturas.transform;
        Button math = Subject(m, sa, "Button_Matematicas", "Matematicas", "Matemáticas");
        Button fis = Subject(m, sa, "Button_Fisica", "Fisica", null);
        Button bio = Subject(m, sa, "Button_Biologia", "Fisica", null);
        Button geo = Subject(m, sa, "Button_Geografia", "Geografia", null);
        Button lit = Subject(m, sa, "Button_Literatura", "Literatura", "Literatura");
        canvas.Find("Label_FisicaQuimica").SetParent(fis.transform, false);
        canvas.Find("Label_Biologia").SetParent(bio.transform, false);
        canvas.Find("Label_Geografia").SetParent(geo.transform, false);
        m.subjectButtons = new[] { math, fis, bio, geo, lit };
        m.physicButton = fis.gameObject;
        m.bioButton = bio.gameObject;

        // The common banks
        m.buttons_comunes = Make.Ui("Buttons_Comunes", s1, false);
        Toggle culture = Make.Toggle(m.buttons_comunes.transform, "Toggle_Cultura", null, "Cultura");
        culture.onValueChanged.AddListener(_ => m._CultureQuestions(culture));
        Toggle electricity = Make.Toggle(m.buttons_comunes.transform, "Toggle_Electricidad", null, "Electricidad");
        electricity.onValueChanged.AddListener(_ => m._ElectricityQuestions(electricity));

        // Topic lists: "<course>_<Asignatura>" (and "-ing" for the English ones) with a toggle a topic
        m.scrollViews = Make.Ui("ScrollViews", s1).transform;
        XMLParseManager xml = MenuScene.Menu.xml;
        for (int c = 0; c < xml.cursos.Length; c++)
            for (int a = 0; a < Subjects.Length; a++)
            {
                TopicView(m, c + "_" + Subjects[a], xml.cursos[c].asignaturas[a], a, false);
                if (a == 1 || a == 2) TopicView(m, c + "_" + Subjects[a] + "-ing", xml.cursos[c].asignaturas[a], a, true);
            }

        Make.Text(s1, "Label_Questions", "Preguntas escogidas:");
        m.questionsSelectedText = Make.Text(s1, "QuestionsSelected", "0");
        m.infoText = Make.Text(s1, "InfoText", "Elige un curso y una asignatura").gameObject;
        Toggle debug = Make.Toggle(s1, "Toggle_Debug", null, "Ver preguntas");
        debug.onValueChanged.AddListener(_ => m._SWITCH_DEBUG_MODE(debug));
        m.continueButton = Rigs.PunchArrow(Make.Button(s1, "Button_Continue", m._ContinueToSelectMap, "Continuar"));
        m.continueButton.interactable = false;
        Make.Button(s1, "Button_Back", m._Back);

        // Map screen
        m.menuClassroomMode1Map = Make.Ui("MenuClassroomMode1Map", canvas, false);
        Transform sm = m.menuClassroomMode1Map.transform;
        Make.Text(sm, "Title", "Elige mapa");
        m.mapButtons = Enumerable.Range(0, 3).Select(i => Make.Button(sm, "Button_Map" + i, Rigs.Call(m, "_SelectMap", i))).ToArray();
        m.continueButtonMap = Rigs.PunchArrow(Make.Button(sm, "Button_Continue", m._Continue, "Continuar"));
        m.continueButtonMap.interactable = false;
        Make.Button(sm, "Button_Back", m._BackToClassroomConfig);

        // Characters, names and turns, as in the classic set-up
        Transform stage = Make.Go("Stage", root).transform;
        (m.menuClassroomMode2, m.menuClassroomMode2Name, m.menuClassroomMode3) = Rigs.CharacterScreens(canvas, stage, m);

        m.canvasDebugQuestions = Viewer(canvas, m);
    }

    /// <summary>An older arrow button (hidden) with its Animator.</summary>
    static Button OldButton(Transform parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        Button b = Make.Button(parent, name, onClick);
        Make.Animator(b.gameObject, ("Arrow", "", 1f, null));
        b.gameObject.SetActive(false);
        return b;
    }

    static Button Subject(MenuClassroomMode m, Transform parent, string name, string asignatura, string label)
    {
        Button b = Make.Button(parent, name, null, label);
        b.onClick.AddListener(() => m._ShowScrollView(asignatura));
        b.onClick.AddListener(() => m.PressedSubjectButton(b));
        return b;
    }

    /// <summary>A scroll view (inactive) with its Scrollbar and a toggle "<subject index>_<tema>" a topic
    /// (temaIng in the English views) calling _SwitchQuestions.</summary>
    static void TopicView(MenuClassroomMode m, string name, XMLParseManager.Asignatura asignatura, int a, bool english)
    {
        GameObject view = Make.Ui(name, m.scrollViews, false);
        Make.Ui("Scrollbar", view.transform).AddComponent<Scrollbar>();
        Transform content = Make.Ui("Content", view.transform).transform;
        foreach (XMLParseManager.Tema tema in asignatura.temas)
        {
            string topic = english ? tema.temaIng : tema.tema;
            Toggle t = Make.Toggle(content, a + "_" + topic, null, topic);
            t.onValueChanged.AddListener(_ => m._SwitchQuestions(t));
        }
    }

    /// <summary>The question viewer (inactive): QuestionsViewer with Icon, IconBorder, Question, Answer1..4,
    /// NumQuestion, Button_Next, Button_Previous and Button_Close.</summary>
    static GameObject Viewer(Transform canvas, MenuClassroomMode m)
    {
        GameObject g = Make.Ui("CanvasDebugQuestions", canvas, false);
        Transform t = g.transform;
        QuestionsViewer v = g.AddComponent<QuestionsViewer>();
        v.iconBorder = Make.Image(t, "IconBorder");
        v.icon = Make.Image(t, "Icon");
        v.icons = Make.Sprites("Icon", 6);
        v.question_Text = Make.Text(t, "Question");
        v.answers_Texts = Enumerable.Range(1, 4).Select(i => Make.Text(t, "Answer" + i)).ToArray();
        v.numQuestionText = Make.Text(t, "NumQuestion");
        Make.Button(t, "Button_Next", v._NEXT_QUESTION, ">");
        Make.Button(t, "Button_Previous", v._PREV_QUESTION, "<");
        Make.Button(t, "Button_Close", m._CLOSE_DEBUG_CANVAS, "X");
        return g;
    }
}
