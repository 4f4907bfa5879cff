/*
 * Plays classic mode through scripted UI steps and checks the data and scene behind it: players,
 * paths, questions from the XML banks, wedges, the saved game in PlayerPrefs and the biology rule.
 * A test starts either with SetUp, which builds a new two-player course-1 game from the menu, or
 * with Continue, which writes a saved game into PlayerPrefs and resumes it. Each move calls Roll,
 * Go and Answer in that order: Roll waits for the die and returns the marked squares, Go taps one
 * and returns the canvas whose countdown starts, and Answer clicks there. Waits poll in quarter
 * seconds through WaitUntil, which fails the test on time-out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Classic mode: set-up, play, the end, options and the saved game; then the path and biology rules.</summary>
public class ClassicTests
{
    /// <summary>
    /// Game, Players and Current are looked up again on each use; Current indexes the players by
    /// idPlayerTurn, so it follows the turn as it passes.
    /// </summary>
    static ClassicModeManager Game { get { return Play.Get<ClassicModeManager>("GameController"); } }
    static ClassicModeData.Player[] Players { get { return ClassicModeData.instance.players; } }
    static ClassicModeData.Player Current { get { return Players[Game.idPlayerTurn]; } }
    /// <summary>
    /// Reads a bool field of the manager by name, such as canThrowDice or canSelectCasilla.
    /// </summary>
    static bool Flag(string field) { return (bool)Make.Get(Game, field); }
    /// <summary>
    /// False for a missing object as well as for one under an inactive parent, since
    /// activeInHierarchy needs the whole chain active.
    /// </summary>
    static bool Shown(string path) { GameObject g = Host.Find(path); return g != null && g.activeInHierarchy; }

    static void WaitUntil(Func<bool> done, float seconds = 30)
    {
        // Polls in 0.25-second steps: the default 30 seconds allows 120 polls; done() is checked
        // once more after the loop, so a change on the last step still passes.
        for (float t = 0; t < seconds && !done(); t += 0.25f) Play.Do("wait 0.25");
        Assert.True(done(), "timed out");
    }

    /// <summary>Two players, course 1: Ana on character 2, then character 5 with no name; turn dice; start.</summary>
    static void SetUp()
    {
        Play.Start();
        // The second player types no name and so gets the placeholder "Jugador 2"; ThrowDices on
        // the turns screen decides the turn order, which is why tests read turns from the data.
        Play.Do("click Canvas/MainMenu/Button_Clasico", "wait 2",
            "click Canvas/LanguageSelection/PanelLanguageSelection/Button_Accept", "wait 1",
            "toggle modoClasico/Canvas/Courses/Toggle_1ESO",
            "click modoClasico/Canvas/Button_Continue",
            "tap ClassicSetup/Stage/Characters/Character2/2",
            "click ClassicSetup/Canvas/CharacterSelect/Button_Next",
            "type ClassicSetup/Canvas/PlayerName/InputField_Name Ana",
            "click ClassicSetup/Canvas/PlayerName/Button_Next",
            "tap ClassicSetup/Stage/Characters/Character5/5",
            "click ClassicSetup/Canvas/CharacterSelect/Button_Next",
            "click ClassicSetup/Canvas/PlayerName/Button_Next",
            "click ClassicSetup/Canvas/TurnsScreen/Button_ThrowDices", "wait 1",
            "click ClassicSetup/Canvas/TurnsScreen/Button_Start", "wait 3");
    }

    /// <summary>A saved game of two players (Ana with the given wedges and square, player 2 on Casilla_0), continued from the menu.</summary>
    static void Continue(string quesitos, string casilla, bool course1 = true)
    {
        Play.Start();
        // GameCreated 1 marks a saved game; with course1 false the course-2 flag is set instead,
        // which the biology test uses for its second case.
        var ints = new Dictionary<string, int> { { "GameCreated", 1 }, { "NumPlayers", 2 }, { "PrimeroESO", course1 ? 1 : 0 }, { "SegundoESO", course1 ? 0 : 1 },
            { "TerceroESO", 0 }, { "CuartoESO", 0 }, { "GameTurn", 1 }, { "P1_idCharacter", 2 }, { "P1_turn", 1 }, { "P2_idCharacter", 5 }, { "P2_turn", 2 } };
        foreach (var p in ints) PlayerPrefs.SetInt(p.Key, p.Value);
        PlayerPrefs.SetString("P1_name", "Ana");
        // quesitos has one '0' or '1' per wedge, six characters; "111111" means every wedge is
        // won.
        PlayerPrefs.SetString("P1_quesitos", quesitos);
        PlayerPrefs.SetString("P1_casillaActual", casilla);
        PlayerPrefs.SetString("P2_name", "Bea");
        PlayerPrefs.SetString("P2_quesitos", "000000");
        PlayerPrefs.SetString("P2_casillaActual", "Casilla_0");
        // With a game saved, Clasico opens the PopUp_GameCreated choice, and Continue there
        // resumes the game.
        Play.Do("click Canvas/MainMenu/Button_Clasico", "click Canvas/PopUp_GameCreated/Button_Continue", "wait 3");
    }

    /// <summary>Taps the current player's die; returns the marked squares.</summary>
    static List<string> Roll()
    {
        WaitUntil(() => Flag("canThrowDice"));
        // Characters are listed by idCharacter − 1, so character 2 is characters[1].
        Transform character = Game.characters[Current.idCharacter - 1];
        Play.Do("tap " + Host.PathOf(character) + "/Model/Dado/Model");
        // Waits at most 5 seconds for squares to be marked; names are sorted so lists compare
        // equal whatever order the find returns.
        WaitUntil(() => Flag("canSelectCasilla"), 5);
        return GameObject.FindGameObjectsWithTag("Proposal").Select(g => g.name).OrderBy(n => n).ToList();
    }

    static Casilla Square(string name) { return Play.Get<Casilla>("Casillas/" + name); }

    static readonly string[] Canvases = { "Canvas_Question", "Canvas_Chesse_Question", "Canvas_QuestionsRound", "Canvas_LastQuestion" };
    /// <summary>
    /// Plain and Cheese skip Cultura and Electricidad squares; the cheese step reads its wedge
    /// index from a list of four subjects without them, where those two would give −1.
    /// </summary>
    static bool Plain(Casilla s) { return s.boxType == "Question" && s.boxSubType != "Cultura" && s.boxSubType != "Electricidad"; }
    static bool Cheese(Casilla s) { return s.boxType == "CheeseQuestion" && s.boxSubType != "Cultura" && s.boxSubType != "Electricidad"; }

    /// <summary>Taps the first marked square that fits; returns the question canvas that then asks.</summary>
    static QuestionsManager Go(List<string> marked, Func<Casilla, bool> pick)
    {
        // First throws when no marked square fits, which fails the test.
        Play.Do("tap Casillas/" + marked.First(n => pick(Square(n))));
        QuestionsManager q = null;
        // The asking canvas is the one of the four with a pending CountDown invoke; q is set
        // inside the predicate, so the wait ends holding it.
        WaitUntil(() => (q = Canvases.Select(n => Play.Get<QuestionsManager>(n)).FirstOrDefault(m => m.IsInvoking("CountDown"))) != null);
        return q;
    }

    static void Answer(QuestionsManager q, bool right)
    {
        // Clicks the first answer button whose tag matches: Right_Answer for a right answer, any
        // other tag for a wrong one.
        Play.Do("click " + Host.PathOf(q.answerButtons.First(b => (b.tag == "Right_Answer") == right).transform));
    }

    /// <summary>The bank row whose question the canvas shows, from the shipped XML files.</summary>
    static XElement BankRow(string file, string question)
    {
        // Loads the file from StreamingAssets on every call and gives null when no row has exactly
        // the shown question text.
        return XDocument.Load(Path.Combine(Application.streamingAssetsPath, file)).Root.Elements("Row")
            .FirstOrDefault(r => (string)r.Element("question") == question);
    }

    [Fact]
    public void SetUpGivesNamesTurnsAndStartsOnTheCentralSquare()
    {
        SetUp();
        Assert.Equal(new[] { "Ana", "Jugador 2" }, Players.Select(p => p.name));
        Assert.Equal(new[] { 2, 5 }, Players.Select(p => p.idCharacter));
        // Turn numbers are compared sorted, since the turn dice decide who gets 1 and who 2.
        Assert.Equal(new[] { 1, 2 }, Players.Select(p => p.turn).OrderBy(t => t));
        Assert.Equal(new[] { true, false, false, false }, ClassicModeData.instance.cursosSeleccionados);

        Assert.Equal("1_ClassicMode_PC", Engine.LoadedLevel);
        foreach (ClassicModeData.Player p in Players)
        {
            // A character stands under a position of a square's Positions child, so the square is
            // three parents up.
            Assert.Equal("Casilla_0", Game.characters[p.idCharacter - 1].parent.parent.parent.name);
            Assert.Equal(p.name, Play.Get<Text>("Canvas_HUD/Ficha" + p.turn + "/PlayerName").text);
        }
        // Two players fill only Ficha1 and Ficha2 on the HUD.
        Assert.Null(Host.Find("Canvas_HUD/Ficha3"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackFromTheNameScreenGivesTheSelectViewAndTheChosenCharacterBack()
    {
        Play.Start();
        Play.Do("click Canvas/MainMenu/Button_Clasico", "wait 2", "click Canvas/LanguageSelection/PanelLanguageSelection/Button_Accept", "wait 1",
            "toggle modoClasico/Canvas/Courses/Toggle_1ESO", "click modoClasico/Canvas/Button_Continue",
            "tap ClassicSetup/Stage/Characters/Character2/2", "click ClassicSetup/Canvas/CharacterSelect/Button_Next",
            "tap ClassicSetup/Stage/Characters/Character4/4", "click ClassicSetup/Canvas/PlayerName/Button_Back");
        MenuClassicMode m = Play.Get<MenuClassicMode>("MenuManager");
        Transform camera = Play.Find("ClassicCamera").transform;
        // Back from the name screen returns the camera to the player-selection position and
        // rotation.
        Assert.Equal((m.cameraPositonPlayersSelection, m.cameraRotationPlayersSelection), (camera.position, camera.eulerAngles));
        Assert.NotNull(Host.Find("ClassicSetup/Stage/Characters/Character2/Model"));
        Play.Do("click ClassicSetup/Canvas/CharacterSelect/Button_Next", "click ClassicSetup/Canvas/PlayerName/Button_Next");
        // After the detour the first player still has character 2.
        Assert.Equal(2, Players[0].idCharacter);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlayRollsMovesAsksAndPassesTheTurn()
    {
        SetUp();
        Play.Do("click Canvas_Start/Button_Start");
        int turn = Game.gameTurn;

        // The roll marks the ends of the paths that PathManager computed, each the roll long.
        List<string> marked = Roll();
        // The rolled number is read from the die's Number TextMesh.
        int roll = int.Parse(Game.characters[Current.idCharacter - 1].Find("Model/Dado/Number").GetComponent<TextMesh>().text);
        string shown = Host.Show();
        Assert.Contains("/Model/Dado/Number: " + roll + "\n", shown);
        // In the scene dump each marked square appears as a three-part path ending in "Particles:
        // (particles)"; the middle part is the square's name, and these names have to equal the
        // marked list.
        Assert.Equal(marked, shown.Split('\n').Select(l => l.Split('/')).Where(l => l.Length == 3 && l[2] == "Particles: (particles)").Select(l => l[1]).OrderBy(n => n));
        List<PathManager.Path> paths = Game.GetComponent<PathManager>().caminos;
        // Every marked square ends at least one computed path, and every path ends on a marked
        // square.
        Assert.Equal(marked, paths.Select(p => p.pathList.Last().name).Distinct().OrderBy(n => n));
        foreach (PathManager.Path p in paths)
        {
            // The first entry is the start square, and Teletransporte and Barco squares take no
            // step: a roll of 3 through one Barco square gives five entries, four after the start,
            // three of them counted.
            Assert.Equal(roll, p.pathList.Skip(1).Count(t => t.GetComponent<Casilla>().boxType != "Teletransporte" && t.GetComponent<Casilla>().boxType != "Barco"));
            // Each step goes to a square in the previous square's links.
            for (int i = 1; i < p.pathList.Count; i++) Assert.Contains(p.pathList[i], p.pathList[i - 1].GetComponent<Casilla>().links);
        }

        // A question square: the character moves there, the bank's question shows and InfoLog names it.
        QuestionsManager q = Go(marked, Plain);
        Casilla square = Square(Current.casillaActual);
        // After the walk the character stands under the square named by casillaActual.
        Assert.Equal(square.transform, Game.characters[Current.idCharacter - 1].parent.parent.parent);
        Assert.Equal("Canvas_Question", q.name);
        string subject = square.boxSubType.TrimEnd('$');
        XMLParseManager xml = GameObject.FindWithTag("XML").GetComponent<XMLParseManager>();
        string[] info = Play.Get<Text>("Canvas_Info/InfoLog").text.Split(' ');
        // InfoLog begins "C 0 M <subtype> T <topic index>": course index 0 and the square's own
        // subtype, with the sixth token indexing the subject's temas.
        Assert.Equal(new[] { "C", "0", "M", square.boxSubType, "T" }, info.Take(5));
        string tema = xml.cursos[0].asignaturas.First(a => a.asignatura == subject).temas[int.Parse(info[5])].tema;
        // The bank file is "<course>/<subject>/<course>-<subject>-<tema>.xml" with the subtype's
        // trailing '$' trimmed, so "Fisica$" looks in "1/Fisica/".
        XElement row = BankRow("1/" + subject + "/1-" + subject + "-" + tema + ".xml", q.question_Text.text);
        Assert.NotNull(row);
        // The four shown answers are the row's four in any order, and the button tagged
        // Right_Answer shows answer1.
        Assert.Equal(new[] { "answer1", "answer2", "answer3", "answer4" }.Select(a => (string)row.Element(a)).OrderBy(a => a), q.answers_Texts.Select(t => t.text).OrderBy(a => a));
        Assert.Equal((string)row.Element("answer1"), q.answerButtons.Single(b => b.tag == "Right_Answer").GetComponentInChildren<Text>().text);

        // A right answer keeps the turn; a right cheese answer lights the wedge.
        Answer(q, true);
        marked = Roll();
        // A right answer keeps the turn, so the same player rolls again.
        Assert.Equal(turn, Game.gameTurn);
        q = Go(marked, Cheese);
        // The wedge index follows this four-subject order, so a Fisica cheese square lights
        // Quesito1.
        int wedge = new[] { "Matematicas", "Fisica", "Geografia", "Literatura" }.ToList().IndexOf(Square(Current.casillaActual).boxSubType);
        Answer(q, true);
        WaitUntil(() => Flag("canThrowDice"));
        Assert.True(Play.Get<Image>("Canvas_HUD/Ficha" + turn + "/Quesito" + wedge).enabled);
        Assert.Equal('1', Current.quesitos[wedge]);

        // A wrong answer passes the turn, and so does a time-out.
        Answer(Go(Roll(), Plain), false);
        WaitUntil(() => Flag("canThrowDice"));
        // turn % 2 + 1 swaps the two turns: 1 gives 2, and 2 gives 1.
        Assert.Equal(turn % 2 + 1, Game.gameTurn);
        Go(Roll(), Plain);
        // The 41-second wait lets the question's countdown run out unanswered, which passes the
        // turn back to the first player.
        Play.Do("wait 41");
        WaitUntil(() => Flag("canThrowDice"));
        Assert.Equal(turn, Game.gameTurn);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AllWedgesLeadToTheRoundTheVideoTheLastQuestionAndTheWinner()
    {
        // With all six wedges and a start on Casilla_1, reaching Casilla_0 opens the round of
        // questions.
        Continue("111111", "Casilla_1");
        Play.Do("click Canvas_Start/Button_Start");
        // Right answers keep the turn until a roll reaches the central square.
        for (int i = 0; i < 10 && !Shown("Canvas_QuestionsRound"); i++)
        {
            List<string> marked = Roll();
            // The central square is taken once marked; otherwise any question square answered
            // right keeps the turn for another roll, at most ten rolls in all.
            if (marked.Contains("Casilla_0")) { Play.Do("tap Casillas/Casilla_0"); WaitUntil(() => Shown("Canvas_QuestionsRound")); }
            else Answer(Go(marked, s => s.boxType.EndsWith("Question")), true);
        }
        QuestionsManager round = Play.Get<QuestionsManager>("Canvas_QuestionsRound");
        for (int i = 0; i < 6; i++)
        {
            WaitUntil(() => round.IsInvoking("CountDown"));
            // Answers alternate, three right of six, and play still goes on to the video and the
            // last question.
            Answer(round, i % 2 == 0);
        }
        WaitUntil(() => Game.movieManager.movieCamera.enabled, 5);
        QuestionsManager last = Play.Get<QuestionsManager>("Canvas_LastQuestion");
        WaitUntil(() => last.IsInvoking("CountDown"), 10);
        Answer(last, true);
        WaitUntil(() => Shown("Canvas_EndGame"), 10);
        Assert.True(Play.Get<Camera>("EndStage/EndCamera").enabled);
        // The first player, on character 2, is the one placed on the end stage's pivot.
        Assert.Equal("Character2", Play.Find("EndStage/Pivot").transform.GetChild(0).name);
        // Finishing the game clears the saved-game flag.
        Assert.Equal(0, PlayerPrefs.GetInt("GameCreated"));

        Play.Do("click Canvas_EndGame/Button_Exit", "wait 2");
        Assert.Equal("0_Menu", Engine.LoadedLevel);
        Assert.True(Shown("Canvas/MainMenu"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OptionsMapAndTheSavedGame()
    {
        SetUp();
        Play.Do("click Canvas_Start/Button_Start");
        WaitUntil(() => Flag("canThrowDice"));
        Play.Do("click Canvas_Options/Button_Map");
        Assert.True(Shown("MapCamera") && !Shown("Terrain"));
        Assert.NotNull(Host.Find("Canvas_HUD_Mapa/Ficha/FICHA_MAPA"));
        Play.Do("click Canvas_Options/Button_Map_Back", "wait 0.1");
        Assert.True(!Shown("MapCamera") && Shown("Terrain"));
        Assert.Null(Host.Find("Canvas_HUD_Mapa/Ficha/FICHA_MAPA"));

        // A wedge, then a wrong answer passing the turn; then exit with saving.
        int first = Game.idPlayerTurn;
        Answer(Go(Roll(), Cheese), true);
        Answer(Go(Roll(), Plain), false);
        WaitUntil(() => Flag("canThrowDice"));
        // These values are taken just before the exit with saving, to compare against the resumed
        // game.
        string quesitos = Players[first].quesitos, casilla = Players[first].casillaActual;
        int turn = Game.gameTurn;
        Play.Do("click Canvas_Options/Button_Exit", "click Canvas_Options/PopUp_Exit/Button_Yes",
            "click Canvas_Options/PopUp_SaveGame/Button_Yes", "wait 2");
        Assert.Equal("0_Menu", Engine.LoadedLevel);

        // Continue restores players, wedges, squares and the turn.
        Play.Do("click Canvas/MainMenu/Button_Clasico", "click Canvas/PopUp_GameCreated/Button_Continue", "wait 3");
        Assert.Equal("1_ClassicMode_PC", Engine.LoadedLevel);
        Assert.Equal(new[] { "Ana", "Jugador 2" }, Players.Select(p => p.name));
        Assert.Equal(quesitos, Players[first].quesitos);
        Assert.Equal(turn, Game.gameTurn);
        Assert.Equal(casilla, Game.characters[Players[first].idCharacter - 1].parent.parent.parent.name);
        // The lit image is the wedge of the first '1' in the saved quesitos.
        Assert.True(Play.Get<Image>("Canvas_HUD/Ficha" + Players[first].turn + "/Quesito" + quesitos.IndexOf('1')).enabled);

        // Leaving without saving keeps the saved game; New game clears it.
        Play.Do("click Canvas_Start/Button_Start", "wait 1", "click Canvas_Options/Button_Exit", "click Canvas_Options/PopUp_Exit/Button_Yes",
            "click Canvas_Options/PopUp_SaveGame/Button_No", "wait 2", "click Canvas/MainMenu/Button_Clasico", "click Canvas/PopUp_GameCreated/Button_NewGame", "wait 2");
        // New game after a no-save exit clears the flag and the first name (GetString gives "" for
        // a missing key too) and goes back to the language screen.
        Assert.Equal(0, PlayerPrefs.GetInt("GameCreated"));
        Assert.Equal("", PlayerPrefs.GetString("P1_name"));
        Assert.True(Shown("Canvas/LanguageSelection"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABoatCrossingSailsToTheIslandsBoatSquareAndWalksOn()
    {
        Continue("000000", "Casilla_6");
        Play.Do("click Canvas_Start/Button_Start");
        List<string> marked = Roll();
        List<PathManager.Path> paths = Game.GetComponent<PathManager>().caminos;
        // Picks the first marked square whose path passes Casilla_16.
        string end = marked.First(n => paths.First(p => p.pathList.Last().name == n).pathList.Any(t => t.name == "Casilla_16"));
        Transform character = Game.characters[Current.idCharacter - 1];
        Play.Do("tap Casillas/" + end);
        // Waits up to 20 seconds until the character stands under a Positions child of the chosen
        // square.
        WaitUntil(() => character.parent != null && Host.PathOf(character.parent).StartsWith("Casillas/" + end + "/Positions/"), 20);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BiologyTakesOverFisicaSquaresOnlyWithTheFirstCourse()
    {
        Continue("000000", "Casilla_0");
        Casilla[] fisica = Game.casillas.GetComponentsInChildren<Casilla>().Where(s => s.boxSubType.StartsWith("Fisica")).ToArray();
        // With course 1 every Fisica square, plain or cheese, has the subtype "Fisica$" and the
        // Biologia material.
        Assert.All(fisica.Where(s => s.boxType == "Question"), s => Assert.Equal(("Fisica$", "Biologia"), (s.boxSubType, s.GetComponent<Renderer>().sharedMaterial.name)));
        Assert.All(fisica.Where(s => s.boxType == "CheeseQuestion"), s => Assert.Equal(("Fisica$", "Biologia"), (s.boxSubType, s.GetComponent<Renderer>().sharedMaterial.name)));
        // BIO_PERCENT is 4 with course 1 alone, 2 with all four courses and 0 without course 1.
        foreach (var (courses, percent) in new[] { (new[] { true, false, false, false }, 4), (new[] { true, true, true, true }, 2), (new[] { false, true, true, true }, 0) })
        {
            // SetBioPercent works from cursosSeleccionados, so each case assigns the flags first.
            ClassicModeData.instance.cursosSeleccionados = courses;
            ClassicModeData.instance.SetBioPercent();
            Assert.Equal(percent, ClassicModeData.BIO_PERCENT);
        }

        // A saved course-2 game leaves the Fisica squares with their plain subtype and the Fisica
        // material.
        Continue("000000", "Casilla_0", false);
        fisica = Game.casillas.GetComponentsInChildren<Casilla>().Where(s => s.boxSubType.StartsWith("Fisica")).ToArray();
        Assert.All(fisica, s => Assert.Equal(("Fisica", "Fisica"), (s.boxSubType, s.GetComponent<Renderer>().sharedMaterial.name)));
    }
}
