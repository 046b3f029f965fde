/*
 * Keeps the player's server-side state in one singleton: equipped hero, weapon and skins, the
 * daily reward refresh time, per-level star scores and the friend lists. Most methods send a
 * GameSparks LogEventRequest with an event key and attributes, then handle the reply in an
 * asynchronous callback that updates these fields and raises the matching System.Action. Some
 * replies chain into further loads: equipping reloads the whole player record through UpdateData,
 * and setting the Photon id or changing friends reloads the friend list. Results arrive only in
 * callbacks, so callers subscribe to the actions before calling.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System;
using Random = UnityEngine.Random;

public class PlayerData : Singleton<PlayerData> {
	public System.Action OnDataLoaded;
	public System.Action OnCustomizationSaved;
	public GSData loadedData;
	public bool dataLoaded = false;


	public string equippedHero;
	public string equippedHeroSkin;
	public string equippedWeapon;
	public string equippedWeaponSkin;

	public System.Action onWeaponsLoaded;



	public System.Action onLevelDataLoaded;
	public System.Action onLevelProgressSaved;

	public string[] unlockedCampaignIDs;
	public GSData meleeData;



	/// <summary>
	/// Key for savedLevelData. As a struct with no equality overrides, it compares by its
	/// campaignID string value and levelID, so two separately built queries for the same level find
	/// the same entry.
	/// </summary>
	public struct LevelQuery {
		public string campaignID;
		public int levelID;

		public LevelQuery(string _campaignID, int _levelID) {
			campaignID = _campaignID;
			levelID = _levelID;
		}
	}


	//daily reward//
	public int lastDailyReward;
	/// <summary>
	/// Read as milliseconds since the Unix epoch from dailyWins.timeToRefresh. It keeps its
	/// previous value when no dailyWins object arrives.
	/// </summary>
	public System.DateTime refreshRewardTime;

	public System.Action onPhotonIDSet;


	public Friend[] friendList;
	public Friend[] pendingFriendList;

	public System.Action onFriendListRefreshed;

	public Dictionary<LevelQuery, GSData> savedLevelData;
	public GSData[] campaignData;
	public LevelData levelToStart;


	public void UpdateData() {
		var request = new LogEventRequest (); //cria um request
		request.SetEventKey ("REQUEST_RUNTIME_COLLECTION");
		request.SetEventAttribute ("COLLECTION_NAME", "playerData");
		request.Send ((response) => {
			if (!response.HasErrors) {

				GSData playerData = response.ScriptData.GetGSData ("data");
				equippedHero = playerData.GetString ("hero");
				equippedHeroSkin = playerData.GetString ("hero_skin");
				equippedWeapon = playerData.GetString ("weapon");
				equippedWeaponSkin = playerData.GetString ("weapon_skin");

				loadedData = playerData;

				if (playerData.GetGSData ("dailyWins") != null) {

					// Starting from the epoch turns timeToRefresh into a date: 86400000 gives one
					// day after the epoch. If that key is absent, the time stays at the epoch
					// itself.
					refreshRewardTime = new System.DateTime (1970, 1, 1);
					if (playerData.GetGSData ("dailyWins").ContainsKey ("timeToRefresh")) {
						refreshRewardTime = refreshRewardTime.AddMilliseconds (playerData.GetGSData ("dailyWins").GetLong ("timeToRefresh").Value);
					}
				} else {
					Debug.Log ("NO DAILY WINS DATA LOADED");
				}

				// Both actions fire before dataLoaded is set and before savedLevelData is rebuilt
				// below. Handlers run here therefore still see dataLoaded as false and the
				// previous level scores.
				if (OnDataLoaded != null) {
					OnDataLoaded ();
				}
				if (onWeaponsLoaded != null) {
					onWeaponsLoaded ();
				}

				dataLoaded = true;


				// Rebuilt from scratch on each load. When two entries share a campaignID and
				// levelID, the later one replaces the earlier through the indexer.
				savedLevelData = new Dictionary<LevelQuery, GSData> ();
				foreach (GSData level in playerData.GetGSDataList ("campaign"))
					savedLevelData [new LevelQuery (level.GetString ("campaignID"), (int)level.GetInt ("levelID"))] = level;

			} else {
				Debug.Log("Error Loading Player Data..." + response.Errors.JSON);
			}

		} );
	}



	/// <summary>
	/// Any slot left out is sent as the literal string "NULL". The reply's errors are not
	/// inspected: the loading modal is closed and UpdateData reloads the whole player record.
	/// </summary>
	public void EquipItem(string chosenWeapon = "NULL", string chosenWeaponSkin = "NULL", string chosenChar = "NULL", string chosenCharSkin = "NULL") {
		Modals.ShowLoading("Fazendo mudança...");
		var request = new LogEventRequest(); //cria um request
		request.SetEventKey("EQUIP_ITEM");
		request.SetEventAttribute("WEAPON_ID", chosenWeapon);
		request.SetEventAttribute("WEAPON_SKIN_ID", chosenWeaponSkin);
		request.SetEventAttribute("HERO_ID", chosenChar);
		request.SetEventAttribute("HERO_SKIN_ID", chosenCharSkin);
		request.Send((response) => {
			if(Modals.Instance.onLoadEnded != null) {
				Modals.Instance.onLoadEnded();
			}
			UpdateData();
		});
	}

	/// <summary>
	/// onPhotonIDSet and the friend list reload run whether or not the reply has errors. An error
	/// only shows a warning popup first.
	/// </summary>
	public void SetPhotonID(string photonID) {
		Debug.Log("SETTING PHITON ID: " + photonID);
		var request = new LogEventRequest();
		request.SetEventKey("PARTY_SET_PHOTON");
		request.SetEventAttribute("PhotonID", photonID);
		request.Send((response) => {
			if (response.HasErrors)
			{
				Modals.ShowWarningPopup("OPS!: Server connection error", null);
			}

			if (onPhotonIDSet != null) {
				onPhotonIDSet();
			}

			PlayerData.Instance.LoadFriendList();
		});
	}

	/// <summary>
	/// On success only the currency is refreshed through CurrencyManager; no field of this object
	/// changes.
	/// </summary>
	public void TriggerDailyReward() {
		var request = new LogEventRequest();
		request.SetEventKey("TRIGGER_DAILY_REWARD");
		request.Send((response) => {
			if (response.HasErrors) {
				Debug.LogError("Could not trigger reward");
			} else {
				Debug.Log("Reward triggered sucessfully!");
				CurrencyManager.Instance.UpdateCurrency();
			}
		});
	}

	/// <summary>
	/// Runs two requests in sequence. The accepted list (group "none") fills friendList, and only
	/// after that reply arrives is the pending list requested. onFriendListRefreshed fires once,
	/// after both arrays are replaced.
	/// </summary>
	public void LoadFriendList() {
		var request = new LogEventRequest();
		request.SetEventKey("REQUEST_FRIEND_LIST");
		request.SetEventAttribute("group", "none");
		request.Send((response) => {
			if (response.HasErrors) {
				Debug.LogError("FriendList Error: " + response.Errors.GetString("error"));
			}

			List<GSData> friends = response.ScriptData.GetGSDataList("friendsList");
			List<Friend> tempFriendList = new List<Friend>();


			for (int i = 0; i < friends.Count; i++) {
				Friend newFriend = new Friend();
				newFriend.displayName = friends[i].GetString("displayName");
				newFriend.userID = friends[i].GetString("userName");
				newFriend.fameLevel = (int)friends[i].GetInt("fameLevel");
				newFriend.playerID = friends[i].GetString("playerID");

				// photonID is copied only when the server sent one; other friends keep the Friend
				// default.
				if (friends[i].ContainsKey("photonID")) {
					newFriend.photonID = friends[i].GetString("photonID");
				}
				tempFriendList.Add(newFriend);
			}

			friendList = tempFriendList.ToArray();

			List<string> onlinefriends = new List<string>();

			// Every friend's photonID goes into the lookup, including unset ones. FindFriends
			// therefore runs whenever the friend list is non-empty.
			for (int i = 0; i < friendList.Length; i++) {
				onlinefriends.Add(friendList[i].photonID);
			}

			if (onlinefriends != null && onlinefriends.Count > 0) {
				PhotonNetwork.FindFriends(onlinefriends.ToArray());
			}

			var request2 = new LogEventRequest();
			request2.SetEventKey("REQUEST_FRIEND_LIST");
			request2.SetEventAttribute("group", "pending");
			request2.Send((pendingResponse) => {
				if (pendingResponse.HasErrors) {
					Debug.LogError("Pending List Error: " + pendingResponse.Errors.GetString("error"));
				}

				List<GSData> pendingFriends = pendingResponse.ScriptData.GetGSDataList("friendsList");
				List<Friend> tempPendingList = new List<Friend>();


				for (int i = 0; i < pendingFriends.Count; i++) {
					Friend newFriend = new Friend();
					newFriend.displayName = pendingFriends[i].GetString("displayName");
					newFriend.userID = pendingFriends[i].GetString("userName");
					newFriend.fameLevel = (int)pendingFriends[i].GetInt("fameLevel");
					newFriend.playerID = pendingFriends[i].GetString("playerID");

					tempPendingList.Add(newFriend);
				}

				pendingFriendList = tempPendingList.ToArray();
				if (onFriendListRefreshed != null) {
					onFriendListRefreshed();
				}
			});
		});
	}


	public void InviteFriend(string userID) {
		LogEventRequest request = new LogEventRequest();
		request.SetEventKey("FRIEND_REQUEST");
		request.SetEventAttribute("player_id", userID);
		request.Send((response) => {
			if (response.HasErrors) {
				Debug.Log("Error: " + response.Errors.GetString("ERROR"));
			}
		});
	}


	/// <summary>
	/// On success the friend list is reloaded, which in turn raises onFriendListRefreshed. A
	/// failure only logs.
	/// </summary>
	public void AcceptFriendRequest(string userID) {
		LogEventRequest request = new LogEventRequest();
		request.SetEventKey("acceptFriendRequest");
		request.SetEventAttribute("userID", userID);
		request.Send((response) => {
			if(!response.HasErrors) {
				Debug.Log("Request Accepted");
				LoadFriendList();
			} else {
				Debug.Log("Request Failed: " + response.Errors.GetString("ERROR"));
			}
		});
	}

	public void RefuseFriendRequest(string userID) {
		LogEventRequest request = new LogEventRequest();
		request.SetEventKey("declineFriendRequest");
		request.SetEventAttribute("userId", userID);
		request.Send((response) => {
			if (!response.HasErrors) {
				Debug.Log("Refused");
				LoadFriendList();
			} else {
				Debug.Log("Rfuse Failed: " + response.Errors.GetString("ERROR"));
			}
		});
	}

	/// <summary>
	/// onFriendFound receives an array of matches, or null when the search finds none. On a request
	/// error it is never called.
	/// </summary>
	public void FindPlayer(System.Action<Friend[]> onFriendFound, string userID) {
		var request = new LogEventRequest();
		request.SetEventKey("FIND_PLAYER");
		request.SetEventAttribute("userID", userID);
		request.Send((response) => {
			if(!response.HasErrors) {

				var returningList = new List<Friend>();
				List<GSData> returnPlayerList = response.ScriptData.GetGSDataList("playerList");
				Debug.Log("Searching player: " + userID);

				if(returnPlayerList.Count > 0) {
					for (int i = 0; i < returnPlayerList.Count; i++) {
						Friend friend = new Friend();
						friend.displayName = returnPlayerList[i].GetString("displayName");
						friend.userID = returnPlayerList[i].GetString("userName");
						friend.fameLevel = (int)returnPlayerList[i].GetInt("fameLevel");
						friend.playerID = returnPlayerList[i].GetString("playerID");



						returningList.Add(friend);
					}

					if (onFriendFound != null) {
						onFriendFound(returningList.ToArray());
					}
				}else {
					if(onFriendFound != null) {
						onFriendFound(null);
					}
				}


			}else {
				Debug.LogError("Search Error");
			}
		});
	}

	/// <summary>
	/// RESPONSE is always sent as the string "true", so this only answers an invite by accepting it
	/// for the given room and player.
	/// </summary>
	public void SendPartyInviteResponse(string playerID, string roomID) {
		var request = new LogEventRequest();
		request.SetEventKey("PARTY_INVITE_RESPONSE");
		request.SetEventAttribute("RESPONSE", "true");
		request.SetEventAttribute("ROOM", roomID);
		request.SetEventAttribute("OTHER_PLAYER", playerID);
		request.Send((response) => {
			if(!response.HasErrors) {
				Debug.Log("SENT");
			}else {
				Debug.Log("Sent Failed: " + response.Errors.GetString("ERROR"));
			}
		});
	}

	public void SendPartyInvite(string playerID) {
		var request = new LogEventRequest();
		request.SetEventKey("PARTY_INVITE_FRIEND");

		request.SetEventAttribute("playerID", playerID);

		request.Send((response) => {

			if(!response.HasErrors) {
				Debug.Log("SENT");
			}else {
				Debug.Log("Sent Failed: " + response.Errors.GetString("ERROR"));
			}
		});
	}

	/// <summary>
	/// The friend list reload and the end of the loading modal happen in both the success and error
	/// paths.
	/// </summary>
	public void RemoveFriend(string playerID) {
		Modals.ShowLoading("Removendo...");
		var request = new LogEventRequest();
		request.SetEventKey("DELETE_FRIEND");

		request.SetEventAttribute("friendID", playerID);

		request.Send((response) => {

			if (!response.HasErrors) {
				Debug.Log("REMOVED");
			} else {
				Debug.Log("Sent Failed: " + response.Errors.GetString("ERROR"));
			}

			LoadFriendList();
			if (Modals.Instance.onLoadEnded != null) {
				Modals.Instance.onLoadEnded();
			}
		});
	}

	/// <summary>
	/// The chosen level's entry in its campaign's "level" list; null when no level is chosen or its campaign is not loaded.
	/// </summary>
	public GSData GetLevelToStartCampaign() {
		if (levelToStart == null || campaignData == null) return null;
		// Compares the $oid string inside each campaign's _id with levelToStart.campaignID. It
		// then uses levelToStart.id as a direct index into that campaign's level list.
		foreach (GSData campaign in campaignData) {
			if (campaign.GetGSData("_id").GetString("$oid") == levelToStart.campaignID)
				return campaign.GetGSDataList("level")[levelToStart.id];
		}
		return null;
	}

	/// <summary>
	/// Keeps the level's stars in savedLevelData as CampaignData reads them, never losing a star already earned,
	/// and saves them on the server; onLevelProgressSaved fires once the server has them.
	/// </summary>
	public void BeatLevel(string campaignID, int levelID, int difficulty, bool star1, bool star2, bool star3) {
		if (savedLevelData == null) savedLevelData = new Dictionary<LevelQuery, GSData>();
		LevelQuery query = new LevelQuery(campaignID, levelID);
		bool[] stars = { star1, star2, star3 };
		GSData saved;
		// A saved Score is a comma list of three booleans in the form written below, and each new
		// star is ORed with the old one. For example, saved "True,False,False" with new
		// false,true,false gives "True,True,False".
		if (savedLevelData.TryGetValue(query, out saved)) {
			string[] old = saved.GetString("Score").Split(',');
			for (int i = 0; i < stars.Length; i++) stars[i] |= Convert.ToBoolean(old[i]);
		}
		// A fresh GSData replaces the earlier entry, so the local copy holds only Score. Fields
		// such as campaignID and levelID that UpdateData stored are dropped.
		saved = new GSData();
		saved.BaseData["Score"] = string.Join(",", stars);
		savedLevelData[query] = saved;
		// The merged Score is sent, so the server receives the union of old and new stars rather
		// than only this run's result.
		new LogEventRequest().SetEventKey("SAVE_LEVEL").SetEventAttribute("CAMPAIGN_ID", campaignID).SetEventAttribute("LEVEL_ID", levelID)
			.SetEventAttribute("DIFFICULTY", difficulty).SetEventAttribute("SCORE", saved.GetString("Score")).Send((response) => {
			if (response.HasErrors) Debug.Log("Error Saving Level: " + response.Errors.GetString("ERROR"));
			else if (onLevelProgressSaved != null) onLevelProgressSaved();
		});
	}
}
