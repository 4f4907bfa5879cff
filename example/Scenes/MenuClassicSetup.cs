using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Classic set-up screens of scene 0_Menu, run by MenuClassicMode on MenuScene.Manager. The first
/// screen (player count, courses, continue, back) is modoClasico itself: MenuClassicMode hides it on
/// Continue and Back, and MenuManager shows modoClasico again when the mode is chosen once more. The
/// later screens and the 3D stage sit in the root "ClassicSetup": Canvas/CharacterSelect, Canvas/PlayerName,
/// Canvas/TurnsScreen, and Stage with Characters (Character1..6/1..6 to tap), PlaceForCharacter,
/// TurnsCharacters and Helpers.
/// </summary>
public static class MenuClassicSetup
{
    public static void Build()
    {
        MenuClassicMode m = MenuScene.Manager.AddComponent<MenuClassicMode>();
        m.mainCamera = MenuScene.MainCamera;
        m.classicCamera = MenuScene.Menu.ClassicCamera;
        m.mainMenu = MenuScene.MainMenu;
        m.numPlayersOff = Make.Sprite("NumPlayersOff");
        m.numPlayersOn = Make.Sprite("NumPlayersOn");
        // As the scene file holds it, the new ClassicModeData's serialized players array is empty, not null
        // (a copy kept from an earlier load keeps its own).
        foreach (GameObject g in Engine.Roots.Where(r => r.name == "ClassicModeData"))
        {
            ClassicModeData data = g.GetComponent<ClassicModeData>();
            if (data.players == null) data.players = new ClassicModeData.Player[0];
        }

        // First screen: modoClasico
        GameObject first = MenuScene.Menu.modoClasico;
        m.menuClassicMode1 = first;
        Transform s1 = Make.Ui("Canvas", first.transform).transform;
        Make.Text(s1, "Title", "Modo clásico");

        // Player count: the less/plus panel whose Text MenuClassicMode reads every frame
        GameObject players = Make.Ui("NumPlayers", s1);
        Make.Text(players.transform, "Label", "Jugadores");
        LessPlusPanelController lessPlus = players.AddComponent<LessPlusPanelController>();
        Text value = Make.Text(players.transform, "Value", "2");
        Make.Set(lessPlus, "buttonLess", Make.Button(players.transform, "Button_Less", lessPlus.Decrease, "-"));
        Make.Set(lessPlus, "buttonPlus", Make.Button(players.transform, "Button_Plus", lessPlus.Increase, "+"));
        Make.Set(lessPlus, "textValue", value);
        Make.Set(lessPlus, "textMaxMin", Make.Text(players.transform, "MaxMin"));
        Make.Set(lessPlus, "minValue", 2f);
        Make.Set(lessPlus, "maxValue", 6f);
        Make.Set(lessPlus, "increaseValue", 1f);
        Make.Set(lessPlus, "defaultValue", 2f);
        Make.Set(lessPlus, "unit", "");
        Make.Set(m, "lessPlusPanelController", lessPlus);
        Make.Set(m, "textNumOfPlayers", value);
        // The older one-button-a-count row (2..6)
        GameObject row = Make.Ui("NumPlayersButtons", s1);
        m.numPlayersButtons = new Button[5];
        for (int n = 2; n <= 6; n++)
        {
            Button b = Make.Button(row.transform, "Button_" + n, Rigs.Call(m, "_SelectNumPlayers", n), "" + n);
            b.image.sprite = m.numPlayersOff;
            m.numPlayersButtons[n - 2] = b;
        }

        Rigs.CourseToggles(Make.Ui("Courses", s1).transform, m, "_SelectCourses");
        m.continueButton = Rigs.PunchArrow(Make.Button(s1, "Button_Continue", m._Continue, "Continuar"));
        m.continueButton.interactable = false;
        Make.Button(s1, "Button_Back", m._Back);

        // Later screens and the stage
        GameObject setup = Make.Go("ClassicSetup");
        Transform canvas = Make.Ui("Canvas", setup.transform).transform;
        Transform stage = Make.Go("Stage", setup.transform).transform;
        (m.menuClassicMode2, m.menuClassicMode2Name, m.menuClassicMode3) = Rigs.CharacterScreens(canvas, stage, m);
    }
}
