/*
 * Holds the signed-in player's profile in one shared instance and fills it from a GameSparks
 * account details request. LoadData copies the display name, location, level, IDs, equipped
 * cosmetics and purchase flags from the response. It then fires onDataLoaded and, on a first load
 * only, the loading modal's end callback. The save, equip and buy methods each send a GameSparks
 * log event and call Refresh whatever the outcome. Refresh reruns LoadData as a refresh, so the
 * modal callback is not fired again.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class AccountData : Singleton<AccountData>
{
    /// <summary>
    /// Set from the response's UserId, while userID below is read from the script data's UID entry.
    /// </summary>
    public string GSUserID;

    public GSData currencies;
    public string displayName;
    public string portalEquipped;
    public string smokeEquipped;
    public List<string> cosmeticList;
    public AccountDetailsResponse._Location location;
    public Action onDataLoaded;
    
	public int level;
	public bool tutorialCompleted;
    public bool firstLogin = true;
    public DateTime loginTime;
	public string userID;
    public bool premiumUser;
    public bool starterPack1Purchased;
    public bool starterPack2Purchased;
    public bool starterPack3Purchased;

    public void LoadData(bool isRefresh = false)
    {
        // A failed request changes nothing; a player with no stored level is at level 1.
        new AccountDetailsRequest().Send((response) =>
        {
            if (response.HasErrors)
                return;

            displayName = response.DisplayName;

            // The Photon nickname is updated only when already connected.
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.player.NickName = AccountData.Instance.displayName;
            }

            location = response.Location;

            level = response.ScriptData.GetInt("level") ?? 1;
            GSUserID = response.UserId;
            // Each optional key below overwrites its field only when present, so a key missing on
            // a refresh keeps the earlier value.
            if (response.ScriptData.GetString("portalEquipped") != null){
                portalEquipped = response.ScriptData.GetString("portalEquipped");
            }

            if (response.ScriptData.GetString("premiumUser") != null)
            {
                // Flags are stored as strings, and only the exact text "true" gives true.
                premiumUser = (response.ScriptData.GetString("premiumUser") == "true");
            }

            if (response.ScriptData.GetString("smokeEquipped") != null){
                smokeEquipped = response.ScriptData.GetString("smokeEquipped");
            }

            if (response.ScriptData.GetString("tutorialCompleted") != null){
                tutorialCompleted = (response.ScriptData.GetString("tutorialCompleted") == "true");    
            }

            // A player with no stored cosmetic list is given the starter cosmetics, and each of
            // those requests reloads this data when answered.
            if (response.ScriptData.GetStringList("cosmeticList") != null){
                cosmeticList = response.ScriptData.GetStringList("cosmeticList");    
            } else {
                AddBasicCosmetics();
            }

            if(response.ScriptData.GetString("starterPack1Purchased") != null){
                starterPack1Purchased = response.ScriptData.GetString("starterPack1Purchased") == "true";
            }
            if (response.ScriptData.GetString("starterPack2Purchased") != null)
            {
                starterPack2Purchased = response.ScriptData.GetString("starterPack2Purchased") == "true";
            }
            if (response.ScriptData.GetString("starterPack3Purchased") != null)
            {
                starterPack3Purchased = response.ScriptData.GetString("starterPack3Purchased") == "true";
            }

			// Unlike the keys above, UID is assigned even when absent, which leaves userID null.
			userID = response.ScriptData.GetString("UID");

            if (onDataLoaded != null){
                onDataLoaded();
            }
            
            // Only a first, non-refresh load fires the modal's end callback; reloads triggered by
            // saves skip it.
            if (Modals.Instance.onLoadEnded != null && !isRefresh)
                Modals.Instance.onLoadEnded();

            // Stamped on every successful load, refreshes included, so it holds the time of the
            // last reload.
            loginTime = DateTime.Now;
        });
    }

    /// <summary>
    /// Generic key/value save through the SAVE_TO_ACCOUNT event; the account is reloaded after the
    /// reply even on failure, so local fields follow the server.
    /// </summary>
    public void SaveData(string dataName, string value)
    {
        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("SAVE_TO_ACCOUNT")
            .SetEventAttribute("VALUE", value)
            .SetEventAttribute("DATA_NAME", dataName)
            .Send((response) =>
            {
                if (response.HasErrors)
                    Debug.Log("<color=red>FAILED TO SAVE :</color> " + dataName + " to - " + value);
                else
                    Debug.Log("<color=cyan>SAVE SUCESS :</color> " + dataName + " saved - " + value);

                Refresh();
            });
    }

	public void SaveCosmetics(string dataName, string value)
	{
		new GameSparks.Api.Requests.LogEventRequest()
			.SetEventKey("COSMETICS_EQUIP")
			.SetEventAttribute("VALUE", value)
			.SetEventAttribute("DATA_NAME", dataName)
			.Send((response) =>
				{
					if (response.HasErrors)
						Debug.Log("<color=red>FAILED TO SAVE :</color> " + dataName + " to - " + value);
					else
                        Debug.Log("<color=cyan>SAVE SUCESS :</color> " + dataName + " saved - " + value);

				    // Equipping ends the loading modal here, because the Refresh below runs as a
				    // refresh and would not.
				    if (Modals.Instance.onLoadEnded != null)
				        Modals.Instance.onLoadEnded();

					Refresh();
				});
	}

	public void BuyCosmetics(string dataName, string value)
	{
		new GameSparks.Api.Requests.LogEventRequest()
			.SetEventKey("COSMETICS_BUY")
			.SetEventAttribute("VALUE", value)
			.SetEventAttribute("DATA_NAME", dataName)
			.Send((response) =>
				{
					if (response.HasErrors)
						Debug.Log("<color=red>FAILED TO SAVE :</color> " + dataName + " to - " + value);
					else
						Debug.Log("<color=cyan>SAVE SUCESS :</color> " + dataName + " saved - " + value);

					Refresh();
				});
	}
    
    public void Refresh()
    {
        LoadData(true);
    }

	/// <summary>
	/// Sends four requests back to back without waiting: two purchases into cosmeticList, then two
	/// equips. Each reply triggers its own Refresh, so four reloads follow.
	/// </summary>
	void AddBasicCosmetics()
	{
		BuyCosmetics("cosmeticList", "FX_revive_respawn");
		BuyCosmetics("cosmeticList", "WalkSmoke");

		SaveCosmetics("portalEquipped", "FX_revive_respawn");
		SaveCosmetics("smokeEquipped", "WalkSmoke");
	}
}
