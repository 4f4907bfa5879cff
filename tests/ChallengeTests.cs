/*
 * Drives challenge mode end to end with scripted UI steps. Each test starts at the main menu, goes
 * through the set-up screens with ToSetup or StartGame, and then checks the game scene's objects,
 * texts and data. The helpers build their steps from hierarchy paths, so Answer, Move and
 * WaitForTimeOver act on whatever the live scene holds, such as the first character's die or the
 * squares tagged Proposal after a roll. Game looks the manager up again through the GameController
 * tag on every use, so it never holds an object from an earlier scene. Every test ends by
 * asserting that no exceptions were recorded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Challenge mode: set-up in 0_Menu, play, time over and the end screen in 2_ChallengeMode_PC, options.</summary>
public class ChallengeTests
{
    /// <summary>
    /// S1 is the path prefix of the course-and-settings canvas and S2 that of the
    /// character-and-name canvas; steps append child paths to them.
    /// </summary>
    const string S1 = "modoReto/Canvas/";
    const string S2 = "ChallengeSetup/Canvas/";

    static ChallengeModeManager Game { get { return GameObject.FindWithTag("GameController").GetComponent<ChallengeModeManager>(); } }

    /// <summary>Main menu to the challenge set-up's first screen.</summary>
    static void ToSetup()
    {
        Play.Start();
        // Accepts the language screen, which comes before the set-up's first screen; the waits
        // give each screen change time to finish.
        Play.Do("click Canvas/MainMenu/Button_Reto", "wait 2", "click Canvas/LanguageSelection/PanelLanguageSelection/Button_Accept", "wait 1");
    }

    /// <summary>Set-up to the game scene: course 1, the limit at `minutes` (null: off), show-info as asked, character 1.</summary>
    static void StartGame(int? minutes, bool showInfo)
    {
        ToSetup();
        // Course 1 is the course whose physics squares the AnswersScore test expects to carry the
        // "Fisica$" subtype.
        Play.Do("toggle " + S1 + "Courses/Toggle_1ESO");
        // With null the limit switch is never clicked, so no time limit runs, as
        // OptionsShowTheMapAndConfigAndExitToTheMenu checks through the hidden countdown.
        if (minutes != null)
        {
            Play.Do("click " + S1 + "Settings/Switch_TimeLimit");
            // The picker starts at 10 minutes (five clicks give "5 min" in the first test), so
            // Less is clicked 10 − minutes times: for minutes 1, m runs from 10 down to 2, nine
            // clicks.
            for (int m = 10; m > minutes; m--) Play.Do("click " + S1 + "Settings/SetTime/Minutes/Button_Less");
        }
        if (showInfo) Play.Do("click " + S1 + "Settings/Switch_ShowInfo");
        // The typed name is what the end screen's PlayerInfo later shows; Start on Canvas_Start
        // begins play, so tests calling StartGame are already in play.
        Play.Do("click " + S1 + "Button_Continue", "tap ChallengeSetup/Stage/Characters/Character1/1", "click " + S2 + "CharacterSelect/Button_Next",
            "type " + S2 + "PlayerName/InputField_Name Ana", "click " + S2 + "PlayerName/Button_Next", "wait 2", "click Canvas_Start/Button_Start");
    }

    /// <summary>The click on the right (or a wrong) answer of a question canvas, found by the Right_Answer tag.</summary>
    static string Answer(string canvas, bool right)
    {
        // Takes the first button whose tag matches the wanted rightness, so with right false any
        // wrong answer will do; if none matches, First throws and the test fails.
        Button b = Play.Find(canvas).GetComponentsInChildren<Button>().First(x => (x.tag == "Right_Answer") == right);
        return "click " + Host.PathOf(b.transform);
    }

    /// <summary>Rolls the die, walks to the first reachable square of that type and waits for its question.</summary>
    static Casilla Move(string boxType, string canvas)
    {
        // The die is Model/Dado/Model under the first character, so Move only serves the
        // one-player games that StartGame sets up.
        Play.Do("tap " + Host.PathOf(Game.characters[0].Find("Model/Dado/Model")), "wait 2");
        // Squares tagged Proposal are the ones the roll can reach; ordering by name makes the
        // choice repeatable ("Casilla_10" sorts before "Casilla_2"), and if no reachable square
        // has the type, First throws.
        Casilla target = GameObject.FindGameObjectsWithTag("Proposal").Select(g => g.GetComponent<Casilla>())
            .Where(c => c.boxType == boxType).OrderBy(c => c.name).First();
        Play.Do("tap " + Host.PathOf(target.transform));
        // Polls at most 40 half-second waits, 20 seconds in all, for the walk to end and the
        // canvas to open; the assert after the loop turns a time-out into a failure.
        for (int i = 0; i < 40 && !Play.Find(canvas).activeSelf; i++) Play.Do("wait 0.5");
        Assert.True(Play.Find(canvas).activeSelf);
        return target;
    }

    static void WaitForTimeOver()
    {
        // Waits the remaining time plus half a second, formatted with the invariant culture so the
        // step always has a dot as decimal separator: 59.2 seconds left gives "wait 59.7".
        Play.Do("wait " + (Game.timeRemaining + 0.5f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.True(Play.Find("Canvas_TimeOver").activeSelf);
    }

    [Fact]
    public void SetUpTakesCoursesTimeLimitInfoCharacterAndNameThenStarts()
    {
        ToSetup();
        // Continue stays disabled and the settings hidden until a course toggle is on.
        Assert.False(Play.Get<Button>(S1 + "Button_Continue").interactable);
        Assert.False(Play.Find(S1 + "Settings").activeSelf);
        Play.Do("toggle " + S1 + "Courses/Toggle_3ESO");
        Assert.True(Play.Get<Button>(S1 + "Button_Continue").interactable);
        // The time picker stays hidden until the limit switch is turned on.
        Assert.False(Play.Find(S1 + "Settings/SetTime").activeSelf);

        Play.Do("click " + S1 + "Settings/Switch_TimeLimit");
        // From 10 minutes, five clicks on Less give 5 minutes, which the data keeps in seconds: 5
        // × 60 = 300.
        for (int i = 0; i < 5; i++) Play.Do("click " + S1 + "Settings/SetTime/Minutes/Button_Less");
        Play.Do("click " + S1 + "Settings/Switch_ShowInfo");
        ChallengeModeData data = ChallengeModeData.instance;
        Assert.Equal("5 min", Play.Get<Text>(S1 + "Settings/SetTime/Minutes/Value").text);
        Assert.True(data.enabledGameTimeLimit);
        Assert.Equal(300f, data.gameTimeLimit);
        Assert.True(data.showInfo);

        Play.Do("click " + S1 + "Button_Continue");
        // The selected courses are four flags in toggle order, so the 3ESO toggle sets index 2.
        Assert.Equal(new[] { false, false, true, false }, data.cursosSeleccionados);
        Assert.False(Play.Get<Button>(S2 + "CharacterSelect/Button_Next").interactable);
        Play.Do("tap ChallengeSetup/Stage/Characters/Character4/4", "click " + S2 + "CharacterSelect/Button_Next");
        // With no name typed, the placeholder "Jugador 1" becomes the player's name, as the checks
        // after the scene load show.
        Assert.Equal("Jugador 1", Play.Get<Text>(S2 + "PlayerName/InputField_Name/Placeholder").text);
        Play.Do("click " + S2 + "PlayerName/Button_Next", "wait 2");

        Assert.Equal("2_ChallengeMode_PC", Application.loadedLevelName);
        Assert.Equal("Jugador 1", data.player.name);
        // Character4 gives idCharacter 4, while the character list and the avatar sprites count
        // from zero: characters[3] and "Avatar3".
        Assert.Equal(4, data.player.idCharacter);
        Assert.Equal("Casillas/Casilla_0/Positions/Pos0", Host.PathOf(Game.characters[3].parent));
        Assert.Equal("Jugador 1", Play.Get<Text>("Canvas_HUD/Ficha1/PlayerName").text);
        Assert.Equal("Avatar3", Play.Get<Image>("Canvas_HUD/Ficha1/Avatar").sprite.name);
        // The countdown starts at the 5 minutes chosen above.
        Assert.Equal("05:00", Play.Get<Text>("Canvas_CountDown/Text").text);
        Assert.Empty(Play.Exceptions());
    }

    [Fact]
    public void BackStepsThroughTheSetUpScreensToTheMainMenu()
    {
        ToSetup();
        Play.Do("toggle " + S1 + "Courses/Toggle_1ESO", "click " + S1 + "Button_Continue", "tap ChallengeSetup/Stage/Characters/Character2/2",
            "click " + S2 + "CharacterSelect/Button_Next", "tap ChallengeSetup/Stage/Characters/Character3/3");
        // The tapped Character3 is shown on PlaceForCharacter.
        Assert.NotNull(Host.Find("ChallengeSetup/Stage/PlaceForCharacter/Model"));
        Play.Do("click " + S2 + "PlayerName/Button_Back");
        Assert.True(Play.Find(S2 + "CharacterSelect").activeSelf);
        // After going back, Character2 again has its Model child.
        Assert.NotNull(Host.Find("ChallengeSetup/Stage/Characters/Character2/Model"));
        Play.Do("click " + S2 + "CharacterSelect/Button_Back");
        Assert.True(Play.Find("modoReto").activeSelf);
        Play.Do("click " + S1 + "Button_Back", "wait 1");
        Assert.True(Play.Find("Canvas/MainMenu").activeSelf);
        Assert.False(Play.Find("ChallengeCamera").activeSelf);
        // Leaving for the main menu unchecks the course toggle and sets the mode back to
        // NOT_SELECTED.
        Assert.False(Play.Get<Toggle>(S1 + "Courses/Toggle_1ESO").isOn);
        Assert.Equal(MenuManager.Modes.NOT_SELECTED, MenuManager.mode);
        Assert.Empty(Play.Exceptions());
    }

    [Fact]
    public void AnswersScoreAndLockSquaresUntilTheTimeRunsOut()
    {
        StartGame(1, false);
        ChallengeModeManager game = Game;
        // Course 1 asks biology on the physics squares, cheese ones too
        Assert.All(game.casillas.GetComponentsInChildren<Casilla>().Where(c => c.boxSubType.StartsWith("Fisica")), c => Assert.Equal("Fisica$", c.boxSubType));
        float time = game.timeRemaining;
        // Opening the map pauses the countdown: after two seconds there the remaining time is
        // unchanged, and it falls again once back on the board.
        Play.Do("click Canvas_Options/Button_Map", "wait 2");
        Assert.Equal(time, game.timeRemaining);
        Play.Do("click Canvas_Options/Button_Map_Back", "wait 1");
        Assert.True(game.timeRemaining < time);

        Casilla right = Move("Question", "Canvas_Question");
        Play.Do(Answer("Canvas_Question", true), "wait 3");
        // A right plain answer gives 25 points and turns the square into a Locked square with the
        // lockedGoodBox material.
        Assert.Equal(25, game.score);
        Assert.Equal("25", Play.Get<Text>("Canvas_Score/Score").text);
        Assert.Equal("Locked", right.boxType);
        Assert.Same(game.lockedGoodBox, right.GetComponent<Renderer>().sharedMaterial);
        Assert.Equal(1, ChallengeModeManager.lockedCells);

        // The locked square is passed over at no cost: a roll of 1 beyond it reaches its other neighbours
        Transform from = right.links.First(l => l.GetComponent<Casilla>().boxType == "Question" || l.name == "Casilla_0");
        ChallengePathManager paths = game.GetComponent<ChallengePathManager>();
        // With a roll of 1 the locked square is never an end, while each of its other neighbours
        // is one, so stepping onto it uses up no part of the roll.
        paths.CalculatePaths(from, 1);
        string[] ends = paths.caminos.Select(p => p.pathList.Last().name).Distinct().ToArray();
        Assert.DoesNotContain(right.name, ends);
        foreach (Transform beyond in right.links.Where(l => l != from)) Assert.Contains(beyond.name, ends);
        // Clearing the list leaves no paths from this check behind for the next real roll.
        paths.caminos.Clear();

        Casilla wrong = Move("Question", "Canvas_Question");
        Play.Do(Answer("Canvas_Question", false), "wait 3");
        // A wrong answer leaves the score at 25, counts one miss and locks the square with the
        // lockedBadBox material.
        Assert.Equal(25, game.score);
        Assert.Equal("1", Play.Get<Text>("Canvas_Score/Wrong").text);
        Assert.Same(game.lockedBadBox, wrong.GetComponent<Renderer>().sharedMaterial);

        Casilla cheese = Move("CheeseQuestion", "Canvas_Chesse_Question");
        Play.Do(Answer("Canvas_Chesse_Question", true), "wait 4");
        // The right cheese answer raises 25 to 100, so it is worth 75 points here.
        Assert.Equal(100, game.score);
        // The wedge index follows this six-subject order once course 1's trailing '$' is trimmed:
        // "Fisica$" gives index 1.
        int wedge = new[] { "Matematicas", "Fisica", "Geografia", "Literatura", "Cultura", "Electricidad" }.ToList().IndexOf(cheese.boxSubType.TrimEnd('$'));
        Assert.True(Play.Get<Image>("Canvas_HUD/Ficha1/Quesito" + wedge).enabled);
        // quesitos holds one character per wedge, '1' for a wedge won.
        Assert.Equal('1', ChallengeModeData.instance.player.quesitos[wedge]);
        Assert.Equal("Locked", cheese.boxType);

        WaitForTimeOver();
        Assert.Equal("¡Tiempo agotado!", Play.Get<Text>("Canvas_TimeOver/TextEndMatch").text);
        // At time over the HUD and the countdown are hidden.
        Assert.False(Play.Find("Canvas_HUD").activeSelf);
        Assert.False(Play.Find("Canvas_CountDown").activeSelf);
        Assert.Empty(Play.Exceptions());
    }

    [Fact]
    public void WithEverySquareLockedTheCentralSquareStartsTheRoundOfSixAndTheEnd()
    {
        StartGame(null, false);
        ChallengeModeManager game = Game;
        // Every square whose type contains "Question", plain or cheese, can be locked; the board
        // has 146 of them.
        Casilla[] lockable = game.casillas.GetComponentsInChildren<Casilla>().Where(c => c.boxType.Contains("Question")).ToArray();
        Assert.Equal(146, lockable.Length);
        foreach (Casilla c in lockable)
        {
            // animateAnswerCharacter works on the square named by casillaActual, so that is set
            // before each call; the 2.6-second wait lets one square finish before the next.
            ChallengeModeData.instance.player.casillaActual = c.name;
            game.animateAnswerCharacter(true, c.boxSubType);
            Play.Do("wait 2.6");
        }
        Assert.All(lockable, c => Assert.Equal("Locked", c.boxType));
        // The player is put back on the central square before the rolls start.
        ChallengeModeData.instance.player.casillaActual = "Casilla_0";

        // Walks over locked squares end on Casilla_0 or a Dices square (which rolls again), until Casilla_0 is reached.
        GameObject round = Play.Find("Canvas_QuestionsRound");
        // At most 30 turns are tried before the final assert reports the failure.
        for (int turn = 0; turn < 30 && !round.activeSelf; turn++)
        {
            // canThrowDice is read by field name; each turn waits up to 20 seconds for it.
            for (int i = 0; i < 40 && !(bool)Make.Get(game, "canThrowDice"); i++) Play.Do("wait 0.5");
            Play.Do("tap " + Host.PathOf(game.characters[0].Find("Model/Dado/Model")), "wait 2");
            // Takes the marked square nearest the world origin; the assert then requires it to be
            // the central square or a Dices square.
            Transform target = GameObject.FindGameObjectsWithTag("Proposal").Select(g => g.transform).OrderBy(t => t.position.magnitude).First();
            Assert.Contains(target.GetComponent<Casilla>().boxType, new[] { "CentralBox", "Dices" });
            Play.Do("tap " + Host.PathOf(target));
            // Waits up to 30 seconds until the round opens or the die can be thrown again, as
            // after a Dices square.
            for (int i = 0; i < 60 && !round.activeSelf && !(bool)Make.Get(game, "canThrowDice"); i++) Play.Do("wait 0.5");
        }
        Assert.True(round.activeSelf);
        foreach (string subject in new[] { "Matematicas", "Fisica", "Geografia", "Literatura", "Cultura", "Electricidad" })
        {
            // The round asks the six subjects in this fixed order, checked through myBoxSubType
            // read by name.
            Assert.Equal(subject, Make.Get(round.GetComponent<ChallengeQuestionsManager>(), "myBoxSubType"));
            Play.Do(Answer("Canvas_QuestionsRound", true), "wait 2.6");
        }
        Assert.Equal("¡Has completado todas las casillas!", Play.Get<Text>("Canvas_TimeOver/TextEndMatch").text);
        Play.Do("click Canvas_TimeOver/Button_Continue", "wait 1.5");
        Assert.True(Play.Find("Canvas_EndGame").activeSelf);
        // 146 locked squares plus the six round questions give 152 of 152.
        Assert.Equal("152 / 152 (100%)", Play.Get<Text>("Canvas_EndGame/TextoTotal").text);
        Assert.Empty(Play.Exceptions());
    }

    [Fact]
    public void TimeOverLeadsToTheEndScreenWithItsStatsAndBackToTheMenu()
    {
        StartGame(1, false);
        // One right and one wrong answer give "1 / 2 (50%)" and 25 points; no wedge was won, so 0
        // of 6 towers and "---" for Matematicas.
        Move("Question", "Canvas_Question");
        Play.Do(Answer("Canvas_Question", true), "wait 3");
        Move("Question", "Canvas_Question");
        Play.Do(Answer("Canvas_Question", false), "wait 3");
        WaitForTimeOver();

        Play.Do("click Canvas_TimeOver/Button_Continue", "wait 1.5");
        Assert.True(Play.Find("Canvas_EndGame").activeSelf);
        Assert.True(Play.Get<Camera>("EndStage/EndCamera").enabled);
        Assert.Equal("EndStage/Pivot/Character1", Host.PathOf(Game.characters[0]));
        Assert.Equal("Victory", Game.characters[0].Find("Model").GetComponentInChildren<Animator>().CurrentState);
        Assert.Equal("1 / 2 (50%)", Play.Get<Text>("Canvas_EndGame/TextoTotal").text);
        Assert.Equal("0 / 6 (0%)", Play.Get<Text>("Canvas_EndGame/TorresTotal").text);
        Assert.Equal("---", Play.Get<Text>("Canvas_EndGame/Torres/Matematicas").text);
        Assert.Equal("25", Play.Get<Text>("Canvas_EndGame/Puntos").text);
        Assert.Equal("Ana (1º de la ESO.)", Play.Get<Text>("Canvas_EndGame/PlayerInfo").text);
        // With a one-minute limit the game time reads from "01:".
        Assert.StartsWith("01:", Play.Get<Text>("Canvas_EndGame/GameTime").text);
        // The default of 1 makes this fail if the key is missing, so the end of the game has to
        // have written 0.
        Assert.Equal(0, PlayerPrefs.GetInt("GameCreated", 1));

        Assert.False(Play.Find("Canvas_EndGame/PopUp_Quit").activeSelf);
        // No closes the quit pop-up and leaves the end screen; Yes then loads 0_Menu.
        Play.Do("click Canvas_EndGame/Button_Exit", "click Canvas_EndGame/PopUp_Quit/Button_No");
        Assert.False(Play.Find("Canvas_EndGame/PopUp_Quit").activeSelf);
        Play.Do("click Canvas_EndGame/Button_Exit", "click Canvas_EndGame/PopUp_Quit/Button_Yes", "wait 2");
        Assert.Equal("0_Menu", Application.loadedLevelName);
        Assert.True(Play.Find("Canvas/MainMenu").activeSelf);
        Assert.Empty(Play.Exceptions());
    }

    [Fact]
    public void WithShowInfoTheVideoPlaysThenTheLastQuestion()
    {
        StartGame(1, true);
        WaitForTimeOver();
        Play.Do("click Canvas_TimeOver/Button_Continue");
        // With show-info on, Continue after time over starts the video under Movie with its
        // camera; 3.5 seconds later the last question shows and the video has stopped.
        Assert.True(Play.Get<UnityEngine.Video.VideoPlayer>("Movie").isPlaying);
        Assert.True(Play.Get<Camera>("Movie/MovieCamera").enabled);
        Play.Do("wait 3.5");
        Assert.True(Play.Find("Canvas_LastQuestion").activeSelf);
        Assert.False(Play.Get<UnityEngine.Video.VideoPlayer>("Movie").isPlaying);

        Play.Do(Answer("Canvas_LastQuestion", true), "wait 4");
        // A right last question gives 100 points, which the end screen credits to the infographic.
        Assert.Equal(100, Game.score);
        Assert.True(Play.Find("Canvas_EndGame").activeSelf);
        Assert.Equal("100 (100 puntos por infografía)", Play.Get<Text>("Canvas_EndGame/Puntos").text);
        Assert.Empty(Play.Exceptions());
    }

    [Fact]
    public void OptionsShowTheMapAndConfigAndExitToTheMenu()
    {
        StartGame(null, false);
        // Without a limit the countdown canvas stays hidden.
        Assert.False(Play.Find("Canvas_CountDown").activeSelf);
        Play.Do("click Canvas_Options/Button_Map");
        Assert.True(Play.Find("MapCamera").activeSelf);
        Assert.False(Play.Find("Terrain").activeSelf);
        Assert.False(Play.Find("Canvas_HUD").activeSelf);
        Assert.True(Play.Find("Canvas_HUD_Mapa/ScoreHUD").activeSelf);
        Assert.NotNull(Host.Find("Canvas_HUD_Mapa/Ficha/FICHA_MAPA"));
        // In map view a die tap marks no square.
        Play.Do("tap " + Host.PathOf(Game.characters[0].Find("Model/Dado/Model")), "wait 2");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Proposal"));

        Play.Do("click Canvas_Options/Button_Map_Back");
        Assert.True(Play.Find("Canvas_HUD").activeSelf);
        // FICHA_MAPA exists only while the map is shown.
        Assert.Null(Host.Find("Canvas_HUD_Mapa/Ficha/FICHA_MAPA"));
        Play.Do("click Canvas_Options/Button_Config");
        Assert.True(Play.Find("Canvas_Config").activeSelf);
        Assert.False(Play.Find("Canvas_Options").activeSelf);
        Play.Do("click Canvas_Config/Button_Back", "click Canvas_Options/Button_Exit");
        Assert.True(Play.Find("Canvas_Options/PopUp_Exit").activeSelf);
        Play.Do("click Canvas_Options/PopUp_Exit/Button_No");
        Assert.True(Play.Find("Canvas_Options/Button_Map").activeSelf);

        ChallengeModeData old = ChallengeModeData.instance;
        Play.Do("click Canvas_Options/Button_Exit", "click Canvas_Options/PopUp_Exit/Button_Yes", "wait 2");
        Assert.Equal("0_Menu", Application.loadedLevelName);
        Assert.True(Play.Find("Canvas/MainMenu").activeSelf);
        // The old instance, held from before the exit, has to compare equal to null once the menu
        // loads; the check uses == rather than Assert.Null, which tests the bare reference.
        Assert.True(old == null);
        Assert.Empty(Play.Exceptions());
    }
}
