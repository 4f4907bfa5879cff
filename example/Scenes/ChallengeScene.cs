using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 2_ChallengeMode_PC, built in code: the GameController (ChallengeModeManager, ChallengePathManager,
/// ChallengeStats, ChallengeOptionsManager, EndChallengeMode), the HUD token Ficha1, the score and the
/// right/wrong counters, the countdown, the time-over panel, six characters, the board, the game camera, the
/// question canvases and selector, options, config, map, the infographic video, the end screen with its
/// stats and quit popup, the particle prefabs and the start panel.
/// </summary>
public static class ChallengeScene
{
    static readonly string[] Subjects = { "Matematicas", "Fisica", "Geografia", "Literatura", "Cultura", "Electricidad" };

    /// <summary>
    /// The squares of the board, laid out as the classic one (Rigs.Board). Every square lies on a loop, so a locked square (passed over at no cost) never cuts the others off; and
    /// every loop holds a square that never locks and costs a move (the centre, or the Dices squares 6 and 12),
    /// so a walk over locked, teleport and boat squares always ends.
    /// </summary>
    static readonly string[,] Squares =
    {
        { "CentralBox", "" },
        { "Question", "Matematicas" }, { "CheeseQuestion", "Matematicas" }, { "Question", "Fisica" },
        { "CheeseQuestion", "Fisica" }, { "Question", "Geografia" }, { "Dices", "" },
        { "CheeseQuestion", "Geografia" }, { "Question", "Literatura" }, { "CheeseQuestion", "Literatura" },
        { "Question", "Fisica" }, { "CheeseQuestion", "Cultura" }, { "Dices", "" },
        { "Teletransporte", "" }, { "Teletransporte", "" }, { "Barco", "" }, { "Barco", "" },
        { "Question", "Electricidad" }, { "Question", "Cultura" }, { "CheeseQuestion", "Electricidad" },
    };

    public static void Build()
    {
        GameObject controller = Make.Go("GameController");
        controller.tag = "GameController";
        ChallengeModeManager game = controller.AddComponent<ChallengeModeManager>();
        ChallengePathManager paths = controller.AddComponent<ChallengePathManager>();
        ChallengeStats stats = controller.AddComponent<ChallengeStats>();
        ChallengeOptionsManager options = controller.AddComponent<ChallengeOptionsManager>();
        EndChallengeMode end = controller.AddComponent<EndChallengeMode>();

        game.gameCamera = Rigs.GameCamera(new Vector3(0, 40, -40));
        Rigs.PlayerLights();
        game.hud = Rigs.Hud(1);
        game.avatars = Rigs.Avatars();
        game.characters = Rigs.GameCharacters(null);
        game.casillas = Rigs.Board(Squares);
        game.matFisca = Make.Material("Fisica");
        game.matBiologia = Make.Material("Biologia");
        game.lockedGoodBox = Make.Material("LockedGood");
        game.lockedBadBox = Make.Material("LockedBad");

        // Score and the running right/wrong counters (ChallengeStats parses them back, so they start at "0")
        Transform score = Make.Ui("Canvas_Score", null).transform;
        game.scoreText = Make.Text(score, "Score", "0");
        stats.rightText = Make.Text(score, "Right", "0");
        stats.wrongText = Make.Text(score, "Wrong", "0");

        // Countdown, time over, retry message
        game.conuntDownPanel = Make.Ui("Canvas_CountDown", null);
        game.conuntDownText = Make.Text(game.conuntDownPanel.transform, "Text");
        game.panelTimeOver = Make.Ui("Canvas_TimeOver", null);
        Make.Set(game, "textEndMatch", Make.Text(game.panelTimeOver.transform, "TextEndMatch"));
        Make.Button(game.panelTimeOver.transform, "Button_Continue", game.PressEndMatch, "Continuar");
        game.retryMessage = Make.Ui("RetryMessage", null, false);
        Make.Text(game.retryMessage.transform, "Text", "¡Inténtalo otra vez!");

        game.canvasQuestion = Rigs.QuestionCanvas<ChallengeQuestionsManager>("Canvas_Question", game, "_ReceiveAnswer").gameObject;
        game.canvasChesseQuestion = Rigs.QuestionCanvas<ChallengeQuestionsManager>("Canvas_Chesse_Question", game, "_ReceiveChesseAnswer").gameObject;
        game.canvasQuestionsRound = Rigs.QuestionCanvas<ChallengeQuestionsManager>("Canvas_QuestionsRound", game, "_ReceiveRoundAnswer").gameObject;
        game.canvasLastQuestion = Rigs.QuestionCanvas<ChallengeQuestionsManager>("Canvas_LastQuestion", game, "_ReceiveLastAnswer").gameObject;
        game.questionSelector = Rigs.QuestionSelector(game, Subjects);

        Transform prefabs = Make.Go("Prefabs", null, new Vector3(0, -500, 0)).transform;
        game.goodParticle = Rigs.ParticleTemplate(prefabs, "GoodParticles");
        game.badParticle = Rigs.ParticleTemplate(prefabs, "BadParticles");
        game.chesseParticles = Rigs.ParticleTemplate(prefabs, "CheeseParticles");
        Rigs.ParticleTemplate(game.chesseParticles.transform, "CFXM4 Mid Circle");
        paths.particlesCasilla = new[] { Rigs.ParticleTemplate(prefabs, "CellParticles"), Rigs.ParticleTemplate(prefabs, "CheeseCellParticles") };
        game.movieManager = Rigs.MovieScreen(controller, 3);

        // Options, config, map (with the score HUD shown while it is open)
        GameObject canvasOptions = Rigs.OptionsCanvas(options, false);
        Rigs.ConfigCanvas(options, canvasOptions);
        Rigs.MapView(options, game.hud);
        options.scoreHUD = Make.Ui("ScoreHUD", GameObject.Find("Canvas_HUD_Mapa").transform, false);
        Make.Text(options.scoreHUD.transform, "Title", "Puntos");
        game.challengeOptionsManager = options;

        EndScreen(end, stats);
        Rigs.StartPanel(game);
    }

    /// <summary>The end screen with ChallengeStats' Texts and the quit popup that its Button_Exit opens.</summary>
    static void EndScreen(EndChallengeMode end, ChallengeStats stats)
    {
        Transform c = Rigs.EndScreen(end, "ShowPopup").transform;
        stats.playerInfo = Make.Text(c, "PlayerInfo");
        stats.gameTime = Make.Text(c, "GameTime");
        Transform answers = Make.Ui("Stats", c).transform;
        stats.textos = Subjects.Select(s => Make.Text(answers, s)).ToArray();
        Transform towers = Make.Ui("Torres", c).transform;
        stats.torres = Subjects.Select(s => Make.Text(towers, s)).ToArray();
        stats.torresTotal = Make.Text(c, "TorresTotal");
        stats.textoTotal = Make.Text(c, "TextoTotal");
        stats.puntos = Make.Text(c, "Puntos");
        GameObject popup = Make.Ui("PopUp_Quit", c);
        Make.Text(popup.transform, "Text", "¿Volver al menú?");
        Make.Button(popup.transform, "Button_Yes", end._EXIT_GAME, "Sí");
        Make.Button(popup.transform, "Button_No", end.HidePopup, "No");
        Make.Set(end, "popupQuitConfirmation", popup);
    }
}
