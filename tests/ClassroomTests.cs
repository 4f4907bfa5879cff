/*
 * Drives classroom mode end to end through Play's command lines. Each test opens the mode from the
 * main menu and works the set-up screens by clicking, toggling and typing on scene paths. It then
 * checks UI text, the shared ClassroomModeData and XMLParseManager state, and the loaded scene.
 * Open, OpenWithNumeros and ToBoard are meant to be chained in that order, because each one starts
 * from the screen the previous one leaves. Most tests finish by asserting that no exception was
 * logged on the way.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Classroom mode: set-up, play to the podium, and the question viewer.</summary>
public class ClassroomTests
{
    /// <summary>
    /// Prefix of the first set-up screen; Topics1 adds the scroll views, whose topic toggles are
    /// named by subject index and topic name, as in 0_Numeros.
    /// </summary>
    const string S1 = "modoAula/Canvas/MenuClassroomMode1/";
    const string Topics1 = S1 + "ScrollViews/0_";
    /// <summary>
    /// ViewerRoot is the path checked for activeSelf, while Viewer is the prefix for the viewer's
    /// child texts and buttons.
    /// </summary>
    const string ViewerRoot = "modoAula/Canvas/CanvasDebugQuestions", Viewer = ViewerRoot + "/";
    const string Options = "Canvas_Options/";

    /// <summary>
    /// Read on each use rather than cached, so after a scene change it returns the current
    /// instance; the exit test relies on this to compare against an older one.
    /// </summary>
    static ClassroomModeData Data { get { return ClassroomModeData.instance; } }
    /// <summary>
    /// Looked up by tag on every call, so it always reads the live scene's parser.
    /// </summary>
    static XMLParseManager Xml { get { return GameObject.FindWithTag("XML").GetComponent<XMLParseManager>(); } }
    /// <summary>
    /// Goes through Play.Get, so a missing object fails the test instead of returning null.
    /// </summary>
    static string Text(string path) { return Play.Get<Text>(path).text; }

    /// <summary>Main menu, Aula, language accepted (English Fisica when asked): the first set-up screen.</summary>
    static void Open(bool englishFisica = false)
    {
        // A fresh start with a new prefs file and seed 1, so every test begins on 0_Menu with
        // default settings.
        Play.Start();
        Play.Do("click Canvas/MainMenu/Button_Aula", "wait 2");
        // The switch is flipped before Accept because accepting is what loads the banks in the
        // chosen language.
        if (englishFisica) Play.Do("click Canvas/LanguageSelection/PanelLanguageSelection/Switch_FIS");
        Play.Do("click Canvas/LanguageSelection/PanelLanguageSelection/Button_Accept", "wait 1");
    }

    /// <summary>From the first screen: map 1, characters 2 (Ana) and 5 (Luis), turn dice, start; the board
    /// scene loads and the first question shows.</summary>
    static void ToBoard()
    {
        Play.Do("click " + S1 + "Button_Continue",
            "click modoAula/Canvas/MenuClassroomMode1Map/Button_Map1",
            "click modoAula/Canvas/MenuClassroomMode1Map/Button_Continue");
        // Each character is tapped, confirmed and then named: Ana takes character 2 and Luis
        // character 5, which makes two players.
        foreach (var (id, name) in new[] { (2, "Ana"), (5, "Luis") })
            Play.Do("tap modoAula/Stage/Characters/Character" + id + "/" + id,
                "click modoAula/Canvas/CharacterSelect/Button_Next",
                "type modoAula/Canvas/PlayerName/InputField_Name " + name,
                "click modoAula/Canvas/PlayerName/Button_Next");
        // The waits let the dice and the scene load finish; 2.5 s after the board's start button
        // is when the first question is expected on screen.
        Play.Do("click modoAula/Canvas/TurnsScreen/Button_ThrowDices", "wait 1",
            "click modoAula/Canvas/TurnsScreen/Button_Start", "wait 2",
            "click Canvas_Start/Button_Start", "wait 2.5");
    }

    /// <summary>Answers the question on screen, right or wrong, by the tag the question manager sets.</summary>
    static void Answer(bool right)
    {
        // Takes the first answer button whose tag fits: a right answer needs the button tagged
        // Right_Answer, a wrong one any other; First throws if nothing fits.
        Button b = Play.Get<ClassroomQuestionsManager>("Canvas_Question").answers_Texts
            .Select(t => t.transform.parent.GetComponent<Button>()).First(x => (x.tag == "Right_Answer") == right);
        Play.Do("click Canvas_Question/" + b.name);
    }

    /// <summary>
    /// Finds a player by turn number, not by array slot, and throws if no player has that turn.
    /// </summary>
    static ClassroomModeData.Player Turn(int turn) { return Data.players.First(p => p.turn == turn); }

    [Fact]
    public void SetUpChoosesPlayersTimeTopicsCellsAndMapThenLoadsTheBoard()
    {
        Open();
        // With no topic chosen there are no questions, so Continue starts disabled.
        Assert.False(Play.Get<Button>(S1 + "Button_Continue").interactable);

        // Topics add their questions; the maximum cells is (questions / players) / 2, at least 5
        Play.Do("click " + S1 + "Courses/Button_Course1", "click " + S1 + "Buttons_Asignaturas/Button_Matematicas",
            "toggle " + Topics1 + "Matematicas/Content/0_Numeros");
        // One topic gives 5 questions; shared over two players and halved that is about 1, so the
        // floor of 5 holds for both bounds.
        Assert.Equal("5", Text(S1 + "QuestionsSelected"));
        Assert.Equal("Mín: 5 / Máx: 5", Text(S1 + "Panel_Cells/MaxMin"));
        Play.Do("toggle " + Topics1 + "Matematicas/Content/0_Fracciones",
            "click " + S1 + "Buttons_Asignaturas/Button_Biologia",
            "toggle " + Topics1 + "Fisica/Content/1_Celula", "toggle " + Topics1 + "Fisica/Content/1_Vertebrados",
            "click " + S1 + "Buttons_Asignaturas/Button_Geografia", "toggle " + Topics1 + "Geografia/Content/2_Relieve",
            "click " + S1 + "Buttons_Asignaturas/Button_Literatura", "toggle " + Topics1 + "Literatura/Content/3_Generos");
        // Six topics of five questions give 30; 30 over two players, halved, is 7.5, and the
        // screen is expected to show 8.
        Assert.Equal("30", Text(S1 + "QuestionsSelected"));
        Assert.Equal("Mín: 5 / Máx: 8", Text(S1 + "Panel_Cells/MaxMin"));
        // The chosen cell count follows the maximum as topics are added.
        Assert.Equal(8, Data.cells);

        // The culture bank adds its six questions
        Play.Do("click " + S1 + "Courses/Button_Course5", "toggle " + S1 + "Buttons_Comunes/Toggle_Cultura");
        Assert.True(Data.cultureQuestionsON);
        Assert.Equal("36", Text(S1 + "QuestionsSelected"));
        // 36 questions over two players, halved, gives exactly 9.
        Assert.Equal(9, Data.cells);

        // Time: three players can't go below 20 s, five not below 30 s
        Play.Do("click " + S1 + "Panel_Players/Button_Plus", "click " + S1 + "Panel_Time/Button_Less", "click " + S1 + "Panel_Time/Button_Less");
        // Plus makes three players; two Less clicks take the time from 40 to 20, and the Less
        // button hides at that floor.
        Assert.Equal(20, Data.questionsTime);
        Assert.False(Play.Find(S1 + "Panel_Time/Button_Less").activeSelf);
        Play.Do("click " + S1 + "Panel_Players/Button_Plus", "click " + S1 + "Panel_Players/Button_Plus");
        // Five players raise the floor to 30, and the current time is pulled up to it.
        Assert.Equal(30, Data.questionsTime);
        Assert.Equal("30 s", Text(S1 + "Panel_Time/Value"));
        Assert.False(Play.Find(S1 + "Panel_Time/Button_Less").activeSelf);
        // 36 over five players, halved, is under 5, so both bounds sit at 5.
        Assert.Equal("Mín: 5 / Máx: 5", Text(S1 + "Panel_Cells/MaxMin"));
        // Going back to two players restores a maximum of 9, and one Less click then leaves 8
        // cells.
        Play.Do("click " + S1 + "Panel_Players/Button_Less", "click " + S1 + "Panel_Players/Button_Less", "click " + S1 + "Panel_Players/Button_Less",
            "click " + S1 + "Panel_Cells/Button_Less");
        Assert.Equal(8, Data.cells);

        // Continue on the map screen needs a map
        Play.Do("click " + S1 + "Button_Continue");
        // The map screen's Continue stays disabled until a map is picked.
        Assert.False(Play.Get<Button>("modoAula/Canvas/MenuClassroomMode1Map/Button_Continue").interactable);
        // Back from the name screen gives the select view and the chosen character back
        Play.Do("click modoAula/Canvas/MenuClassroomMode1Map/Button_Map1", "click modoAula/Canvas/MenuClassroomMode1Map/Button_Continue",
            "tap modoAula/Stage/Characters/Character2/2", "click modoAula/Canvas/CharacterSelect/Button_Next",
            "tap modoAula/Stage/Characters/Character4/4", "click modoAula/Canvas/PlayerName/Button_Back");
        Transform camera = Play.Find("ClassroomCamera").transform;
        Assert.Equal((new Vector3(1000, 1, -12), Vector3.zero), (camera.position, camera.eulerAngles));
        // Host.Find is used where an object may legitimately be absent, since Play.Find would fail
        // the test; here character 2's model, chosen before Back, must still exist.
        Assert.NotNull(Host.Find("modoAula/Stage/Characters/Character2/Model"));
        // Backs out to the first screen so ToBoard can start from where it expects.
        Play.Do("click modoAula/Canvas/CharacterSelect/Button_Back", "click modoAula/Canvas/MenuClassroomMode1Map/Button_Back");
        ToBoard();

        Assert.Equal("3_ClassroomMode", Application.loadedLevelName);
        // The 8 cells, 30 s and two players chosen on the menu survive the scene load.
        Assert.Equal(new[] { 8, 30, 2 }, new[] { Data.cells, Data.questionsTime, Data.numPlayers });
        Assert.Equal(new[] { true, false, false, false }, Data.cursosSeleccionados);
        // Course 1's subject 3 topic stays selected, while course 2's first topic, never toggled,
        // does not.
        Assert.True(Xml.cursos[0].asignaturas[3].temas[0].selected);
        Assert.False(Xml.cursos[1].asignaturas[0].temas[0].selected);
        Assert.Equal(Turn(1).name, Text("Canvas_HUD/Ficha1/PlayerName"));
        // With two players only two HUD tokens exist.
        Assert.Null(Host.Find("Canvas_HUD/Ficha3"));
        // The second map's board is played on, the others are hidden
        Assert.Equal(2, Play.Find("Casillas_Map1/Casilla_0/Positions").transform.Cast<Transform>().Count(p => p.childCount == 1));
        Assert.False(Play.Find("Casillas_Map0").activeSelf || Play.Find("Casillas_Map2").activeSelf);
        Assert.Empty(Play.Exceptions());
    }

    /// <summary>First screen with course 1 Numeros chosen: 5 questions, 5 cells, 40 s, two players.</summary>
    static void OpenWithNumeros()
    {
        Open();
        Play.Do("click " + S1 + "Courses/Button_Course1", "click " + S1 + "Buttons_Asignaturas/Button_Matematicas",
            "toggle " + Topics1 + "Matematicas/Content/0_Numeros");
    }

    /// <summary>
    /// True if the options canvas or either the pause or resume button is active; used to check
    /// that the options are hidden while an answer resolves and at the end.
    /// </summary>
    static bool OptionsShown()
    {
        return new[] { "Canvas_Options", Options + "Button_Pause", Options + "Button_Resume" }.Any(p => Play.Find(p).activeSelf);
    }

    static Transform Character(ClassroomModeData.Player p)
    {
        // Characters are indexed by idCharacter minus one, so character 2 sits in slot 1.
        return Play.Get<ClassroomModeManager>("GameController").characters[p.idCharacter - 1];
    }

    [Fact]
    public void PlayMovesOnRightAnswersReboundsMissesPausesAndEndsOnThePodium()
    {
        OpenWithNumeros();
        ToBoard();
        ClassroomModeData.Player first = Turn(1), second = Turn(2);
        ClassroomModeManager game = Play.Get<ClassroomModeManager>("GameController");

        // A right answer moves that player one cell on
        Assert.Equal("40", Text("Canvas_Question/Clock/CountDown"));
        Answer(true);
        Assert.False(OptionsShown());
        Play.Do("wait 3");
        Assert.Equal(1, first.casillaActual);
        // The character sits under PosK, which is under Positions, which is under the cell, so
        // three parents up gives the cell's name.
        Assert.Equal("Casilla_1", Character(first).parent.parent.parent.name);

        // A wrong answer rebounds the same question to the next player with 5 s less
        Play.Do("wait 2");
        // The question text is captured before the wrong answer so the rebound can be compared
        // with it.
        string question = Text("Canvas_Question/Question");
        Answer(false);
        Play.Do("wait 4");
        // The player who failed stays on cell 0.
        Assert.Equal(0, second.casillaActual);
        Assert.Equal(1, game.gameTurn);
        Assert.Equal(question, Text("Canvas_Question/Question"));
        // The rebound takes 5 s off the 40, leaving 35.
        Assert.Equal("35", Text("Canvas_Question/Clock/CountDown"));

        // Pause stops the clock, resume restarts it
        Play.Do("click " + Options + "Button_Pause", "wait 2");
        Assert.Equal("35", Text("Canvas_Question/Clock/CountDown"));
        Play.Do("click " + Options + "Button_Resume", "wait 1");
        // Two paused seconds leave 35, and one second after resuming gives 34.
        Assert.Equal("34", Text("Canvas_Question/Clock/CountDown"));

        // Map, config and exit (no) hold the clock; each return gives it back with one tick at once
        Play.Do("click " + Options + "Button_Map", "wait 2");
        Assert.True(Play.Find("MapCamera").activeSelf);
        Assert.False(Play.Find("Canvas_Question").activeSelf);
        Assert.NotNull(GameObject.Find("Canvas_HUD_Mapa/Ficha/FICHA_MAPA"));
        Play.Do("click " + Options + "Button_Map_Back");
        Assert.True(Play.Find("Canvas_HUD").activeSelf);
        Play.Do("click " + Options + "Button_Config", "wait 2");
        Assert.True(Play.Find("Canvas_Config").activeSelf);
        Play.Do("click Canvas_Config/Button_Back", "click " + Options + "Button_Exit", "wait 2");
        Assert.True(Play.Find(Options + "PopUp_Exit").activeSelf);
        Play.Do("click " + Options + "PopUp_Exit/Button_No", "wait 0.5");
        // From 34, each of the three returns (map, config, exit with No) takes one tick, giving
        // 31.
        Assert.Equal("31", Text("Canvas_Question/Clock/CountDown"));
        Assert.True(Play.Find("Canvas_HUD").activeSelf);
        // An answer given under the config panel: closing it restarts no finished clock
        Play.Do("click " + Options + "Button_Config");
        Answer(true);
        Play.Do("click Canvas_Config/Button_Back");

        // A time-out rebounds too
        Play.Do("wait 5");
        question = Text("Canvas_Question/Question");
        Play.Do("wait 10");
        Assert.Equal("30", Text("Canvas_Question/Clock/CountDown"));
        Play.Do("wait 30", "wait 4");
        Assert.Equal(question, Text("Canvas_Question/Question"));
        Assert.Equal(5, game.rebote);
        Answer(true);
        Play.Do("wait 5");
        Answer(true);
        Play.Do("wait 5");
        // By now the first player has three right answers and the second has one.
        Assert.Equal(new[] { 3, 1 }, new[] { first.casillaActual, second.casillaActual });

        // The last cell (4 of 5) ends the game: the podium in EndClassroomMode's order
        Answer(true);
        Play.Do("wait 4");
        Assert.True(Play.Find("Canvas_EndGame").activeSelf);
        Assert.Equal("Podium1", Character(first).parent.parent.parent.name);
        Assert.Equal("Podium2", Character(second).parent.parent.parent.name);
        Assert.False(OptionsShown());
        Play.Do("click Canvas_EndGame/Button_Exit", "wait 2");
        // Exit from the podium loads the menu scene.
        Assert.Equal("0_Menu", Application.loadedLevelName);
        Assert.Empty(Play.Exceptions());
    }

    [Fact]
    public void ViewerBrowsesATopicAndTheCommonBanksWithTheDebugSwitchOn()
    {
        Open();
        // The debug switch goes on first, so toggling a topic opens the viewer instead of choosing
        // it.
        Play.Do("toggle " + S1 + "Toggle_Debug", "click " + S1 + "Courses/Button_Course1",
            "click " + S1 + "Buttons_Asignaturas/Button_Biologia", "toggle " + Topics1 + "Fisica/Content/1_Celula");
        // Celula is course 1, subject index 1, topic 0 in the parser.
        var celula = Xml.cursos[0].asignaturas[1].temas[0].questions;
        Assert.Equal("Pregunta 1 de 5", Text(Viewer + "NumQuestion"));
        Assert.Equal(celula[0].question, Text(Viewer + "Question"));
        Assert.Equal(celula[0].answer1, Text(Viewer + "Answer1"));
        // The toggle only opens the viewer: it goes off again and nothing is chosen
        Assert.False(Play.Get<Toggle>(Topics1 + "Fisica/Content/1_Celula").isOn);
        Assert.Equal("0", Text(S1 + "QuestionsSelected"));

        // Previous from the first question wraps to the last, 5 of 5, and Next from there wraps
        // back to 1.
        Play.Do("click " + Viewer + "Button_Previous");
        Assert.Equal("Pregunta 5 de 5", Text(Viewer + "NumQuestion"));
        Assert.Equal(celula[4].question, Text(Viewer + "Question"));
        Play.Do("click " + Viewer + "Button_Next");
        Assert.Equal("Pregunta 1 de 5", Text(Viewer + "NumQuestion"));
        Play.Do("click " + Viewer + "Button_Close");
        Assert.False(Play.Find(ViewerRoot).activeSelf);

        Play.Do("click " + S1 + "Courses/Button_Course5", "toggle " + S1 + "Buttons_Comunes/Toggle_Cultura");
        Assert.Equal(Xml.cultureQuestions[0].question, Text(Viewer + "Question"));
        Play.Do("click " + Viewer + "Button_Previous");
        Assert.Equal("Pregunta 6 de 6", Text(Viewer + "NumQuestion"));
        Assert.Equal(Xml.cultureQuestions[5].question, Text(Viewer + "Question"));
        // Toggling electricity with the viewer open switches it to that bank and restarts at
        // question 1, also out of six.
        Play.Do("toggle " + S1 + "Buttons_Comunes/Toggle_Electricidad");
        Assert.Equal("Pregunta 1 de 6", Text(Viewer + "NumQuestion"));
        Assert.Equal(Xml.electricityQuestions[0].question, Text(Viewer + "Question"));
        Play.Do("click " + Viewer + "Button_Next");
        Assert.Equal(Xml.electricityQuestions[1].question, Text(Viewer + "Question"));
        // With debug on, neither common bank gets switched on.
        Assert.False(Data.cultureQuestionsON || Data.electricityQuestionsON);
        Play.Do("click " + Viewer + "Button_Close");
        Assert.False(Play.Find(ViewerRoot).activeSelf);
        Assert.Empty(Play.Exceptions());
    }

    [Fact]
    public void EnglishTopicsAreChosenAndViewedByTheirEnglishNames()
    {
        Open(englishFisica: true);
        // English topics sit under the 1_Fisica-ing scroll view, named in English, yet the
        // selection lands on course 2, subject 1, topic 0.
        Play.Do("click " + S1 + "Courses/Button_Course2", "click " + S1 + "Buttons_Asignaturas/Button_Fisica",
            "toggle " + S1 + "ScrollViews/1_Fisica-ing/Content/1_Matter");
        Assert.Equal("5", Text(S1 + "QuestionsSelected"));
        Assert.True(Xml.cursos[1].asignaturas[1].temas[0].selected);

        // With debug on, toggling the same topic again opens it in the viewer.
        Play.Do("toggle " + S1 + "Toggle_Debug", "toggle " + S1 + "ScrollViews/1_Fisica-ing/Content/1_Matter");
        Assert.Equal("Pregunta 1 de 5", Text(Viewer + "NumQuestion"));
        Assert.Equal(Xml.cursos[1].asignaturas[1].temas[0].questions[0].question, Text(Viewer + "Question"));
        Assert.Empty(Play.Exceptions());
    }

    [Fact]
    public void WithoutQuestionsThereAreNoCellsAndNoContinue()
    {
        OpenWithNumeros();
        Assert.True(Play.Get<Button>(S1 + "Button_Continue").interactable);
        // Untoggling the only topic drops to 0 questions, and cells go to 0 rather than to the
        // floor of 5.
        Play.Do("toggle " + Topics1 + "Matematicas/Content/0_Numeros");
        Assert.Equal("0", Text(S1 + "QuestionsSelected"));
        Assert.Equal(0, Data.cells);
        Assert.False(Play.Get<Button>(S1 + "Button_Continue").interactable);
    }

    [Fact]
    public void ExitingAGameGoesBackToTheMenuWithFreshDataAndQuestions()
    {
        OpenWithNumeros();
        ToBoard();
        // A reference to the running data is kept to prove that the menu builds a new instance.
        ClassroomModeData old = Data;
        Play.Do("click " + Options + "Button_Exit", "click " + Options + "PopUp_Exit/Button_Yes", "wait 2");
        Assert.Equal("0_Menu", Application.loadedLevelName);
        // The menu gets a new ClassroomModeData with no players, and topic choices are cleared.
        Assert.True(Data != old && Data.players.Length == 0);
        Assert.False(Xml.cursos[0].asignaturas[0].temas[0].selected);
        Assert.True(Play.Find("Canvas/MainMenu").activeInHierarchy);
        Assert.Empty(Play.Exceptions());
    }
}
