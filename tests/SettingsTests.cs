/*
 * Builds the MainMenu settings panel with its buttons bound to ConfigUI and MultiLanguage
 * handlers, plus a SoundScene, and drives it by tapping named buttons through Taps. One test
 * checks that quality, music, sound, aim and language choices show on the labels and take effect.
 * It also checks that they apply again on a second start. The other test checks that the level's
 * options panel and this panel step through one shared quality setting that wraps from High back
 * to Low.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : EngineTest, System.IDisposable
{
    public SettingsTests() { Debug.rethrow = true; }
    /// <summary>
    /// Muting is held in AudioManager's static flags, so it is undone here to keep it from carrying
    /// into the next test.
    /// </summary>
    public void Dispose() { Debug.rethrow = false; AudioManager.UnmuteBGS(); AudioManager.UnmuteSFX(); }

    // The MainMenu's settings panel with its buttons bound as the scene binds them, and the menu's sound player.
    internal static ConfigUI BuildSettings()
    {
        Scene.Object("SoundScene").AddComponent<SoundScene>();
        var root = Scene.Object("Settings", null, false);
        var config = root.AddComponent<ConfigUI>();
        config.text = Scene.Ui<Text>("SignText", root);
        config.textQuality = Scene.Ui<Text>("QualityText", root);
        config.textSoundBG = Scene.Ui<Text>("MusicText", root);
        config.textSoundFX = Scene.Ui<Text>("SoundText", root);
        config.textAIM = Scene.Ui<Text>("AimText", root);
        config.closeButton = Scene.Ui<Button>("Close", root);
        config.changeNick = Scene.Object("ChangeNick", root, false);
        config.creditsPanel = Scene.Object("Credits", root, false);
        config.Set("playServiceIcon", Scene.Object("PlayIcon", root, false)).Set("gameCenterText", Scene.Object("GameCenter", root));
        var language = root.AddComponent<MultiLanguage>();
        // Each binding gives a named child button the handler it runs, and Taps.Tap later presses
        // that button by the same name.
        Taps.Bind("Quality", root, config.ButtonQuality);
        Taps.Bind("Music", root, config.ButtonBGSound);
        Taps.Bind("Sound", root, config.ButtonFXSound);
        Taps.Bind("Aim", root, config.ChangeAIM);
        Taps.Bind("SignIn", root, config.SingInSingOut);
        Taps.Bind("Portuguese", root, () => language.ChangeLanguage("Portuguese"));
        Scene.Activate(root);
        return config;
    }

    static string[] Labels(ConfigUI c)
    {
        // The order matches the asserted arrays: quality, music, sound, aim, then the sign-in
        // text.
        return new[] { c.textQuality, c.textSoundBG, c.textSoundFX, c.textAIM, c.text }.Select(t => t.text).ToArray();
    }

    [Fact]
    public void TapsAreSavedAndAppliedAgainOnTheNextStartInTheChosenLanguage()
    {
        EngineLoop.RegisterScene("MainMenu", () => BuildSettings());
        HeroControlTests.StartToMainMenu();
        var config = Object.FindObjectOfType<ConfigUI>();
        Assert.Equal(new[] { "Low", "On", "On", "On", "Offline" }, Labels(config));

        // Two quality taps step Low, Normal, High, which is level 2. The music, sound and aim taps
        // each turn their option off.
        foreach (var button in new[] { "Quality", "Quality", "Music", "Sound", "Aim", "Portuguese" }) Taps.Tap(config, button);
        Assert.Equal(new[] { "High", "Off", "Off", "Off", "Offline" }, Labels(config));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.True(AudioManager.bgsMuted && AudioManager.sfxMuted);
        Assert.Equal("Portuguese", I2.Loc.LocalizationManager.CurrentLanguage);

        // The next run of the app starts unmuted at another quality; the saved settings apply again.
        AudioManager.UnmuteBGS();
        AudioManager.UnmuteSFX();
        QualitySettings.SetQualityLevel(0);
        // This second start must restore the saved choices by itself: the labels now read in
        // Portuguese, and quality 2 and both mutes come back.
        HeroControlTests.StartToMainMenu();
        config = Object.FindObjectOfType<ConfigUI>();
        Assert.Equal(new[] { "Alta", "Desligado", "Desligado", "Desligado", "Desconectado" }, Labels(config));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.True(AudioManager.bgsMuted && AudioManager.sfxMuted);

        EngineLoop.Frame();
        // Turning music back on clears the mute and plays the menu clip on the BGS object's
        // AudioSource.
        Taps.Tap(config, "Music");
        Assert.Equal("Ligado", config.textSoundBG.text);
        Assert.False(AudioManager.bgsMuted);
        Assert.Equal("music_menu01", GameObject.Find("BGS").GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void TheLevelOptionsAndTheSettingsPanelShareOneQualityThatWrapsAround()
    {
        EngineLoop.RegisterScene("MainMenu", () => BuildSettings());
        // The build callback gives the level's HudManager an OptionsUI whose quality button is
        // bound the same way as the settings panel's.
        var hud = HeroControlTests.StartLevel(out _, build: () =>
        {
            var options = Object.FindObjectOfType<HudManager>().optionsUI = Scene.Ui<OptionsUI>("Options", Scene.Object("OptionsPanel"));
            options.textoQualidade = Scene.Ui<Text>("QualityText", options.gameObject);
            Taps.Bind("Quality", options.gameObject, options.BtnQualidade);
        });
        var options = hud.optionsUI;
        Assert.Equal("LOW", options.textoQualidade.text);
        Taps.Tap(options, "Quality");
        Assert.Equal("MEDIUM", options.textoQualidade.text);
        Assert.Equal(1, QualitySettings.GetQualityLevel());

        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        EngineLoop.Frame();
        var config = Object.FindObjectOfType<ConfigUI>();
        var seen = new List<string> { config.textQuality.text };
        for (int i = 0; i < 3; i++)
        {
            Taps.Tap(config, "Quality");
            seen.Add(config.textQuality.text + PlayerPrefs.GetInt("Qualidade") + QualitySettings.GetQualityLevel());
        }
        // The panel opens on Normal, from the level the options set. Each tap then records the
        // label, the saved Qualidade and the active level: High with 2 and 2, then Low with 0 and
        // 0 after wrapping, then Normal with 1 and 1.
        Assert.Equal(new[] { "Normal", "High22", "Low00", "Normal11" }, seen);
    }
}
