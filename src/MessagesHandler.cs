/*
 * Routes GameSparks script messages by their ExtCode once SetupEvent has subscribed
 * MessageReceived to ScriptMessage.Listener. A level-up builds a reward record, logs an analytics
 * event and opens the level-up modal. Friend and party messages open modals, invoke the public
 * Action callbacks, or reload or refresh the friend list in PlayerData. Friend-request modals,
 * friend toasts and party callbacks are skipped while PhotonNetwork.inRoom is true. Each callback
 * is an assignable field and is null-checked before it is invoked.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Core;
using I2.Loc;
using UnityEngine;

public class MessagesHandler : Singleton<MessagesHandler>
{
    public Action<string> onFriendOnline;
    public Action<string> onFriendMessage;
    public Action<string, string> onPartyInvite;
    public Action<bool, string, string> onPartyInviteResult;

    public void SetupEvent()
    {
        // Subscribes with +=, so calling SetupEvent twice delivers every message twice.
        ScriptMessage.Listener += MessageReceived;
    }

    private void MessageReceived(ScriptMessage message)
    {
        switch (message.ExtCode)
        {
            case "LEVEL_UP":
                LevelRewardData LUdata = new LevelRewardData();
                // The message must carry level, coin and cartridge, because casting a null int? to
                // int throws. The four string lists are instead replaced with empty lists when
                // missing, so the modal always gets non-null lists.
                LUdata.level = (int)message.Data.GetInt("level");
                LUdata.hero = message.Data.GetStringList("hero_reward");
                LUdata.heroSkin = message.Data.GetStringList("heroSkin_Reward");
                LUdata.weapon = message.Data.GetStringList("weapon_reward");
                LUdata.weaponSkin = message.Data.GetStringList("weaponSkin_reward");
                LUdata.coin = (int)message.Data.GetInt("coin");
                LUdata.cartridge = (int)message.Data.GetInt("cartridge");

                if (LUdata.hero == null)
                    LUdata.hero = new List<string>();

                if (LUdata.heroSkin == null)
                    LUdata.heroSkin = new List<string>();

                if (LUdata.weapon == null)
                    LUdata.weapon = new List<string>();

                if (LUdata.weaponSkin == null)
                    LUdata.weaponSkin = new List<string>();

                Dictionary<string, object> eventParam = new Dictionary<string, object>();
                // Analytics receives only the new level, under the key LEVEL.
                eventParam.Add("LEVEL", LUdata.level);
                AnalyticsHandler.Instance.RegisterEvent("LEVEL_UP", eventParam);

                Modals.ShowLevelUp(LUdata);
                break;

            case "friendRequestMessage":
                string displayName = message.Data.GetString("displayName");
                string userId = message.Data.GetString("senderId");

                // A request that arrives while the player is in a room gets no modal and no other
                // handling here.
                if (PhotonNetwork.inRoom == false)
                {
                    // The localized prefix is joined directly to the display name, and the sender
                    // id is passed along with the yes and no labels.
                    Modals.ShowFriendRequest(ScriptLocalization.Get("pedidodeamizade") + displayName, ScriptLocalization.Get("yes"), ScriptLocalization.Get("no"), userId);
                }
                break;

            case "friendOnlineMessage":
                string friendOnlineName = message.Data.GetString("displayName");
                string friendOnlineUserId = message.Data.GetString("senderId");

                // Unlike the other friend messages, the online notice and the list reload happen
                // even inside a room.
                if (onFriendOnline != null)
                    onFriendOnline(friendOnlineName);

                Singleton<PlayerData>.Instance.LoadFriendList();
                break;

            case "friendAcceptedMessage":
                string acceptedDisplayName = message.Data.GetString("senderDisplayName");

                // The list is reloaded whether or not the player is in a room; only the toast
                // text is suppressed in a room.
                Singleton<PlayerData>.Instance.LoadFriendList();

                if (onFriendMessage != null && PhotonNetwork.inRoom == false)
                    onFriendMessage(acceptedDisplayName + ScriptLocalization.Get("aceitouamizade"));
                break;

            case "friendRequestDeclined":
                string refuseDisplayName = message.Data.GetString("senderDisplayName");

                // A decline does not reload the list. It only raises PlayerData's refresh callback
                // directly.
                if (Singleton<PlayerData>.Instance.onFriendListRefreshed != null)
                    Singleton<PlayerData>.Instance.onFriendListRefreshed();

                if (onFriendMessage != null && PhotonNetwork.inRoom == false)
                    onFriendMessage(refuseDisplayName + ScriptLocalization.Get("refusefriend"));
                break;

            case "partyInviteResponse":
                // The cast throws if response is absent from the message.
                bool inviteResult = (bool)message.Data.GetBoolean("response");
                string senderId = message.Data.GetString("senderId");
                string roomID = message.Data.GetString("roomID");

                // Subscribers receive the accept flag, the sender id and the room id exactly as
                // sent. Inside a room the response is ignored.
                if (onPartyInviteResult != null && PhotonNetwork.inRoom == false)
                {
                    onPartyInviteResult(inviteResult, senderId, roomID);
                }
                break;

            case "partyInvite":
                string senderDisplayName = message.Data.GetString("displayName");
                string senderUserId = message.Data.GetString("senderId");

                if (onPartyInvite != null && PhotonNetwork.inRoom == false)
                    onPartyInvite(senderDisplayName, senderUserId);
                break;
        }

        // Every message is logged after its case, including ExtCodes with no case, which are
        // otherwise ignored.
        Debug.Log("Message received: " + message.ExtCode);
    }
}
