/*
 * Builds small scenes with Make and Rigs on a reset engine and calls PathManager, ChallengeStats,
 * LessPlusPanelController, XMLParseManager and ClassroomModeManager directly. Board, Xml's test
 * and Classroom each start with Fresh, so a test owns the whole scene. Classroom builds a
 * two-player board, starts the game and answers through the question manager's handler, advancing
 * time with Engine.Run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Rules the jobs rest on, through the real classes on small object graphs.</summary>
public class RulesTests
{
    /// <summary>
    /// Resets the engine, silences the log and fixes seed 1; the builders call this first, so
    /// nothing from an earlier test remains.
    /// </summary>
    static void Fresh()
    {
        Engine.Reset();
        Engine.Log = TextWriter.Null;
        Engine.Seed(1);
    }

    // ---- PathManager ----

    /// <summary>Squares named Casilla_N with a box type, linked as given ("A-B" both ways, listed in that order).</summary>
    static PathManager Board(Dictionary<int, string> types, params (int a, int b)[] links)
    {
        Fresh();
        // Squares are keyed by their number so links can refer to them.
        var squares = types.ToDictionary(p => p.Key, p => Rigs.Square(null, "Casilla_" + p.Key, Vector3.zero, p.Value));
        foreach (var (a, b) in links) Rigs.Link(squares[a], squares[b]);
        PathManager pm = Make.Go("GameController").AddComponent<PathManager>();
        // Particle templates are given in this order: CellParticles first, CheeseCellParticles
        // second.
        pm.particlesCasilla = new[] { Rigs.ParticleTemplate(null, "CellParticles"), Rigs.ParticleTemplate(null, "CheeseCellParticles") };
        return pm;
    }

    static string[] Marked()
    {
        // Sorted by name so the comparison doesn't depend on scene order.
        return GameObject.FindGameObjectsWithTag("Proposal").Select(g => g.name).OrderBy(n => n).ToArray();
    }

    [Fact]
    public void PathsCountPlainSquaresButNotBoatOrTeleport()
    {
        // 0 - 1 - 2 (boat) - 3 (teleport) ~ 4 (teleport, exit by its first link) - 5 - 6
        PathManager pm = Board(new Dictionary<int, string> { { 0, "Question" }, { 1, "Question" }, { 2, "Barco" },
            { 3, "Teletransporte" }, { 4, "Teletransporte" }, { 5, "Question" }, { 6, "Question" } },
            (0, 1), (1, 2), (2, 3), (4, 5), (3, 4), (5, 6));
        pm.CalculatePaths(GameObject.Find("Casilla_1").transform, 1);

        // One step back reaches Casilla_0; forward, the boat and both teleports don't count, so
        // one step lands on Casilla_5.
        Assert.Equal(new[] { "Casilla_0", "Casilla_5" }, Marked());
        // The stored path still lists the skipped squares between start and end.
        Assert.Contains(pm.caminos, p => string.Join(",", p.pathList.Select(t => t.name)) == "Casilla_1,Casilla_2,Casilla_3,Casilla_4,Casilla_5");
        GameObject five = GameObject.Find("Casilla_5");
        // The marked square gets layer 8 and a Particles child tagged from the first template.
        Assert.Equal(8, five.layer);
        Assert.Equal("CellParticles", five.transform.Find("Particles").tag);
    }

    [Fact]
    public void PathsDoNotCutAcrossABannedTriangle()
    {
        // 100 - 101, triangle 101/124/125, then 124 - 126 and 125 - 127
        var types = new[] { 100, 101, 124, 125, 126, 127 }.ToDictionary(i => i, i => "Question");
        PathManager pm = Board(types, (100, 101), (101, 124), (101, 125), (124, 125), (124, 126), (125, 127));
        // Three steps from 100 go 100, 101, 124, 126 and 100, 101, 125, 127; a path using the
        // 124–125 link would end on 124 or 125, which are not marked.
        pm.CalculatePaths(GameObject.Find("Casilla_100").transform, 3);

        Assert.Equal(new[] { "Casilla_126", "Casilla_127" }, Marked());
        Assert.Equal(2, pm.caminos.Count);
    }

    // ---- ChallengeStats ----

    [Fact]
    public void ChallengeStatsCountBySubjectAndFormatTimes()
    {
        Fresh();
        ChallengeStats stats = Make.Go("Stats").AddComponent<ChallengeStats>();
        stats.rightText = Make.Text(null, "Right", "0");
        stats.wrongText = Make.Text(null, "Wrong", "0");

        // Fisica$ counts as right in slot 1, Electricidad in slot 5, and the unknown wrong answer
        // in slot 0.
        stats.SetStat("Fisica$", true);
        stats.SetStat("Electricidad", true);
        stats.SetStat("Otra", false); // an unknown subject counts as Matematicas
        Assert.Equal(new[] { 0, 1, 0, 0, 0, 1 }, stats.rightQuestions);
        Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, stats.wrongQuestions);
        // The texts show the totals over all subjects.
        Assert.Equal("2", stats.rightText.text);
        Assert.Equal("1", stats.wrongText.text);

        Assert.Equal("02:05", stats.FloatToTime(125.7f, "#00:00"));
        // 3725 s is shown as 62 minutes, not wrapped into hours.
        Assert.Equal("62:05", stats.FloatToTime(3725, "#0:00"));
        Assert.Equal("1:05.25", stats.FloatToTime(65.25f, "0:00.00"));
        // An unsupported format string yields "error".
        Assert.Equal("error", stats.FloatToTime(1, "mm:ss"));
    }

    // ---- LessPlusPanelController ----

    [Fact]
    public void StepperClampsAndHidesButtonsAtTheBounds()
    {
        Fresh();
        AudioManager am = Make.Go("_AudioManager").AddComponent<AudioManager>();
        am.music = am.gameObject.AddComponent<AudioSource>();
        GameObject panel = Make.Ui("Panel", null);
        LessPlusPanelController c = panel.AddComponent<LessPlusPanelController>();
        Button less = Make.Button(panel.transform, "Less"), plus = Make.Button(panel.transform, "Plus");
        Text value = Make.Text(panel.transform, "Value");
        Make.Set(c, "buttonLess", less); Make.Set(c, "buttonPlus", plus);
        Make.Set(c, "textValue", value); Make.Set(c, "textMaxMin", Make.Text(panel.transform, "MaxMin"));
        // Bounds 1 to 10, a step of 5, starting at 3.
        Make.Set(c, "minValue", 1f); Make.Set(c, "maxValue", 10f);
        Make.Set(c, "increaseValue", 5f); Make.Set(c, "defaultValue", 3f); Make.Set(c, "unit", "min");

        c.Intialize();
        Assert.True(less.gameObject.activeSelf && plus.gameObject.activeSelf);
        // 3 goes to 8, then to 10 by clamping, and the plus button hides.
        c.Increase(); c.Increase();
        Assert.Equal(10f, c.value);
        Assert.Equal("10 min", value.text);
        Assert.False(plus.gameObject.activeSelf);
        // 10 goes to 5, then to 1 by clamping, so less hides and plus shows again.
        c.Decrease(); c.Decrease();
        Assert.Equal(1f, c.value);
        Assert.False(less.gameObject.activeSelf);
        Assert.True(plus.gameObject.activeSelf);
        c.SetValue(8); c.SetMaxValue(6); // a lower max pulls the value down
        Assert.Equal(6f, c.value);
        Assert.False(plus.gameObject.activeSelf);
    }

    // ---- XMLParseManager ----

    static XMLParseManager.Asignatura Subject(string name, string tema, string temaIng)
    {
        // Builds a subject with one selected topic carrying its Spanish and English names and an
        // empty question list for the parser to fill.
        var t = new XMLParseManager.Tema { tema = tema, temaIng = temaIng, selected = true, questions = new List<XMLParseManager.Question>() };
        return new XMLParseManager.Asignatura { asignatura = name, temas = new[] { t } };
    }

    /// <summary>Course 1 with one topic a subject, as MenuScene lists them.</summary>
    static XMLParseManager Xml()
    {
        GameObject g = Make.Go("XML");
        // Tagged so that FindWithTag("XML") finds it.
        g.tag = "XML";
        XMLParseManager xml = g.AddComponent<XMLParseManager>();
        xml.cursos = new[] { new XMLParseManager.Curso { curso = "1", asignaturas = new[] {
            Subject("Matematicas", "Numeros", "Numeros"), Subject("Fisica", "Celula", "Cell"),
            Subject("Geografia", "Relieve", "Relief"), Subject("Literatura", "Generos", "Generos") } } };
        return xml;
    }

    [Fact]
    public void XmlReadsTopicFilesInTheChosenLanguageAndTheGeneralBanks()
    {
        Fresh();
        // The language fields are static, so FIS is set back to Spanish after parsing.
        MenuManager.FIS_LANG = MenuManager.Languages.ING;
        MenuManager.GEO_LANG = MenuManager.Languages.ESP;
        XMLParseManager xml = Xml();
        xml.StartParser();
        MenuManager.FIS_LANG = MenuManager.Languages.ESP;

        List<XMLParseManager.Question> numeros = xml.cursos[0].asignaturas[0].temas[0].questions;
        Assert.Equal(5, numeros.Count);
        Assert.Equal(1, numeros[0].id);
        Assert.Equal("¿Cuál es el mínimo común múltiplo de 4 y 6?", numeros[0].question);
        Assert.Equal(new[] { "12", "24", "2", "10" }, new[] { numeros[0].answer1, numeros[0].answer2, numeros[0].answer3, numeros[0].answer4 });
        string cell = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "1/FisicaIng/1-Fisica-Cell.xml"));
        // Every English Cell answer must appear in the English file.
        Assert.All(xml.cursos[0].asignaturas[1].temas[0].questions, q => Assert.Contains(q.answer1, cell));
        Assert.NotEmpty(xml.cursos[0].asignaturas[1].temas[0].questions);

        // The culture bank has six questions, and the first has id 146.
        Assert.Equal(6, xml.cultureQuestions.Count);
        Assert.Equal(146, xml.cultureQuestions[0].id);
        Assert.Equal("Diego Velázquez", xml.cultureQuestions[0].answer1);
        Assert.NotEmpty(xml.electricityQuestions);
        Assert.NotEmpty(xml.infographicQuestions);
        Assert.Empty(Engine.Errors);
    }

    // ---- ClassroomModeManager ----

    /// <summary>Records the messages that ClassroomOptionsManager and EndClassroomMode receive.</summary>
    class Receiver : MonoBehaviour
    {
        /// <summary>
        /// The names of the recorded messages, in the order they arrived.
        /// </summary>
        public readonly List<string> got = new List<string>();
        void ShowOptionsHUD() { got.Add("ShowOptionsHUD"); }
        void _Resume() { }
        void HideOptionsHUD() { }
        void HidePauseResumeButtons() { }
        void ShowEndClassroomMode() { got.Add("ShowEndClassroomMode"); }
    }

    /// <summary>Two players (turns 1 and 2, characters 1 and 2), 10 s questions from course 1, a board of N cells.</summary>
    static ClassroomModeManager Classroom(int cells)
    {
        Fresh();
        // The scene is built between BeginLoad and EndLoad, and one Frame runs before _StartGame.
        Engine.BeginLoad();
        AudioManager am = Make.Go("_AudioManager").AddComponent<AudioManager>();
        am.music = Make.Go("Music", am.transform).AddComponent<AudioSource>();
        am.clock = Make.Go("Clock", am.transform).AddComponent<AudioSource>();
        Make.Go("Transition").AddComponent<Transition>();
        Xml();
        ClassroomModeData data = Make.Go("ClassroomModeData").AddComponent<ClassroomModeData>();
        // 10 s questions, map type 0 and course 1 only.
        data.numPlayers = 2; data.cells = cells; data.questionsTime = 10; data.mapType = 0;
        data.cursosSeleccionados = new[] { true, false, false, false };
        data.SetPlayers(2);
        // Player i gets character i+1 and turn i+1.
        for (int i = 0; i < 2; i++) { data.players[i].name = "P" + (i + 1); data.players[i].idCharacter = i + 1; data.players[i].turn = i + 1; }
        Rigs.GameCamera(new Vector3(0, 20, -20));
        Rigs.PlayerLights();

        GameObject gc = Make.Go("GameController");
        gc.tag = "GameController";
        ClassroomModeManager gm = gc.AddComponent<ClassroomModeManager>();
        gc.AddComponent<Receiver>();
        gm.hud = Rigs.Hud(6);
        gm.avatars = Rigs.Avatars();
        gm.characters = Rigs.GameCharacters(null, false);
        gm.tableros = new[] { Make.Go("Casillas").transform };
        // Cells are placed 3 units apart along z.
        for (int i = 0; i < cells; i++) Rigs.Square<CasillaAula>(gm.tableros[0], "Casilla_" + i, new Vector3(0, 0, 3 * i));
        gm.canvasQuestion = Rigs.QuestionCanvas<ClassroomQuestionsManager>("Canvas_Question", gm, "_ReceiveAnswer").gameObject;
        Engine.EndLoad();

        Engine.Frame();
        gm._StartGame(Rigs.StartPanel(gm));
        Engine.Run(2.5f); // the camera reaches the character, the first question shows
        return gm;
    }

    static ClassroomQuestionsManager Questions(ClassroomModeManager gm) { return gm.canvasQuestion.GetComponent<ClassroomQuestionsManager>(); }

    static void Answer(ClassroomModeManager gm, bool right)
    {
        ClassroomQuestionsManager qm = Questions(gm);
        Assert.True(qm.gameObject.activeInHierarchy, "no question on screen");
        // Passes the button transform whose tag matches the wanted outcome straight to the answer
        // handler.
        qm._ReceiveAnswer(qm.answers_Texts.Select(t => t.transform.parent).First(b => (b.tag == "Right_Answer") == right));
    }

    /// <summary>
    /// Positions live at Casilla_N/Positions/PosK.
    /// </summary>
    static Transform Pos(ClassroomModeManager gm, int cell, int pos) { return gm.casillas.Find("Casilla_" + cell + "/Positions/Pos" + pos); }

    [Fact]
    public void ClassroomRightAnswerMovesToTheNextCellsFreePlaceAndTheLastCellEnds()
    {
        ClassroomModeManager gm = Classroom(3);
        List<string> got = gm.GetComponent<Receiver>().got;
        ClassroomModeData.Player[] players = ClassroomModeData.instance.players;
        // The second character starts on Pos1 of cell 0.
        Assert.Same(Pos(gm, 0, 1), gm.characters[1].parent);

        Answer(gm, true);
        Engine.Run(5);
        Assert.Equal(1, players[0].casillaActual);
        // The first player goes to Pos0 of cell 1, placed exactly there, and the turn passes to
        // player index 1.
        Assert.Same(Pos(gm, 1, 0), gm.characters[0].parent);
        Assert.Equal(Pos(gm, 1, 0).position, gm.characters[0].position);
        Assert.Equal(2, gm.gameTurn);
        Assert.Equal(1, gm.idPlayerTurn);

        Answer(gm, true);
        Engine.Run(5);
        // Pos0 of cell 1 is taken, so the second character lands on Pos1.
        Assert.Same(Pos(gm, 1, 1), gm.characters[1].parent);

        Answer(gm, true);
        Engine.Run(5);
        // The first player reaches cell 2, the last of three, and the end message comes exactly
        // once.
        Assert.Equal(2, players[0].casillaActual);
        Assert.Equal(1, got.Count(m => m == "ShowEndClassroomMode"));
        Assert.Equal(3, got.Count(m => m == "ShowOptionsHUD")); // no turn after the goal
        Assert.False(gm.canvasQuestion.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ClassroomWrongAnswerReboundsWithLessTimeUntilItWouldComeBack()
    {
        ClassroomModeManager gm = Classroom(3);
        ClassroomQuestionsManager qm = Questions(gm);
        string question = qm.question_Text.text;
        Assert.Equal("10", qm.CountDown_Text.text);

        Answer(gm, false); // player 1 fails: player 2 gets the same question with 5 s less
        Engine.Run(4);
        Assert.Equal(5, gm.rebote);
        Assert.Equal(1, gm.idPlayerTurn);
        Assert.Equal(question, qm.question_Text.text);
        // 10 s less the 5 s rebound leaves 5.
        Assert.Equal("5", qm.CountDown_Text.text);

        Engine.Run(8.5f); // player 2 runs out of time: back to player 1 with a new question
        Assert.Contains("Wrong_answer", gm.characters[1].Find("Model").GetComponentInChildren<Animator>().Triggers);
        Assert.Equal(0, gm.rebote);
        Assert.Equal(0, gm.idPlayerTurn);
        Assert.NotEqual(question, qm.question_Text.text);
        Assert.Equal("10", qm.CountDown_Text.text);
        // Nobody moved during the failed rebound.
        Assert.All(ClassroomModeData.instance.players, p => Assert.Equal(0, p.casillaActual));

        Answer(gm, false);
        Engine.Run(4);
        Assert.Equal("5", qm.CountDown_Text.text);
        Answer(gm, true); // a right rebound answer moves player 2 on and ends the rebound
        Engine.Run(5);
        Assert.Equal(1, ClassroomModeData.instance.players[1].casillaActual);
        Assert.Equal(0, gm.idPlayerTurn);
        // The next turn starts back at the full 10 s.
        Assert.Equal("10", qm.CountDown_Text.text);
        Assert.Empty(Engine.Errors);
    }
}
