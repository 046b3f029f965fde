/*
 * Checks the daily quests panel after a won match. The panel is built inactive, with fields filled
 * by name through Set. A kill count is reported through MatchData before the panel wakes, and the
 * cards must then show their progress. Collecting a finished quest goes through the server behind
 * a loading popup and ends with the currency feedback landing. The tests also cover a server
 * refusal and taps on unfinished or already collected quests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DailyQuestsTests : EngineTest, System.IDisposable
{
    /// <summary>
    /// The rethrow flag is static, so each test turns it on and Dispose turns it off so it does not
    /// carry into later tests.
    /// </summary>
    public DailyQuestsTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    // The quests panel as its scene sets it: the timer and three cards, each card's button tapping its own index.
    static GameObject BuildPanel()
    {
        var root = Scene.Object("DailyQuests", null, false);
        var cards = Enumerable.Range(0, 3).Select(i =>
        {
            var card = Scene.Ui<DailyQuestCard>("Card" + i, root);
            var button = Scene.Ui<Button>("Button", card.gameObject);
            // Each card's button passes that card's own index i, which each Select call captures
            // separately.
            button.onClick.AddListener(() => card.OnClickedCollectReward(i));
            // Set returns the card, so the field assignments can be chained.
            card.Set("questButton", button).Set("progressBar", Scene.Ui<Image>("Bar", card.gameObject));
            foreach (var text in new[] { "titleText", "missionText", "infoText", "coinRewardText", "cartridgeRewardText", "progressText" })
                card.Set(text, Scene.Ui<Text>(text, card.gameObject));
            card.Set("fadeComplete", Scene.Object("Fade", card.gameObject, false)).Set("rewardInfo", Scene.Object("RewardInfo", card.gameObject, false));
            return card.Set("coinIcon", Scene.Object("Coin", card.gameObject).transform).Set("cartridgeIcon", Scene.Object("Cartridge", card.gameObject).transform);
        }).ToArray();
        root.AddComponent<DailyQuestsHandler>().Set("dailyQuestCards", cards).Set("timerText", Scene.Ui<Text>("Timer", root));
        return root;
    }

    /// <summary>
    /// The match result is sent and given 0.1 s to settle before the panel wakes, and one frame
    /// then lets the cards draw it.
    /// </summary>
    static DailyQuestCard[] OpenPanelAfterAWin(int kills)
    {
        GameObject panel = null;
        MenuScene.Start(() => panel = BuildPanel());
        DataModels.MatchData.SetCurrentMatchType(3);
        DataModels.MatchData.SendMatchResult(kills);
        EngineLoop.RunFor(0.1f);
        Scene.Activate(panel);
        EngineLoop.Frame();
        return panel.GetComponentsInChildren<DailyQuestCard>();
    }

    static string Text(Component card, string name) { return card.transform.Find(name).GetComponent<Text>().text; }
    static Button Button(Component card) { return card.GetComponentInChildren<Button>(); }
    static bool Collected(Component card) { return card.transform.Find("RewardInfo").gameObject.activeSelf; }

    [Fact]
    public void AWonMatchMovesTheCardsAndOnlyAFinishedQuestPaysOnceAndIsMarkedCollected()
    {
        var cards = OpenPanelAfterAWin(4);
        // After 4 kills the first quest stands at 1 of 3, the kill quest at 4 of 10, and the third
        // quest is finished at 1 of 1.
        Assert.Equal(new[] { "1 / 3", "4 / 10", "1 / 1" }, cards.Select(c => Text(c, "progressText")));
        Assert.Equal("Kill enemies", Text(cards[1], "missionText"));
        Assert.Equal("Quest complete!\nTouch here to collect", Text(cards[2], "missionText"));

        // Tapping an unfinished quest pays nothing, so coins stay at their starting 500.
        Button(cards[1]).OnPointerClick(null);
        EngineLoop.RunFor(0.5f);
        Assert.Equal(500, MenuScene.Balance("COIN"));
        Assert.False(Collected(cards[1]));

        Button(cards[2]).OnPointerClick(null);
        Assert.Equal("Collecting rewards...", Modals.Instance.loadingPopup.text1.text);
        var feedback = Modals.Instance.resourcesFeedback;
        // The wait is capped by the second argument and passes only when both the coin and the
        // cartridge feedback have landed.
        Assert.True(EngineLoop.RunUntil(() => MenuScene.Landed(feedback, CurrencyType.COIN) && MenuScene.Landed(feedback, CurrencyType.CARTRIDGE), 120));
        Assert.False(Modals.Instance.loadingPopup.gameObject.activeSelf);
        // The finished quest pays 200 coins and 5 cartridges, giving 700 and 25, and the coin
        // label shows the new amount.
        Assert.Equal(700, MenuScene.Balance("COIN"));
        Assert.Equal(25, MenuScene.Balance("CARTRIDGE"));
        Assert.Equal("700", MenuScene.Label(CurrencyType.COIN).text.text);
        Assert.True(Collected(cards[2]));

        // A second tap on a collected quest pays nothing.
        Button(cards[2]).OnPointerClick(null);
        EngineLoop.RunFor(0.5f);
        Assert.Equal(700, MenuScene.Balance("COIN"));
    }

    [Fact]
    public void ACollectTheServerRefusesClosesTheLoadingAndTheQuestCanBeCollectedLater()
    {
        var cards = OpenPanelAfterAWin(4);
        // With the server offline, the loading popup closes and the card keeps its collect prompt;
        // once the server is back, the same tap collects it.
        GameSparks.Server.GameServer.Online = false;
        Button(cards[2]).OnPointerClick(null);
        EngineLoop.RunFor(0.5f);
        Assert.False(Modals.Instance.loadingPopup.gameObject.activeSelf);
        Assert.Equal("Quest complete!\nTouch here to collect", Text(cards[2], "missionText"));

        GameSparks.Server.GameServer.Online = true;
        Button(cards[2]).OnPointerClick(null);
        Assert.True(EngineLoop.RunUntil(() => Collected(cards[2]), 60));
        Assert.Equal(700, MenuScene.Balance("COIN"));
    }

    [Fact]
    public void TheHandlerAsksToCollectOnlyAFinishedUncollectedQuest()
    {
        // 12 kills fill the kill quest to its limit of 10, shown as "10 / 10".
        var cards = OpenPanelAfterAWin(12);
        Assert.Equal("10 / 10", Text(cards[1], "progressText"));
        // Invoking onClick on the unfinished first card must not even open the loading popup, so
        // the handler refuses before asking the server.
        Button(cards[0]).onClick.Invoke();
        Assert.False(Modals.Instance.loadingPopup.gameObject.activeSelf);

        Button(cards[1]).OnPointerClick(null);
        Assert.True(EngineLoop.RunUntil(() => Collected(cards[1]), 60));
        // Once the card is collected, invoking it again also opens no loading popup. The kill
        // quest paid 150, so coins end at 650.
        Button(cards[1]).onClick.Invoke();
        Assert.False(Modals.Instance.loadingPopup.gameObject.activeSelf);
        EngineLoop.RunFor(0.5f);
        Assert.Equal(650, MenuScene.Balance("COIN"));
    }
}
