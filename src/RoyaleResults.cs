/*
 * Shows the battle-royale results for the local player. SetResults mutes sound effects and fills
 * in the nickname, the Kills custom property, the equipped skin icon and the match name.
 * CloseMatch switches to the rewards panel and requests an interstitial ad outside the editor.
 * SetPanelVictory chooses the chest or basic reward panel, and SetupReward fills both copies of
 * the experience and gold texts. GoToMenu unmutes sound effects and loads the Loading scene.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;
using I2.Loc;

public class RoyaleResults : MonoBehaviour
{
    public Text heroName;
    public Text heroKills;
	public Text matchName;
	public IconChanger playerIcon;

    public GameObject panel;
    public GameObject panelRewards;
    public GameObject panelRewardChest;
    public GameObject panelRewardBasic;

    public Text expReward;
    public Text expReward2;
    public Text goldReward;
    public Text goldReward2;

    public MultiplayerUI multiplayerUI;

    public void SetResults(string _matchName) {
        AudioManager.MuteSFX();

        this.panel.SetActive(true);
        this.heroName.text = PhotonNetwork.player.NickName;
        this.heroKills.text = PhotonNetwork.player.CustomProperties["Kills"].ToString();
		this.playerIcon.SetIcon(Singleton<PlayerData>.Instance.equippedHeroSkin);
		this.matchName.text = _matchName;
    }

    public void CloseMatch() {
        this.panel.SetActive(false);
        this.panelRewards.SetActive(true);
        this.ShowAd();
    }

    public void SetPanelVictory(bool _victory) {
        // The chest panel needs a victory, a refreshRewardTime already past in UTC and at least 3
        // daily wins. In every other case the basic panel is shown.
        if (_victory && Singleton<PlayerData>.Instance.refreshRewardTime.Ticks - System.DateTime.UtcNow.Ticks < 0 && DataModels.MatchData.DailyWins >= 3) {
            this.panelRewardBasic.SetActive(false);
            this.panelRewardChest.SetActive(true);
        } else {
            this.panelRewardBasic.SetActive(true);
            this.panelRewardChest.SetActive(false);
        }
    }

    private void OnViewedAd(){
	}

	public void ShowAd() {
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
			OnViewedAd();
		} else {
			AdsManager.ShowInterstitial(false);
		}
	}

    public void GoToMenu()
    {
        AudioManager.UnmuteSFX();
        SceneManager.LoadScene("Loading");
    }

    public void SetupReward(int _exp, int _gold) {
        this.expReward.text = _exp.ToString();
        this.goldReward.text = _gold.ToString();

        this.expReward2.text = _exp.ToString();
        this.goldReward2.text = _gold.ToString();
    }
}
