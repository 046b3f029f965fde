/*
 * Shows the team match results. SetResultsFormationScreen fills each team's names, hero icons and
 * kill counts, hides rows past half of maxPlayers, and picks the win, lose or draw labels from the
 * local Photon team. CloseMatch then switches to the reward panel, shows the daily reward only for
 * a victory that earns it, and requests an interstitial ad outside the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using I2.Loc;

public class ResultsScreen : MonoBehaviour
{
	public Text[] playersNameT1;
	public Text[] playersNameT2;
	public IconChanger[] heroesT1;
	public IconChanger[] heroesT2;
	public Text modeName;
	public Text[] killTextT1;
	public Text[] killTextT2;
	public GameObject[] winnerLabel;
	public GameObject[] loserLabel;
	public GameObject drawLabel;
	public GameObject panel;
	public GameObject rewardPanel;
	public GameObject dailyReward;
	public MultiplayerUI multiplayerUI;
	int winnerID = 0;
	public void SetResultsFormationScreen(string[] playersT1, string[] playersT2, string _modeName, int maxPlayers, string[] playersT1Hero, string[] playersT2Hero, int[] killsT1, int[] killsT2, int winnerTeamID){
		panel.SetActive(true);
		winnerID = winnerTeamID;
		// Each team's hero and kill arrays must be at least as long as its name array, and the
		// name array no longer than the row arrays.
		for(int i = 0; i < playersT1.Length; i++){
			playersNameT1[i].text = playersT1[i];
			heroesT1[i].SetIcon(playersT1Hero[i]);
			killTextT1[i].text = killsT1[i].ToString();
		}

		for(int i = 0; i < playersT2.Length; i++){
			playersNameT2[i].text = playersT2[i];
			heroesT2[i].SetIcon(playersT2Hero[i]);
			killTextT2[i].text = killsT2[i].ToString();
		}

		// The rows of both teams are hidden together: with maxPlayers 6, rows 3 and up are hidden.
		// Rows below that are not reactivated here.
		for(int i = (maxPlayers/2); i < playersNameT1.Length; i++){
			Debug.Log("DISABLING BUTTON" + i);
			playersNameT1[i].transform.parent.gameObject.SetActive(false);
			playersNameT2[i].transform.parent.gameObject.SetActive(false);
		}

		modeName.text = _modeName;

		// On a win, winnerLabel[1] and loserLabel[0] are shown. Otherwise winnerLabel[0] and
		// loserLabel[1] are shown.
		if(winnerTeamID==TeamExtensions.GetTeam(PhotonNetwork.player))
		{
			drawLabel.SetActive(false);
			winnerLabel[0].SetActive(false);
			winnerLabel[1].SetActive(true);
			
			loserLabel[0].SetActive(true);
			loserLabel[1].SetActive(false);
		}
		else
		{
			drawLabel.SetActive(false);
			winnerLabel[0].SetActive(true);
			winnerLabel[1].SetActive(false);

			loserLabel[0].SetActive(false);
			loserLabel[1].SetActive(true);
		}


		// A winnerTeamID of 0 counts as a draw and overrides either branch, leaving only drawLabel
		// visible.
		if(winnerTeamID==0)
		{
			drawLabel.SetActive(true);
			winnerLabel[0].SetActive(false);
			loserLabel[1].SetActive(false);

			winnerLabel[1].SetActive(false);
			loserLabel[0].SetActive(false);
		}
	}

	public void SetSoloFormationScreen(string[] playersT1, string _modeName, string _feedbackText){

		for(int i = 0; i < playersT1.Length; i++){
			playersNameT1[i].text = playersT1[i];
		}

		modeName.text = _modeName;
	}

	public void CloseScreen(){

		gameObject.SetActive(false);
	}

	public void CloseMatch(){
		if(multiplayerUI.victory){
			// A negative tick difference means refreshRewardTime has already passed in UTC.
			// Together with at least 3 daily wins, this shows the daily reward.
			if (Singleton<PlayerData>.Instance.refreshRewardTime.Ticks - System.DateTime.UtcNow.Ticks < 0 && DataModels.MatchData.DailyWins >= 3){
				if (dailyReward != null){
					dailyReward.SetActive(true);
				}
				
			}else{
				if (dailyReward != null){
					dailyReward.SetActive(false);
				}
				
			}	
		}else{
			if (dailyReward != null){
				dailyReward.SetActive(false);
			}
		}

		rewardPanel.SetActive(true);
		panel.SetActive(false);

		ShowAd();
	}

    public void GoToMenu()
    {
        SceneManager.LoadScene("Loading");
	}

	public void ShowAd() {
		// In the Windows or macOS editor no ad is requested, and OnViewedAd runs directly.
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
			OnViewedAd();
		} else {
			AdsManager.ShowInterstitial(false);
		}
	}

	private void OnViewedAd(){

	}

}
