using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Challenge set-up screens of scene 0_Menu, run by MenuChallengeMode on MenuScene.Manager. The first
/// screen (courses, the settings panel with the time-limit and show-info switches and the minutes stepper,
/// continue, back) is modoReto itself: MenuChallengeMode hides it on Continue and Back, and MenuManager shows
/// it again when the mode is chosen once more. The later screens and the 3D stage sit in the root
/// "ChallengeSetup": Canvas/CharacterSelect, Canvas/PlayerName (its Button_Next starts the game), and Stage
/// with Characters (Character1..6/1..6 to tap) and PlaceForCharacter.
/// </summary>
public static class MenuChallengeSetup
{
    public static void Build()
    {
        MenuChallengeMode m = MenuScene.Manager.AddComponent<MenuChallengeMode>();
        m.mainCamera = MenuScene.MainCamera;
        m.challengeCamera = MenuScene.Menu.ChallengeCamera;
        m.mainMenu = MenuScene.MainMenu;

        // First screen: modoReto
        GameObject first = MenuScene.Menu.modoReto;
        m.menuChallengeMode1 = first;
        Transform s1 = Make.Ui("Canvas", first.transform).transform;
        Make.Text(s1, "Title", "Modo reto");
        Rigs.CourseToggles(Make.Ui("Courses", s1).transform, m, "_SelectCourses");
        m.continueButton = Rigs.PunchArrow(Make.Button(s1, "Button_Continue", m._Continue, "Continuar"));
        m.continueButton.interactable = false;
        Make.Button(s1, "Button_Back", m._Back);

        // Settings, shown once a course is chosen: time limit (minutes while on) and the infographic at the end
        Transform settings = Make.Ui("Settings", s1).transform;
        Make.Text(settings, "Label_TimeLimit", "Límite de tiempo");
        SwitchButton timeLimit = Rigs.Switch(settings, "Switch_TimeLimit", false);
        GameObject setTime = Make.Ui("SetTime", settings);
        LessPlusPanelController minutes = Rigs.LessPlus(setTime.transform, "Minutes", 1, 60, 1, 10, "min");
        Make.Text(settings, "Label_ShowInfo", "Infografía al final");
        SwitchButton showInfo = Rigs.Switch(settings, "Switch_ShowInfo", false);
        Make.Set(m, "settingsPanel", settings.gameObject);
        Make.Set(m, "setTimePanel", setTime);
        Make.Set(m, "switchEnabledTimeLimit", timeLimit.GetComponent<Slider>());
        Make.Set(m, "switchShowInfoAtEnd", showInfo.GetComponent<Slider>());
        Make.Set(m, "gameTimeLimit", minutes);

        // Later screens and the stage
        GameObject setup = Make.Go("ChallengeSetup");
        Transform canvas = Make.Ui("Canvas", setup.transform).transform;
        Transform stage = Make.Go("Stage", setup.transform).transform;
        Rigs.SelectCharacters(stage, m).position = new Vector3(1100, 0, 0);
        m.placeForCharacter.position = new Vector3(1001, 108, -6);
        m.menuChallengeMode2 = Rigs.CharacterSelectScreen(canvas, "CharacterSelect", m, "_ContinueToPlayerName", "_BackTurns");
        m.menuChallengeMode2Name = Rigs.NameScreen(canvas, "PlayerName", m, "_StartGame", "_BackTurns");
    }
}
