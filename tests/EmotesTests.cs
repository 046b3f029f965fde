/*
 * Checks emotes over the hero in a running level. The emote UI and EmotionManager are added to the
 * level's HUD and hero model, with two emote buttons, and the test walks through a cooldown.
 * Picking an emote shows its sprite over the hero and closes the panel. While the emote is
 * showing, the open button is refused and hides itself. After about five seconds the emote is gone
 * and another one can be picked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EmotesTests : EngineTest, System.IDisposable
{
    public EmotesTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    [Fact]
    public void TwoEmotesShowOverTheHeroAndOneInsideTheCooldownIsRefused()
    {
        var hud = HeroControlTests.StartLevel(out _);
        var emotion = hud.charModel.gameObject.AddComponent<EmotionManager>();
        emotion.emotionObj = Scene.Object("Emotion", hud.charModel.gameObject, false);
        emotion.sprite = emotion.emotionObj.AddComponent<SpriteRenderer>();
        emotion.spritesEmotions = new[] { new Sprite(), new Sprite() };

        var ui = Scene.Object("Emotions", hud.gameObject, false).AddComponent<EmotionsUI>();
        ui.hudEmotions = Scene.Object("EmotionsPanel", ui.gameObject, false);
        ui.buttomEmotions = Scene.Object("EmotionsButton", ui.gameObject);
        var open = ui.buttomEmotions.AddComponent<Button>().Also(b => b.onClick.AddListener(ui.OpenUIEmotions));
        // Each emote button selects its own index, so button 1 shows sprite 1.
        var emotes = Enumerable.Range(0, 2).Select(i => Scene.Ui<Button>("Emote" + i, ui.hudEmotions).Also(b => b.onClick.AddListener(() => ui.SelectEmotion(i)))).ToArray();
        Scene.Activate(ui.gameObject);
        EngineLoop.Frame();

        open.OnPointerClick(null);
        emotes[1].OnPointerClick(null);
        Assert.True(emotion.emotionObj.activeSelf);
        Assert.Same(emotion.spritesEmotions[1], emotion.sprite.sprite);
        Assert.False(ui.hudEmotions.activeSelf);

        // Two seconds after an emote, opening is refused: the panel stays shut and the emote
        // button is hidden.
        EngineLoop.RunFor(2f);
        open.OnPointerClick(null);
        Assert.False(ui.hudEmotions.activeSelf);
        Assert.False(ui.buttomEmotions.activeSelf);

        // After 5.1 s in all the first emote has cleared, and a new pick shows sprite 0.
        EngineLoop.RunFor(3.1f);
        Assert.False(emotion.emotionObj.activeSelf);
        open.OnPointerClick(null);
        emotes[0].OnPointerClick(null);
        Assert.True(emotion.emotionObj.activeSelf);
        Assert.Same(emotion.spritesEmotions[0], emotion.sprite.sprite);
    }
}
