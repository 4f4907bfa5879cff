/*
 * Starts the 0_Menu scene through Play and drives its buttons, sliders and keys. It checks menu
 * transitions and Escape handling, that sound settings persist through a restart sharing the same
 * prefs file, and that accepting English switches loads banks from the English folders. The
 * Questions helper reads the XML files themselves to give the expected question texts.
 */
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Scene 0_Menu: main menu, sound settings, language choice and question loading.</summary>
public class MenuTests
{
    const string Lang = "Canvas/LanguageSelection/PanelLanguageSelection/";

    [Fact]
    public void MainMenuFadesToTheLanguageChoiceAndEscapeQuits()
    {
        Play.Start();
        Assert.Equal("v. " + Application.version, Play.Get<Text>("Canvas/MainMenu/Version").text);

        Play.Do("click Canvas/MainMenu/Button_Clasico");
        // The fade starts at once, and the language panel only appears once the transition ends
        // two seconds later.
        Assert.True(Transition.instance.inTransition);
        Assert.False(Play.Find("Canvas/LanguageSelection").activeSelf);
        Play.Do("wait 2");
        Assert.False(Transition.instance.inTransition);
        Assert.True(Play.Find("Canvas/LanguageSelection").activeSelf);
        Assert.False(Play.Find("Canvas/MainMenu").activeSelf);
        Assert.Equal(MenuManager.Modes.CLASSIC, MenuManager.mode);

        // Escape on the language screen doesn't quit; only on the main menu, after Back resets the
        // mode, does it request a quit.
        Play.Do("key Escape");
        Assert.False(Engine.QuitRequested);
        Play.Do("click " + Lang + "Button_Back", "wait 1");
        Assert.True(Play.Find("Canvas/MainMenu").activeSelf);
        Assert.Equal(MenuManager.Modes.NOT_SELECTED, MenuManager.mode);
        Play.Do("key Escape");
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Play.Exceptions());
    }

    [Fact]
    public void SoundSettingsAreKeptInPlayerPrefs()
    {
        Play.Start();
        Play.Do("click Canvas/MainMenu/Button_Config", "slide Canvas/Config/Slider_Music 0.25", "click Canvas/Config/Button_MuteFx");
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.25f, AudioManager.instance.music.volume);
        // The fallback of 1 shows that the 0 was actually stored.
        Assert.Equal(0f, PlayerPrefs.GetFloat("FxVolume", 1));
        Assert.Equal("Volume1", Play.Get<Image>("Canvas/Config/FxIcon").sprite.name);
        Play.Do("click Canvas/Config/Button_Back");
        Assert.True(Play.Find("Canvas/MainMenu").activeSelf);

        // Restarts on the same prefs file, so the saved volumes must reload into the audio source
        // and the sliders.
        Play.Start(keepPrefs: true);
        Assert.Equal(0.25f, AudioManager.instance.music.volume);
        Play.Do("click Canvas/MainMenu/Button_Config");
        Assert.Equal(0.25f, Play.Get<Slider>("Canvas/Config/Slider_Music").value);
        Assert.Equal(0f, Play.Get<Slider>("Canvas/Config/Slider_Fx").value);
        Assert.Equal("Volume1", Play.Get<Image>("Canvas/Config/FxIcon").sprite.name);
    }

    [Fact]
    public void AcceptingEnglishLoadsTheEnglishBanksAndOpensTheMode()
    {
        Play.Start();
        Play.Do("click Canvas/MainMenu/Button_Reto", "wait 2", "click " + Lang + "Switch_FIS", "click " + Lang + "Switch_GEO");
        Assert.Equal("Biology, Physics and Chemistry", Play.Get<Text>(Lang + "Label_FIS").text);
        Play.Do("click " + Lang + "Button_Accept", "wait 0.5");

        XMLParseManager xml = GameObject.FindWithTag("XML").GetComponent<XMLParseManager>();
        // Physics and Geography come from the Ing folders, while Mathematics stays in its Spanish
        // folder and the general banks use the same files.
        Assert.Equal(Questions("1/FisicaIng/1-Fisica-Cell.xml"), xml.cursos[0].asignaturas[1].temas[0].questions.Select(q => q.question));
        Assert.Equal(Questions("2/GeografiaIng/2-Geografia-Europe.xml"), xml.cursos[1].asignaturas[2].temas[0].questions.Select(q => q.question));
        Assert.Equal(Questions("1/Matematicas/1-Matematicas-Numeros.xml"), xml.cursos[0].asignaturas[0].temas[0].questions.Select(q => q.question));
        Assert.Equal(Questions("Cultura.xml"), xml.cultureQuestions.Select(q => q.question));
        Assert.Equal(Questions("Electricidad.xml"), xml.electricityQuestions.Select(q => q.question));
        Assert.Equal(Questions("Infografia.xml"), xml.infographicQuestions.Select(q => q.question));

        Assert.True(Play.Find("ChallengeCamera").activeSelf);
        Assert.True(Play.Find("modoReto").activeSelf);
        Assert.False(Play.Find("MainCamera").activeSelf);
        Assert.False(Play.Find("Canvas/LanguageSelection").activeSelf);
        Assert.Empty(Play.Exceptions());
    }

    static string[] Questions(string file)
    {
        var doc = new XmlDocument();
        doc.Load(System.IO.Path.Combine(Application.streamingAssetsPath, file));
        // Each Table/Row's second child holds the question text.
        return doc.SelectNodes("Table/Row").Cast<XmlElement>().Select(r => r.ChildNodes[1].InnerText).ToArray();
    }
}
