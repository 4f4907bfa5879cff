using UnityEngine;

/// <summary>
/// Scene 3_ClassroomMode, built in code: the GameController (ClassroomModeManager, ClassroomOptionsManager,
/// EndClassroomMode), the HUD, six characters, the three maps' boards Casillas_Map0..2, the game camera and
/// player lights, the question canvas, options (with pause and resume), config, map, the three podiums of the
/// end screen and the start panel.
/// </summary>
public static class ClassroomScene
{
    public const int Cells = 48;

    public static void Build()
    {
        GameObject controller = Make.Go("GameController");
        controller.tag = "GameController";
        ClassroomModeManager game = controller.AddComponent<ClassroomModeManager>();
        ClassroomOptionsManager options = controller.AddComponent<ClassroomOptionsManager>();
        EndClassroomMode end = controller.AddComponent<EndClassroomMode>();

        game.gameCamera = Rigs.GameCamera(new Vector3(0, 20, -20));
        Rigs.PlayerLights();
        game.hud = Rigs.Hud(6);
        game.avatars = Rigs.Avatars();
        game.characters = Rigs.GameCharacters(null, false);
        game.tableros = new[] { Board(0), Board(1), Board(2) };

        ClassroomQuestionsManager questions = Rigs.QuestionCanvas<ClassroomQuestionsManager>("Canvas_Question", game, "_ReceiveAnswer");
        questions.colorClockPause = Color.gray;
        game.canvasQuestion = questions.gameObject;
        options.canvasQuestions = questions;

        GameObject canvasOptions = Rigs.OptionsCanvas(options, false);
        Make.Button(canvasOptions.transform, "Button_Pause", options._Pause);
        Make.Button(canvasOptions.transform, "Button_Resume", options._Resume);
        Rigs.ConfigCanvas(options, canvasOptions);
        Rigs.MapView(options, game.hud);

        Rigs.EndScreen(end);
        end.gameManager = game;
        end.canvasHUD = game.hud.gameObject;
        Transform podiums = Make.Go("Podiums", null, new Vector3(0, -100, 0)).transform;
        end.fistPlacePodium = Podium(podiums, "Podium1", new Vector3(0, 1, 0));
        end.secondPlacePodium = Podium(podiums, "Podium2", new Vector3(-2, 0.6f, 0));
        end.thirdPlacePodium = Podium(podiums, "Podium3", new Vector3(2, 0.3f, 0));

        Rigs.StartPanel(game);
    }

    /// <summary>The board of map n, "Casillas_Map{n}": Casilla_0..Casilla_47 in a straight line, each a CasillaAula.</summary>
    static Transform Board(int n)
    {
        Transform board = Make.Go("Casillas_Map" + n).transform;
        for (int i = 0; i < Cells; i++) Rigs.Square<CasillaAula>(board, "Casilla_" + i, new Vector3(0, 0, i * 3));
        return board;
    }

    static Transform Podium(Transform parent, string name, Vector3 position)
    {
        Transform podium = Make.Go(name, parent, position).transform;
        Transform positions = Make.Go("Positions", podium).transform;
        for (int i = 0; i < 6; i++) Make.Go("Pos" + i, positions, new Vector3((i % 3 - 1) * 0.5f, 0, (i / 3) * 0.5f));
        return podium;
    }
}
