/*
 * Checks choosing and changing the player's display name from the menu. The name panel's Confirm
 * button either warns about a name that is too short or asks a yes/no question. Saying yes shows a
 * loading popup until the menu comes back with a new LoginPopup. The name must then be stored both
 * locally and on the server, with no popup left open. The settings button reopens the panel so the
 * name can be changed again.
 */
using GameSparks.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DisplayNameTests : EngineTest, System.IDisposable
{
    public DisplayNameTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    // The menu's name panel (its field and confirm button) and the settings panel with its change-name button.
    static void BuildMenu()
    {
        var root = Scene.Object("LoginPopup", null, false);
        var login = root.AddComponent<LoginPopup>();
        login.panel = Scene.Object("Panel", root, false);
        login.inputField = Scene.Ui<InputField>("Name", login.panel);
        Scene.Ui<Button>("Confirm", login.panel).onClick.AddListener(login.ConfirmNick);
        Scene.Activate(root);

        root = Scene.Object("Settings", null, false);
        var config = root.AddComponent<ConfigUI>();
        config.Set("playServiceIcon", Scene.Object("PlayIcon", root)).Set("gameCenterText", Scene.Object("GameCenter", root));
        config.text = Scene.Ui<Text>("SignIn", root);
        config.textQuality = Scene.Ui<Text>("Quality", root);
        config.textSoundBG = Scene.Ui<Text>("Music", root);
        config.textSoundFX = Scene.Ui<Text>("Sound", root);
        config.textAIM = Scene.Ui<Text>("Aim", root);
        config.closeButton = Scene.Ui<Button>("Close", root);
        Scene.Ui<Button>("ChangeName", root).onClick.AddListener(config.ChangeNick);
        Scene.Activate(root);
    }

    /// <summary>
    /// Finds the button anywhere in the scene by object name, so it needs one object named for the
    /// path.
    /// </summary>
    static void Tap(string path) { GameObject.Find(path).GetComponent<Button>().OnPointerClick(null); }
    static void Tap(Component popup, string button) { popup.transform.Find(button).GetComponent<Button>().OnPointerClick(null); }

    /// <summary>
    /// Confirms a name and follows the whole flow to the end. It expects the question text, the
    /// loading popup, and a new LoginPopup instance showing that the menu came back. It then checks
    /// that the name is saved locally and on the server, that all three popups are closed, and that
    /// the name panel is hidden.
    /// </summary>
    static void ConfirmName(string name)
    {
        var login = Object.FindObjectOfType<LoginPopup>();
        login.inputField.text = name;
        Tap("Confirm");
        Assert.Equal("Do you want to use the name " + name, Modals.Instance.questionPopup.transform.Find("BodyText").GetComponent<Text>().text);
        Tap(Modals.Instance.questionPopup, "PosButton");
        Assert.True(Modals.Instance.loadingPopup.gameObject.activeSelf);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<LoginPopup>() != login, 120));
        EngineLoop.RunFor(0.5f);
        Assert.Equal(name, AccountData.Instance.displayName);
        Assert.Equal(name, GameServer.Get("players.P0001.displayName"));
        foreach (Popup popup in new Popup[] { Modals.Instance.loadingPopup, Modals.Instance.questionPopup, Modals.Instance.warningPopup })
            Assert.False(popup.gameObject.activeSelf, popup.name);
        Assert.False(Modals.Instance.isPopupOpen);
        Assert.False(Object.FindObjectOfType<LoginPopup>().panel.activeSelf);
    }

    [Fact]
    public void AShortNameIsRefusedAConfirmedNameIsSavedWithNoPopupLeftOpenAndTheSettingsChangeItAgain()
    {
        MenuScene.Start(BuildMenu);
        var login = Object.FindObjectOfType<LoginPopup>();
        Assert.True(EngineLoop.RunUntil(() => login.panel.activeSelf, 30));

        // A three-letter name is refused with a warning, and closing that warning must not lead on
        // to the question.
        login.inputField.text = "Ana";
        Tap("Confirm");
        Assert.Equal("Your name needs at least 4 letters.", Modals.Instance.warningPopup.transform.Find("BodyText").GetComponent<Text>().text);
        Tap(Modals.Instance.warningPopup, "OkButton");
        Assert.False(Modals.Instance.questionPopup.gameObject.activeSelf);

        // "Ana Maria" passes the four-letter minimum; after settings reopen the panel, "Bruno"
        // replaces it.
        ConfirmName("Ana Maria");

        Tap("ChangeName");
        Assert.True(Object.FindObjectOfType<LoginPopup>().panel.activeSelf);
        ConfirmName("Bruno");
    }
}
