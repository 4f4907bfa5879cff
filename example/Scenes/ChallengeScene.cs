using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 2_ChallengeMode_PC, built in code: the GameController (ChallengeModeManager, ChallengePathManager,
/// ChallengeStats, ChallengeOptionsManager, EndChallengeMode), the HUD token Ficha1, the score and the
/// right/wrong counters, the countdown, the time-over panel, six characters, the board of 146 squares that lock, the game camera, the
/// question canvases and selector, options, config, map, the infographic video, the end screen with its
/// stats and quit popup, the particle prefabs and the start panel.
/// </summary>
public static class ChallengeScene
{
    static readonly string[] Subjects = { "Matematicas", "Fisica", "Geografia", "Literatura", "Cultura", "Electricidad" };

    /// <summary>
    /// The board: Casilla_0 (CentralBox) in the middle, four spokes out to the Dices squares Casilla_1..4 that
    /// split a ring into four arcs. The spokes hold 12 squares that lock and the arcs 24 or 25, 146 in all as
    /// LockBox and the central square count them: 120 Question squares (20 a subject, Fisica ones for
    /// BIO_PERCENT) and 26 CheeseQuestion squares. A Dices square follows every sixth of them along a spoke or
    /// an arc. Casilla_0 and the Dices squares never lock and cost a move; every loop and every fork passes
    /// through one of them, so a walk over locked squares ends and finds few paths.
    /// </summary>
    static Transform Board()
    {
        const float radius = 48;
        Transform board = Make.Go("Casillas").transform;
        Casilla centre = Rigs.Square(board, "Casilla_0", Vector3.zero, "CentralBox");
        Casilla[] junctions = Enumerable.Range(0, 4).Select(j => Rigs.Square(board, "Casilla_" + (j + 1), Ring(radius, j), "Dices")).ToArray();
        int[] made = { 0, 0 }; // Question and CheeseQuestion squares made
        for (int j = 0; j < 4; j++)
        {
            int from = j;
            Chain(board, centre, junctions[j], 12, t => Ring(radius * t, from), made);
            Chain(board, junctions[j], junctions[(j + 1) % 4], j % 2 == 0 ? 24 : 25, t => Ring(radius, from + t), made);
        }
        return board;
    }

    /// <summary>The point at `quarter` quarter turns round a circle of that radius.</summary>
    static Vector3 Ring(float radius, float quarter)
    {
        return new Vector3(Mathf.Sin(quarter * Mathf.PI / 2) * radius, 0, Mathf.Cos(quarter * Mathf.PI / 2) * radius);
    }

    /// <summary>Links `from` to `to` through `count` squares that lock, placed at(t) for t in (0, 1), with a Dices
    /// square after every sixth one that is not the last. A square locks as a CheeseQuestion square when its
    /// number k among the 146 has k * 26 % 146 under 26, else as a Question square; each kind takes the six
    /// subjects in turn.</summary>
    static void Chain(Transform board, Casilla from, Casilla to, int count, System.Func<float, Vector3> at, int[] made)
    {
        int total = count + (count - 1) / 6;
        Casilla previous = from;
        for (int i = 1; i <= total; i++)
        {
            string name = "Casilla_" + board.childCount;
            Vector3 position = at(i / (total + 1f));
            Casilla c;
            if (i % 7 == 0) c = Rigs.Square(board, name, position, "Dices");
            else
            {
                int kind = (made[0] + made[1]) * 26 % 146 < 26 ? 1 : 0;
                c = Rigs.Square(board, name, position, kind == 1 ? "CheeseQuestion" : "Question", Subjects[made[kind]++ % 6]);
            }
            Rigs.Link(previous, c);
            previous = c;
        }
        Rigs.Link(previous, to);
    }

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
        game.casillas = Board();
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
