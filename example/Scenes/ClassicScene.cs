using UnityEngine;

/// <summary>
/// Scene 1_ClassicMode_PC, built in code: the GameController (ClassicModeManager, PathManager,
/// OptionsManager, EndClassicMode), the HUD, six characters, a small board, the game camera, the question
/// canvases and selector, options, config, map, the infographic video, the end screen, the InfoLog readout,
/// the particle prefabs and the start panel.
/// </summary>
public static class ClassicScene
{
    /// <summary>The squares of the board (Rigs.Board): every square type that the code handles.</summary>
    static readonly string[,] Squares =
    {
        { "CentralBox", "" },
        { "Question", "Matematicas" }, { "CheeseQuestion", "Matematicas" }, { "Question", "Fisica" },
        { "CheeseQuestion", "Fisica" }, { "Question", "Geografia" }, { "Dices", "" },
        { "CheeseQuestion", "Geografia" }, { "Question", "Literatura" }, { "CheeseQuestion", "Literatura" },
        { "Question", "Fisica" }, { "CheeseQuestion", "Cultura" }, { "Question", "Cultura" },
        { "Teletransporte", "" }, { "Teletransporte", "" }, { "Barco", "" }, { "Barco", "" },
        { "Question", "Electricidad" }, { "Question", "Fisica" }, { "CheeseQuestion", "Electricidad" },
    };

    public static void Build()
    {
        GameObject controller = Make.Go("GameController");
        controller.tag = "GameController";
        ClassicModeManager game = controller.AddComponent<ClassicModeManager>();
        PathManager paths = controller.AddComponent<PathManager>();
        OptionsManager options = controller.AddComponent<OptionsManager>();
        EndClassicMode end = controller.AddComponent<EndClassicMode>();

        game.gameCamera = Rigs.GameCamera(new Vector3(0, 40, -40));
        Rigs.PlayerLights();
        game.hud = Rigs.Hud(6);
        game.avatars = Rigs.Avatars();
        game.characters = Rigs.GameCharacters(null);
        game.casillas = Rigs.Board(Squares);
        game.matFisca = Make.Material("Fisica");
        game.matBiologia = Make.Material("Biologia");

        game.canvasQuestion = Rigs.QuestionCanvas<QuestionsManager>("Canvas_Question", game, "_ReceiveAnswer").gameObject;
        game.canvasChesseQuestion = Rigs.QuestionCanvas<QuestionsManager>("Canvas_Chesse_Question", game, "_ReceiveChesseAnswer").gameObject;
        game.canvasQuestionsRound = Rigs.QuestionCanvas<QuestionsManager>("Canvas_QuestionsRound", game, "_ReceiveRoundAnswer").gameObject;
        game.canvasLastQuestion = Rigs.QuestionCanvas<QuestionsManager>("Canvas_LastQuestion", game, "_ReceiveLastAnswer").gameObject;
        game.questionSelector = Rigs.QuestionSelector(game, "Matematicas", "Fisica", "Geografia", "Literatura", "Cultura", "Electricidad");

        Transform prefabs = Make.Go("Prefabs", null, new Vector3(0, -500, 0)).transform;
        game.goodParticle = Rigs.ParticleTemplate(prefabs, "GoodParticles");
        game.badParticle = Rigs.ParticleTemplate(prefabs, "BadParticles");
        game.chesseParticles = Rigs.ParticleTemplate(prefabs, "CheeseParticles");
        Rigs.ParticleTemplate(game.chesseParticles.transform, "CFXM4 Mid Circle");
        paths.particlesCasilla = new[] { Rigs.ParticleTemplate(prefabs, "CellParticles"), Rigs.ParticleTemplate(prefabs, "CheeseCellParticles") };
        game.movieManager = Rigs.MovieScreen(controller, 3);

        GameObject canvasOptions = Rigs.OptionsCanvas(options, true);
        Rigs.ConfigCanvas(options, canvasOptions);
        Rigs.MapView(options, game.hud);
        Rigs.EndScreen(end);
        Rigs.InfoText();
        Rigs.StartPanel(game);
    }
}
