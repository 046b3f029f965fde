// Stand-in for Photon PUN: PhotonPlayer with stored custom properties, the Photon Hashtable and the team helpers.
using System;
using System.Linq;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: a dictionary whose indexer answers null for a missing key.</summary>
    public class Hashtable : System.Collections.Generic.Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out var value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

public class PhotonPlayer
{
    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        IsLocal = isLocal;
        ID = actorID;
        NickName = name;
    }

    public int ID { get; private set; }
    public bool IsLocal { get; private set; }
    public string NickName { get; set; }
    public string UserId { get; internal set; }
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; set; } = new ExitGames.Client.Photon.Hashtable();

    /// <summary>Merges the given properties into CustomProperties; a null value removes its key.</summary>
    public bool SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet, ExitGames.Client.Photon.Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return false;
        foreach (var pair in propertiesToSet.ToArray())
        {
            if (pair.Value == null) CustomProperties.Remove(pair.Key);
            else CustomProperties[pair.Key] = pair.Value;
        }
        return true;
    }

    /// <summary>The player with the next higher ID in the room, wrapping round to the lowest.</summary>
    public PhotonPlayer GetNext()
    {
        var players = PhotonNetwork.playerList.OrderBy(p => p.ID).ToArray();
        return players.FirstOrDefault(p => p.ID > ID) ?? players.FirstOrDefault();
    }

    public override string ToString() { return "#" + ID.ToString("00") + " '" + NickName + "'"; }
}

public class PunTeams
{
    public enum Team : byte { none, red, blue }
}

/// <summary>The team is the player's "Team" custom property, an int.</summary>
public static class TeamExtensions
{
    public static int GetTeam(this PhotonPlayer player)
    {
        return player.CustomProperties["Team"] is int team ? team : 0;
    }

    public static void SetTeam(this PhotonPlayer player, int team)
    {
        player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "Team", team } });
    }

    public static void SetTeam(this PhotonPlayer player, PunTeams.Team team) { player.SetTeam((int)team); }
}
