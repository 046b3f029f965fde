// Stand-in for the game's GameSparks server: keeps the player's documents in memory (seeded from server.json) and answers each request and event key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Core;

namespace GameSparks.Server
{
    /// <summary>
    /// One in-process server for one device. Documents: "currencies" (the order of the 1-based
    /// currency IDs), "properties", "dailyReward", "lootBoxes", "metadata" (collections by name),
    /// "players" (by player id) and "me" (the id of this device's player).
    /// </summary>
    public static class GameServer
    {
        /// <summary>False answers every request, authentication included, with an error.</summary>
        public static bool Online = true;

        static Dictionary<string, object> db;
        static string token;
        static string acting;
        static Random random;
        static readonly List<ScriptMessage> outbox = new List<ScriptMessage>();

        static readonly Dictionary<string, string> collections = new Dictionary<string, string>
        {
            { "HERO", "Hero" }, { "HEROSKIN", "HeroSkins" }, { "WEAPON", "Weapon" }, { "WEAPONSKIN", "WeaponSkins" }
        };

        static Dictionary<string, object> Db
        {
            get
            {
                if (db == null)
                {
                    // Player documents are read from server.json on first use and live only in
                    // memory, so every change is lost when the process ends or Reset runs; the
                    // hosted GameSparks service keeps player data between sessions.
                    db = (Dictionary<string, object>)GSJson.Read(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameSparks", "server.json")));
                    // The generator is seeded with the fixed value 1 on every load, so loot-box
                    // rolls repeat the same sequence after each reload or Reset, unlike a live
                    // server, whose rolls don't repeat from run to run.
                    random = new Random(1);
                }
                return db;
            }
        }

        /// <summary>The live documents; a change made through them is what the next answer reads.</summary>
        public static GSData Documents { get { return new GSData(Db); } }

        /// <summary>Reloads the seed, goes back online, ends the session and drops queued answers and listeners.</summary>
        public static void Reset()
        {
            db = null;
            token = null;
            Online = true;
            outbox.Clear();
            GS.ResetClient();
        }

        /// <summary>Reads a value by dotted path, e.g. "properties.SYSTEM.DatabaseVersion" or "players.P0001.playerData.quests.0.progress".</summary>
        public static object Get(string path)
        {
            object at = Db;
            foreach (var part in path.Split('.'))
            {
                var list = at as List<object>;
                var dict = at as IDictionary<string, object>;
                at = list != null ? list[int.Parse(part)] : dict != null && dict.ContainsKey(part) ? dict[part] : null;
            }
            return at;
        }

        /// <summary>Stores a value (a copy of it) by dotted path; the parent must exist.</summary>
        public static void Set(string path, object value)
        {
            int dot = path.LastIndexOf('.');
            object parent = dot < 0 ? Db : Get(path.Substring(0, dot));
            string key = path.Substring(dot + 1);
            var list = parent as List<object>;
            if (list != null) list[int.Parse(key)] = GSJson.Copy(value);
            else ((IDictionary<string, object>)parent)[key] = GSJson.Copy(value);
        }

        /// <summary>
        /// Another player's act: the event key with its attribute names and values, sent as that player. The
        /// messages it causes for this device's player arrive on the next frame; those for others wait in their "messages".
        /// </summary>
        public static void SendAs(string playerId, string eventKey, params string[] attributes)
        {
            var q = new GSData(new Dictionary<string, object> { { "eventKey", eventKey } });
            for (int i = 0; i + 1 < attributes.Length; i += 2) q.BaseData[attributes[i]] = attributes[i + 1];
            acting = Other(playerId);
            try { LogEvent(eventKey, q); }
            finally { acting = null; }
            foreach (var message in TakeMessages()) GS.Post(() => ScriptMessage.Dispatch(message));
        }

        static void Push(string to, string extCode, Dictionary<string, object> data)
        {
            // Messages for this device's player are held in a queue until TakeMessages collects
            // them, rather than being pushed over a live connection as the GameSparks service does
            // the moment a script sends them.
            if (to == (string)Db["me"]) outbox.Add(new ScriptMessage(extCode, new GSData(data)));
            else Ids(Player(to), "messages").Add(new Dictionary<string, object> { { "extCode", extCode }, { "data", data } });
        }

        internal static IEnumerable<ScriptMessage> TakeMessages()
        {
            var taken = outbox.ToList();
            outbox.Clear();
            return taken;
        }

        class Refusal : Exception
        {
            public Refusal(string message) : base(message) { }
        }

        internal static Dictionary<string, object> Handle(string request, Dictionary<string, object> fields, string authToken)
        {
            var q = new GSData((IDictionary<string, object>)GSJson.Copy(fields));
            string key = q.GetString("eventKey");
            try
            {
                // With Online false, the stub fails the request at once with "timeout", where a
                // real GameSparks request waits out its timeout period before failing.
                if (!Online) throw new Refusal("timeout");
                if (request == "DeviceAuthenticationRequest" || request == "GameCenterConnectRequest") return Authenticate(request, q);
                if (token == null || authToken != token) throw new Refusal("NOT_AUTHORIZED");
                NewDay();
                switch (request)
                {
                    case "AccountDetailsRequest": return AccountDetails();
                    case "ChangeUserDetailsRequest":
                        if (string.IsNullOrEmpty(q.GetString("displayName"))) throw new Refusal("displayName missing");
                        Me.BaseData["displayName"] = q.GetString("displayName");
                        Me.BaseData["language"] = q.GetString("language");
                        return Ok(null);
                    case "LogEventRequest": return LogEvent(key, q);
                }
                throw new Refusal("unknown request " + request);
            }
            catch (Refusal refusal)
            {
                // Each sending script reads the error under its own name.
                string name = key == "REQUEST_SKINS" ? "code" : key == "REQUEST_FRIEND_LIST" ? "error" : "ERROR";
                outbox.Clear();
                return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { name, refusal.Message } } } };
            }
        }

        static Dictionary<string, object> Ok(Dictionary<string, object> scriptData)
        {
            return new Dictionary<string, object> { { "scriptData", scriptData ?? new Dictionary<string, object>() } };
        }

        static Dictionary<string, object> Ok(string name, object value)
        {
            return Ok(new Dictionary<string, object> { { name, GSJson.Copy(value) } });
        }

        static Dictionary<string, object> Authenticate(string request, GSData q)
        {
            if (request == "GameCenterConnectRequest" && string.IsNullOrEmpty(q.GetString("externalPlayerId"))) throw new Refusal("externalPlayerId missing");
            var me = Me;
            if (me.GetString("displayName") == null && q.GetString("displayName") != null) me.BaseData["displayName"] = q.GetString("displayName");
            bool newPlayer = me.GetBoolean("registered") != true;
            me.BaseData["registered"] = true;
            token = Guid.NewGuid().ToString("N");
            return new Dictionary<string, object>
            {
                { "authToken", token }, { "userId", MyId }, { "displayName", me.GetString("displayName") }, { "newPlayer", newPlayer }
            };
        }

        static Dictionary<string, object> AccountDetails()
        {
            var me = Me;
            var scriptData = (Dictionary<string, object>)GSJson.Copy(me.GetGSData("scriptData"));
            scriptData["level"] = me.GetLong("level");
            scriptData["UID"] = me.GetString("UID");
            var answer = Ok(scriptData);
            answer["displayName"] = me.GetString("displayName");
            answer["userId"] = MyId;
            answer["currencies"] = GSJson.Copy(me.GetGSData("currencies"));
            if (me.ContainsKey("location")) answer["location"] = GSJson.Copy(me.BaseData["location"]);
            return answer;
        }

        static Dictionary<string, object> LogEvent(string key, GSData q)
        {
            var me = Me;
            var playerData = me.GetGSData("playerData");
            switch (key)
            {
                case "PLAYER_CONNECTED":
                    me.BaseData["online"] = true;
                    foreach (string id in Ids(me, "friends"))
                        Push(id, "friendOnlineMessage", new Dictionary<string, object> { { "displayName", me.GetString("displayName") }, { "senderId", MyId } });
                    return Ok(null);

                case "REQUEST_PROPERTIES":
                    return Ok("value", Need(Db["properties"], q.GetString("SHORT_CODE")));

                case "REQUEST_WEAPON_DATA":
                    return Ok("weaponData", Meta("Weapon"));

                case "REQUEST_META_DATA":
                    return Ok("metaData", Meta(q.GetString("NAME")));

                case "REQUEST_SKINS":
                {
                    string type = q.GetString("TYPE"), id = q.GetString("ITEM_ID");
                    if ((type != "HERO" && type != "WEAPON") || Item(collections[type], id) == null) throw new Refusal("unknown item " + id);
                    string parentField = type == "HERO" ? "hero_id" : "weapon_id";
                    return Ok("metaData", Meta(collections[type + "SKIN"]).Where(s => s.GetString(parentField) == id).Select(s => s.BaseData).ToList<object>());
                }

                case "REQUEST_DAILY_REWARD":
                {
                    var reward = me.GetGSData("dailyReward");
                    return Ok("data", new Dictionary<string, object>
                    {
                        { "properties", Db["dailyReward"] },
                        { "requestReward", reward.GetString("claimedDay") != Today },
                        { "lastReward", reward.GetLong("lastReward") }
                    });
                }

                case "TRIGGER_DAILY_REWARD":
                {
                    var reward = me.GetGSData("dailyReward");
                    if (reward.GetString("claimedDay") == Today) throw new Refusal("daily reward already collected");
                    var rewards = new GSData((IDictionary<string, object>)Db["dailyReward"]).GetGSDataList("rewards");
                    int index = (int)(reward.GetLong("lastReward") ?? 0) % rewards.Count;
                    // Same reading as the reward popup: "hard" is paid in cartridges, every other type in coins.
                    AddCurrency(rewards[index].GetString("type") == "hard" ? "CARTRIDGE" : "COIN", rewards[index].GetLong("value") ?? 0);
                    reward.BaseData["lastReward"] = (long)((index + 1) % rewards.Count);
                    reward.BaseData["claimedDay"] = Today;
                    return Ok(null);
                }

                case "REQUEST_RUNTIME_COLLECTION":
                    if (q.GetString("COLLECTION_NAME") != "playerData") throw new Refusal("unknown collection " + q.GetString("COLLECTION_NAME"));
                    return Ok("data", playerData.BaseData);

                case "REQUEST_PLAYER_DATA":
                    return Ok("playerData", playerData.BaseData);

                case "EQUIP_ITEM":
                {
                    var slots = new[] { new[] { "WEAPON_ID", "WEAPON", "weapon" }, new[] { "WEAPON_SKIN_ID", "WEAPONSKIN", "weapon_skin" },
                                        new[] { "HERO_ID", "HERO", "hero" }, new[] { "HERO_SKIN_ID", "HEROSKIN", "hero_skin" } };
                    // "NULL" leaves a slot as it is; everything is checked before anything changes.
                    var chosen = slots.Where(s => q.GetString(s[0]) != null && q.GetString(s[0]) != "NULL").ToList();
                    foreach (var s in chosen)
                        if (!Owns(s[1], q.GetString(s[0]))) throw new Refusal("item not owned: " + q.GetString(s[0]));
                    foreach (var s in chosen) playerData.BaseData[s[2]] = q.GetString(s[0]);
                    return Ok(null);
                }

                case "PURCHASE_ITEM":
                {
                    string type = q.GetString("TYPE"), id = q.GetString("META_ID");
                    var item = Item(q.GetString("META_NAME"), id);
                    if (item == null || type == null || !collections.ContainsKey(type)) throw new Refusal("unknown item " + id);
                    if (Owns(type, id)) throw new Refusal("already owned");
                    // Sold at its own price (the one the game shows); the first skin of a hero or weapon the player lacks brings it along.
                    string parentType = item.ContainsKey("hero_id") ? "HERO" : item.ContainsKey("weapon_id") ? "WEAPON" : null;
                    string parentId = parentType == null ? null : item.GetString(parentType == "HERO" ? "hero_id" : "weapon_id");
                    if (parentType != null && !Owns(parentType, parentId) && Item(collections[parentType], parentId)?.GetStringList("skins")[0] != id) throw new Refusal(parentType + " not owned");
                    long hard = item.GetLong("hard_price") ?? 0, soft = item.GetLong("soft_price") ?? 0;
                    string currency = hard > 0 ? "CARTRIDGE" : "COIN";
                    long price = hard > 0 ? hard : soft;
                    if (Balance(currency) < price) throw new Refusal("not enough " + currency);
                    AddCurrency(currency, -price);
                    Grant(type, id);
                    if (parentType != null) Grant(parentType, parentId);
                    return Ok(null);
                }

                case "REQUEST_INVENTORY_ITEM":
                    if (!Owns(q.GetString("TYPE"), q.GetString("ITEM_ID"))) throw new Refusal("item not owned");
                    return Ok(null);

                case "UNLOCK_STATER_PACK":
                {
                    string weapon = q.GetString("WEAPON"), hero = q.GetString("HERO");
                    if (Item("Weapon", weapon) == null || Item("Hero", hero) == null) throw new Refusal("unknown item");
                    GrantWithFirstSkin("WEAPON", weapon);
                    GrantWithFirstSkin("HERO", hero);
                    return Ok(null);
                }

                case "REQUEST_LOOT_BOX":
                {
                    var box = new GSData((IDictionary<string, object>)Db["lootBoxes"]).GetGSData(q.GetString("TYPE") ?? "");
                    if (box == null) throw new Refusal("unknown loot box " + q.GetString("TYPE"));
                    long gold = Roll(box, "gold"), diamond = Roll(box, "diamond"), fuel = Roll(box, "fuel");
                    var weapons = new List<object>();
                    var notOwned = Meta("Weapon").Select(w => Id(w)).Where(w => !Owns("WEAPON", w)).ToList();
                    if (notOwned.Count > 0 && random.Next(100) < (box.GetLong("weaponChance") ?? 0) + (q.GetLong("BONUS_CHANCE") ?? 0))
                        weapons.Add(notOwned[random.Next(notOwned.Count)]);
                    AddCurrency("COIN", gold);
                    AddCurrency("CARTRIDGE", diamond);
                    AddCurrency("SODA", fuel);
                    foreach (string w in weapons) GrantWithFirstSkin("WEAPON", w);
                    if (box.GetBoolean("resetsDailyWins") == true)
                    {
                        var wins = playerData.GetGSData("dailyWins");
                        wins.BaseData["wins"] = 0L;
                        wins.BaseData["hasEarned"] = true;
                        wins.BaseData["timeToRefresh"] = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds();
                    }
                    return Ok("droppedItems", new Dictionary<string, object>
                    {
                        { "goldDropped", gold }, { "diamondDropped", diamond }, { "fuelDropped", fuel }, { "weaponsDropped", weapons }
                    });
                }

                case "GRANT_CURRENCY":
                case "CONSUME_CURRENCY":
                {
                    string currency = CurrencyById(q.GetLong("ID"));
                    long amount = q.GetLong("AMOUNT") ?? -1;
                    if (amount < 0) throw new Refusal("bad amount");
                    if (key == "CONSUME_CURRENCY" && Balance(currency) < amount) throw new Refusal("not enough " + currency);
                    AddCurrency(currency, key == "GRANT_CURRENCY" ? amount : -amount);
                    return Ok(null);
                }

                case "GIVE_CRAFT_RESOURCE":
                {
                    long id = q.GetLong("ID") ?? 0, amount = q.GetLong("AMOUNT") ?? 0;
                    if (id <= 0) throw new Refusal("bad resource id");
                    var resources = me.GetGSData("resources");
                    resources.BaseData[id.ToString()] = (resources.GetLong(id.ToString()) ?? 0) + amount;
                    return Ok(null);
                }

                case "COLLECT_QUEST":
                {
                    var quests = playerData.GetGSDataList("quests");
                    int index = (int)(q.GetLong("index") ?? -1);
                    if (index < 0 || index >= quests.Count) throw new Refusal("unknown quest");
                    var quest = quests[index];
                    if (quest.GetBoolean("hasEarned") == true || quest.GetLong("progress") < quest.GetLong("maxProgress")) throw new Refusal("quest not ready");
                    AddCurrency("COIN", quest.GetLong("coin") ?? 0);
                    AddCurrency("CARTRIDGE", quest.GetLong("cartridge") ?? 0);
                    quest.BaseData["hasEarned"] = true;
                    return Ok("playerData", playerData.BaseData);
                }

                case "MATCH_RESULT":
                {
                    // The client sends this for matches it won.
                    long kills = q.GetLong("killCount") ?? 0;
                    string matchType = q.GetString("matchType");
                    foreach (var quest in playerData.GetGSDataList("quests"))
                    {
                        string counts = quest.GetString("counts");
                        long add = counts == "KILLS" ? kills : counts == "WINS" || counts == matchType ? 1 : 0;
                        quest.BaseData["progress"] = Math.Min((quest.GetLong("progress") ?? 0) + add, quest.GetLong("maxProgress") ?? 0);
                    }
                    var wins = playerData.GetGSData("dailyWins");
                    if (wins.GetBoolean("hasEarned") == true && DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() >= (wins.GetLong("timeToRefresh") ?? 0))
                        wins.BaseData["hasEarned"] = false;
                    wins.BaseData["wins"] = (wins.GetLong("wins") ?? 0) + 1;
                    return Ok("playerData", playerData.BaseData);
                }

                case "SAVE_LEVEL":
                {
                    // The player's "campaign" list keeps one entry per campaign level; a new save replaces its score.
                    string campaign = q.GetString("CAMPAIGN_ID"), score = q.GetString("SCORE");
                    long level = q.GetLong("LEVEL_ID") ?? -1;
                    var levels = Item("Campaign", campaign)?.GetGSDataList("level");
                    if (levels == null || level < 0 || level >= levels.Count || score == null) throw new Refusal("unknown level " + campaign + " " + level);
                    var entries = Ids(playerData, "campaign");
                    var saved = entries.Select(e => new GSData((IDictionary<string, object>)e)).FirstOrDefault(e => e.GetString("campaignID") == campaign && e.GetLong("levelID") == level);
                    if (saved == null) entries.Add((saved = new GSData(new Dictionary<string, object> { { "campaignID", campaign }, { "levelID", level } })).BaseData);
                    saved.BaseData["Score"] = score;
                    saved.BaseData["difficulty"] = q.GetLong("DIFFICULTY") ?? 0;
                    return Ok(null);
                }

                case "SAVE_TO_ACCOUNT":
                case "COSMETICS_EQUIP":
                case "COSMETICS_BUY":
                {
                    string name = q.GetString("DATA_NAME"), value = q.GetString("VALUE");
                    if (string.IsNullOrEmpty(name) || value == null) throw new Refusal("DATA_NAME and VALUE needed");
                    var scriptData = me.GetGSData("scriptData");
                    if (key != "COSMETICS_BUY") scriptData.BaseData[name] = value;
                    else if (!Ids(scriptData, name).Contains(value)) Ids(scriptData, name).Add(value);
                    return Ok(null);
                }

                case "PARTY_SET_PHOTON":
                    me.BaseData["photonID"] = q.GetString("PhotonID");
                    return Ok(null);

                case "REQUEST_FRIEND_LIST":
                {
                    string group = q.GetString("group");
                    if (group != "none" && group != "pending") throw new Refusal("unknown group " + group);
                    return Ok("friendsList", Ids(me, group == "none" ? "friends" : "pending").Select(id => (object)FriendEntry((string)id)).ToList());
                }

                case "FIND_PLAYER":
                {
                    string code = q.GetString("userID") ?? "";
                    return Ok("playerList", Players.Keys.Where(id => id != MyId && string.Equals(Player(id).GetString("UID"), code.Trim(), StringComparison.OrdinalIgnoreCase))
                        .Select(id => (object)FriendEntry(id)).ToList());
                }

                case "FRIEND_REQUEST":
                {
                    string id = Other(q.GetString("player_id"));
                    if (Ids(me, "friends").Contains(id)) throw new Refusal("already friends");
                    if (!Ids(Player(id), "pending").Contains(MyId)) Ids(Player(id), "pending").Add(MyId);
                    Push(id, "friendRequestMessage", new Dictionary<string, object> { { "displayName", me.GetString("displayName") }, { "senderId", MyId } });
                    return Ok(null);
                }

                case "acceptFriendRequest":
                case "declineFriendRequest":
                {
                    string id = q.GetString(key == "acceptFriendRequest" ? "userID" : "userId");
                    if (id == null || !Ids(me, "pending").Remove(id)) throw new Refusal("no request from " + id);
                    if (key == "acceptFriendRequest")
                    {
                        Ids(me, "friends").Add(id);
                        if (!Ids(Player(id), "friends").Contains(MyId)) Ids(Player(id), "friends").Add(MyId);
                    }
                    Push(id, key == "acceptFriendRequest" ? "friendAcceptedMessage" : "friendRequestDeclined",
                        new Dictionary<string, object> { { "senderDisplayName", me.GetString("displayName") }, { "senderId", MyId } });
                    return Ok(null);
                }

                case "DELETE_FRIEND":
                {
                    string id = q.GetString("friendID");
                    if (id == null || !Ids(me, "friends").Remove(id)) throw new Refusal("not a friend: " + id);
                    if (Players.ContainsKey(id)) Ids(Player(id), "friends").Remove(MyId);
                    return Ok(null);
                }

                case "PARTY_INVITE_FRIEND":
                {
                    string id = q.GetString("playerID");
                    if (id == null || !Ids(me, "friends").Contains(id)) throw new Refusal("not a friend: " + id);
                    Push(id, "partyInvite", new Dictionary<string, object> { { "senderId", MyId }, { "displayName", me.GetString("displayName") } });
                    return Ok(null);
                }

                case "PARTY_INVITE_RESPONSE":
                {
                    string id = Other(q.GetString("OTHER_PLAYER"));
                    Push(id, "partyInviteResponse", new Dictionary<string, object>
                    {
                        { "senderId", MyId }, { "response", q.GetString("RESPONSE") == "true" }, { "roomID", q.GetString("ROOM") }
                    });
                    return Ok(null);
                }
            }
            throw new Refusal("unknown event key " + key);
        }

        static string Today { get { return DateTime.UtcNow.ToString("yyyy-MM-dd"); } }

        /// <summary>Daily quests start over on each new UTC day.</summary>
        static void NewDay()
        {
            var playerData = Me.GetGSData("playerData");
            if (playerData.GetString("questDay") == Today) return;
            playerData.BaseData["questDay"] = Today;
            foreach (var quest in playerData.GetGSDataList("quests"))
            {
                quest.BaseData["progress"] = 0L;
                quest.BaseData["hasEarned"] = false;
            }
        }

        static Dictionary<string, object> Players { get { return (Dictionary<string, object>)Db["players"]; } }

        static string MyId { get { return acting ?? (string)Db["me"]; } }

        static GSData Me { get { return Player(MyId); } }

        static GSData Player(string id) { return new GSData((IDictionary<string, object>)Players[id]); }

        static string Other(string id)
        {
            if (id == null || id == MyId || !Players.ContainsKey(id)) throw new Refusal("unknown player " + id);
            return id;
        }

        static Dictionary<string, object> FriendEntry(string id)
        {
            var p = Player(id);
            var entry = new Dictionary<string, object>
            {
                { "displayName", p.GetString("displayName") }, { "userName", p.GetString("UID") }, { "fameLevel", p.GetLong("level") ?? 1 }, { "playerID", id }
            };
            if (p.GetString("photonID") != null) entry["photonID"] = p.GetString("photonID");
            return entry;
        }

        /// <summary>The list stored under name, created empty when absent.</summary>
        static List<object> Ids(GSData owner, string name)
        {
            if (!(owner.BaseData.ContainsKey(name) && owner.BaseData[name] is List<object>)) owner.BaseData[name] = new List<object>();
            return (List<object>)owner.BaseData[name];
        }

        static object Need(object documents, string name)
        {
            var dict = (IDictionary<string, object>)documents;
            if (name == null || !dict.ContainsKey(name)) throw new Refusal("unknown " + name);
            return dict[name];
        }

        static List<GSData> Meta(string name)
        {
            return ((List<object>)Need(Db["metadata"], name)).Select(x => new GSData((IDictionary<string, object>)x)).ToList();
        }

        static string Id(GSData item) { var id = item.GetGSData("_id"); return id == null ? null : id.GetString("$oid"); }

        static GSData Item(string collection, string id)
        {
            if (collection == null || id == null || !((IDictionary<string, object>)Db["metadata"]).ContainsKey(collection)) return null;
            return Meta(collection).FirstOrDefault(x => Id(x) == id);
        }

        static bool Owns(string type, string id)
        {
            return type != null && id != null && Ids(Me.GetGSData("inventory"), type).Contains(id);
        }

        static void Grant(string type, string id)
        {
            var owned = Ids(Me.GetGSData("inventory"), type);
            if (!owned.Contains(id)) owned.Add(id);
        }

        static void GrantWithFirstSkin(string type, string id)
        {
            Grant(type, id);
            var skins = Item(collections[type], id).GetStringList("skins");
            if (skins != null && skins.Count > 0) Grant(type + "SKIN", skins[0]);
        }

        static long Roll(GSData box, string name)
        {
            var range = box.GetIntList(name);
            return range == null || range.Count < 2 ? 0 : random.Next(range[0], range[1] + 1);
        }

        static string CurrencyById(long? id)
        {
            var order = new GSData(Db).GetStringList("currencies");
            if (id == null || id < 1 || id > order.Count) throw new Refusal("unknown currency " + id);
            return order[(int)id - 1];
        }

        static long Balance(string currency) { return Me.GetGSData("currencies").GetLong(currency) ?? 0; }

        /// <summary>Fame past the current level's requirement raises the level, grants its coins and cartridges and pushes LEVEL_UP.</summary>
        static void AddCurrency(string currency, long amount)
        {
            var me = Me;
            me.GetGSData("currencies").BaseData[currency] = Balance(currency) + amount;
            if (currency != "FAME" || amount <= 0) return;
            var requirements = new GSData((IDictionary<string, object>)Need(Db["properties"], "FAME")).GetIntList("requirements");
            long level = me.GetLong("level") ?? 1;
            while (level < requirements.Count && Balance("FAME") >= requirements[(int)level])
            {
                me.GetGSData("currencies").BaseData["FAME"] = Balance("FAME") - requirements[(int)level];
                level++;
                me.BaseData["level"] = level;
                var rewards = Meta("FameLevel").FirstOrDefault(x => x.GetLong("level") == level) ?? new GSData();
                long coin = rewards.GetLong("coin") ?? 0, cartridge = rewards.GetLong("cartridge") ?? 0;
                AddCurrency("COIN", coin);
                AddCurrency("CARTRIDGE", cartridge);
                outbox.Add(new ScriptMessage("LEVEL_UP", new GSData(new Dictionary<string, object>
                {
                    { "level", level }, { "coin", coin }, { "cartridge", cartridge },
                    { "hero_reward", GSJson.Copy(rewards.GetStringList("hero")) }, { "heroSkin_Reward", GSJson.Copy(rewards.GetStringList("hero_skin")) },
                    { "weapon_reward", GSJson.Copy(rewards.GetStringList("weapon")) }, { "weaponSkin_reward", GSJson.Copy(rewards.GetStringList("weapon_skin")) }
                })));
            }
        }
    }
}
