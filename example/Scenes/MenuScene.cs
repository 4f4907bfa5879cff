using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0_Menu, built in code with the objects, names, tags and wiring that its scripts look up: the main
/// menu, the sound settings, the new-game popup, the language choice and loading panel, the persistent
/// _AudioManager, Transition and XML objects, the three modes' data objects, and the roots and cameras of the
/// three set-up screens (filled by MenuClassicSetup, MenuChallengeSetup and MenuClassroomSetup).
/// </summary>
public static class MenuScene
{
    /// <summary>The object holding MenuManager and the three set-up scripts.</summary>
    public static GameObject Manager;
    public static MenuManager Menu;
    public static GameObject MainCamera, Canvas, MainMenu;

    public static void Build()
    {
        EngineObjects();

        MainCamera = Make.Camera("MainCamera", true);
        GameObject bg = Make.Go("Background");
        SpriteRenderer bgRenderer = bg.AddComponent<SpriteRenderer>();
        Make.Go("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();

        Manager = Make.Go("MenuManager");
        Menu = Manager.AddComponent<MenuManager>();
        Menu.xml = GameObject.FindWithTag("XML").GetComponent<XMLParseManager>();
        Make.Set(Menu, "bgSprite1", Make.Sprite("Background1"));
        Make.Set(Menu, "bgSprite2", Make.Sprite("Background2"));
        Make.Set(Menu, "bgSpriteRenderer", bgRenderer);

        Canvas = Make.Ui("Canvas", null);
        Transform c = Canvas.transform;

        // Main menu
        MainMenu = Make.Ui("MainMenu", c);
        Menu.mainMenu = MainMenu;
        Transform mm = MainMenu.transform;
        Make.Button(mm, "Button_Clasico", Menu._ModoClasico, "Clásico");
        Make.Button(mm, "Button_Reto", Menu._ModoReto, "Reto");
        Make.Button(mm, "Button_Aula", Menu._ModoAula, "Aula");
        Make.Button(mm, "Button_Config", Menu._ShowConfig);
        Make.Button(mm, "Button_Quit", Menu.ApplicationQuit);
        Version version = MainMenu.AddComponent<Version>();
        version.textVersion = Make.Text(mm, "Version");

        // Sound settings
        GameObject config = Make.Ui("Config", c, false);
        Menu.config = config;
        ConfigManager cm = config.AddComponent<ConfigManager>();
        cm.mainMenu = MainMenu;
        cm.config = config;
        cm.slider_music = Make.Slider(config.transform, "Slider_Music");
        cm.slider_fx = Make.Slider(config.transform, "Slider_Fx");
        cm.musicIcon = Make.Image(config.transform, "MusicIcon");
        cm.fxIcon = Make.Image(config.transform, "FxIcon");
        cm.volumeIcons = Make.Sprites("Volume", 2);
        Make.Button(config.transform, "Button_MuteMusic", cm._MuteMusic);
        Make.Button(config.transform, "Button_MuteFx", cm._MuteFX);
        Make.Button(config.transform, "Button_Back", cm._HideConfig);
        Make.Text(config.transform, "Title", "Configuración");

        // New game popup
        GameObject popup = Make.Ui("PopUp_GameCreated", c, false);
        Menu.popUpGameCreated = popup;
        Make.Text(popup.transform, "Text", "Hay una partida guardada");
        Make.Button(popup.transform, "Button_Continue", Menu._ContinueGame, "Continuar");
        Make.Button(popup.transform, "Button_NewGame", Menu._NewGame, "Nueva partida");
        Make.Button(popup.transform, "Button_Close", Menu._ClosePopUp);

        // Logos
        Menu.logos = Make.Ui("Logos", c);
        Make.Image(Menu.logos.transform, "Logo");

        // Language choice and loading panel
        GameObject lang = Make.Ui("LanguageSelection", c, false);
        Menu.languageSelection = lang;
        Menu.panelLanguageSelection = Make.Ui("PanelLanguageSelection", lang.transform);
        Transform pl = Menu.panelLanguageSelection.transform;
        Menu.switchButtonFISLanguage = Rigs.Switch(pl, "Switch_FIS", true);
        Menu.bioLanguageSelection = Make.Text(pl, "Label_FIS");
        Menu.switchButtonGEOLanguage = Rigs.Switch(pl, "Switch_GEO", true);
        Menu.geoLanguageSelection = Make.Text(pl, "Label_GEO");
        Make.Text(pl, "Hint", "Español / English");
        Make.Button(pl, "Button_Accept", Menu._CLOSE_LANGUAGE_SELECTION, "Aceptar");
        Make.Button(pl, "Button_Back", Menu._BackFromLanguage);
        Menu.panelLoadingQuestion = Make.Ui("PanelLoading", lang.transform, false);
        Make.Text(Menu.panelLoadingQuestion.transform, "Text", "Cargando preguntas...");

        // The set-up screens' roots and cameras (a mode's camera is its MainCamera while it shows)
        Menu.modoClasico = Make.Go("modoClasico", null, false);
        Menu.ClassicCamera = Make.Camera("ClassicCamera", false);
        Menu.modoReto = Make.Go("modoReto", null, false);
        Menu.ChallengeCamera = Make.Camera("ChallengeCamera", false);
        Menu.modoAula = Make.Go("modoAula", null, false);
        Menu.ClassroomCamera = Make.Camera("ClassroomCamera", false);
        // Subject labels of the classroom set-up, renamed with the language choice
        GameObject labels = Make.Ui("Canvas", Menu.modoAula.transform);
        Menu.bioClassroom = Make.Text(labels.transform, "Label_Biologia");
        Menu.phuAndCheClassroom = Make.Text(labels.transform, "Label_FisicaQuimica");
        Menu.geoClassroom = Make.Text(labels.transform, "Label_Geografia");

        MenuClassicSetup.Build();
        MenuChallengeSetup.Build();
        MenuClassroomSetup.Build();
    }

    /// <summary>The objects that outlive the scene: copies made on a later load destroy themselves in Awake.</summary>
    static void EngineObjects()
    {
        GameObject audio = Make.Go("_AudioManager");
        AudioManager am = audio.AddComponent<AudioManager>();
        am.music = Make.Go("Music", audio.transform).AddComponent<AudioSource>();
        am.music.loop = true;
        am.clock = Make.Go("Clock", audio.transform).AddComponent<AudioSource>();
        am.fx_button = Make.Clip("fx_button");
        am.fx_dice = Make.Clip("fx_dice");
        am.fx_wrongAnswer = Make.Clip("fx_wrongAnswer");
        am.fx_rightAnswer = Make.Clip("fx_rightAnswer");
        am.fx_rightAnswer2 = Make.Clip("fx_rightAnswer2");
        am.fx_cheese = Make.Clip("fx_cheese");

        GameObject transition = Make.Ui("Transition", null);
        Transition tr = transition.AddComponent<Transition>();
        for (int i = 0; i < 6; i++)
        {
            GameObject h = Make.Image(transition.transform, "Hexagon" + i).gameObject;
            Make.Animator(h,
                ("Hexagon_FadeOUT", "FadeOUT", 0.5f, "_End_FadeOUT_Animation"),
                ("Hexagon_FadeIN", "FadeIN", 0.5f, "_End_FadeIN_Animation"));
            h.AddComponent<Hexagon>().t = tr;
        }

        GameObject xmlObject = Make.Go("XML");
        xmlObject.tag = "XML";
        Courses(xmlObject.AddComponent<XMLParseManager>());

        Make.Go("ClassicModeData").AddComponent<ClassicModeData>();
        Make.Go("ChallengeModeData").AddComponent<ChallengeModeData>();
        Make.Go("ClassroomModeData").AddComponent<ClassroomModeData>();
    }

    static XMLParseManager.Tema T(string tema, string temaIng)
    {
        return new XMLParseManager.Tema { tema = tema, temaIng = temaIng, questions = new List<XMLParseManager.Question>() };
    }

    static XMLParseManager.Asignatura A(string asignatura, params XMLParseManager.Tema[] temas)
    {
        return new XMLParseManager.Asignatura { asignatura = asignatura, temas = temas };
    }

    /// <summary>The courses, subjects (Matematicas, Fisica, Geografia, Literatura) and topics of the banks.</summary>
    static void Courses(XMLParseManager xml)
    {
        xml.cursos = new[]
        {
            new XMLParseManager.Curso { curso = "1", asignaturas = new[] {
                A("Matematicas", T("Numeros", "Numeros"), T("Fracciones", "Fracciones")),
                A("Fisica", T("Celula", "Cell"), T("Vertebrados", "Vertebrates")),
                A("Geografia", T("Relieve", "Relief")),
                A("Literatura", T("Generos", "Generos")) } },
            new XMLParseManager.Curso { curso = "2", asignaturas = new[] {
                A("Matematicas", T("Proporcionalidad", "Proporcionalidad")),
                A("Fisica", T("Materia", "Matter")),
                A("Geografia", T("Europa", "Europe"), T("Clima", "Climate")),
                A("Literatura", T("Figuras", "Figuras")) } },
            new XMLParseManager.Curso { curso = "3", asignaturas = new[] {
                A("Matematicas", T("Ecuaciones", "Ecuaciones")),
                A("Fisica", T("Atomo", "Atom")),
                A("Geografia", T("Poblacion", "Population")),
                A("Literatura", T("Medieval", "Medieval")) } },
            new XMLParseManager.Curso { curso = "4", asignaturas = new[] {
                A("Matematicas", T("Trigonometria", "Trigonometria")),
                A("Fisica", T("Movimiento", "Motion")),
                A("Geografia", T("Capitales", "Capitals")),
                A("Literatura", T("Romanticismo", "Romanticismo")) } },
        };
        xml.cultureQuestions = new List<XMLParseManager.Question>();
        xml.electricityQuestions = new List<XMLParseManager.Question>();
        xml.infographicQuestions = new List<XMLParseManager.Question>();
    }
}
