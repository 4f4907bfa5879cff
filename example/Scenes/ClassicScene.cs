using UnityEngine;

/// <summary>
/// Scene 1_ClassicMode_PC, built in code: the GameController (ClassicModeManager, PathManager,
/// OptionsManager, EndClassicMode), the HUD, six characters, a small board, the game camera, the question
/// canvases and selector, options, config, map, the infographic video, the end screen, the InfoLog readout,
/// the particle prefabs and the start panel.
/// </summary>
public static class ClassicScene
{
    /// <summary>
    /// The board: Casilla_0 (CentralBox, start) in the middle of a ring Casilla_1..12, with spokes to 1, 4, 7
    /// and 10; a teleport pair 13 (off 3) and 14 (off 10); a sea crossing to the island 17-19-18, boarded on
    /// the boat squares 15 (between 6 and 17) and 16 (between 11 and 18).
    /// </summary>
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
        game.casillas = Board();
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

    static Transform Board()
    {
        Transform board = Make.Go("Casillas").transform;
        var c = new Casilla[Squares.GetLength(0)];
        for (int i = 0; i < c.Length; i++)
            c[i] = Rigs.Square(board, "Casilla_" + i, Position(i), Squares[i, 0], Squares[i, 1]);
        for (int i = 1; i <= 12; i++) Rigs.Link(c[i], c[i % 12 + 1]);
        foreach (int i in new[] { 1, 4, 7, 10 }) Rigs.Link(c[0], c[i]);
        // A teleport's first link is the square it stands by, the second its partner.
        Rigs.Link(c[3], c[13]);
        Rigs.Link(c[10], c[14]);
        Rigs.Link(c[13], c[14]);
        // Each boat square joins its coast to the island: the landing square after a boat is a plain one.
        Rigs.Link(c[6], c[15]);
        Rigs.Link(c[15], c[17]);
        Rigs.Link(c[11], c[16]);
        Rigs.Link(c[16], c[18]);
        Rigs.Link(c[17], c[19]);
        Rigs.Link(c[19], c[18]);
        return board;
    }

    static Vector3 Position(int i)
    {
        if (i == 0) return Vector3.zero;
        if (i <= 12)
        {
            float a = (i - 1) * Mathf.PI * 2 / 12;
            return new Vector3(Mathf.Sin(a) * 12, 0, Mathf.Cos(a) * 12);
        }
        switch (i)
        {
            case 13: return new Vector3(14, 0, 2);
            case 14: return new Vector3(-14, 0, -2);
            case 15: return new Vector3(16, 0, -10);
            case 16: return new Vector3(-8, 0, 14);
            case 17: return new Vector3(24, 0, -4);
            case 18: return new Vector3(-10, 0, 22);
            default: return new Vector3(12, 0, 20);
        }
    }
}
