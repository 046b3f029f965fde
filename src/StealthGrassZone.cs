/*
 * Grass that hides characters instead of granting a Buff. A character who enters is hidden with a
 * particle, unless a member of the local player's team is already inside. When a local-team member
 * enters an empty-of-team grass, everyone else inside is revealed to this client. On exit the
 * character is shown again, and if no local-team member remains, the others are hidden again. A
 * character carrying the stealth buff is not shown or hidden on its own entry or exit.
 */
using System.Collections.Generic;
using Ez.Pooly;
using UnityEngine;

public class StealthGrassZone : ZoneBuff
{
    public bool purpleGrass;
    private string particleName;

    /// <summary>
    /// ZoneBuff.Start calls this after subscribing to the collider. It picks the particle colour.
    /// </summary>
    public override void Setup()
    {
        if (!purpleGrass)
            particleName = "FX_grassFly01_green";
        else
            particleName = "FX_grassFly01_purple";
    }

    public override void ApplyBuff(CharModel charModel)
    {
        // Runs before the entering character is added, so that character never counts toward
        // revealToPlayer.
        int localPlayerTeam = TeamExtensions.GetTeam(PhotonNetwork.player);
        bool revealToPlayer = false;

        for (int i = 0; i < playersInRange.Count; i++)
        {
            if (playersInRange[i].team == localPlayerTeam)
            {
                revealToPlayer = true;
                Debug.Log("ENTER GRASS");
            }
        }

        // Example: the local team is 1, and a team-2 player is already in the grass. A team-1
        // player enters; nobody from team 1 is inside yet, so the newcomer is hidden, and
        // RevealGrassToTeam then shows the team-2 player.
        if (!revealToPlayer)
        {
            if (!charModel.IsBuffStealth)
            {
                Vector3 particlePos = new Vector3(charModel.transform.position.x, charModel.transform.position.y + 1,
                    charModel.transform.position.z);
                charModel.CharView.SetStealth(true);
                Pooly.Spawn(particleName, particlePos, Quaternion.identity);
            }

            RevealGrassToTeam(charModel);
        }
        // Does not call the base method, so no Buff is gained and onPlayerBuffed is not invoked.
        playersInRange.Add(charModel);
    }
    private void RevealGrassToTeam(CharModel charModel)
    {
        int localPlayerTeam = TeamExtensions.GetTeam(PhotonNetwork.player);
        // Acts only when the entering character is on the local team. Characters with the stealth
        // buff are left as they are.
        if (localPlayerTeam == charModel.team)
        {
            for (int i = 0; i < playersInRange.Count; i++)
            {
                if (playersInRange[i] != null && !playersInRange[i].IsBuffStealth)
                {
                    playersInRange[i].CharView.SetStealth(false);
                }
            }
        }
    }

    public override void RemoveBuff(CharModel charModel)
    {
        if (!charModel.IsBuffStealth)
        {
            Vector3 particlePos = new Vector3(charModel.transform.position.x, charModel.transform.position.y + 1,
                charModel.transform.position.z);
            Pooly.Spawn(particleName, particlePos, Quaternion.identity);
            charModel.CharView.SetStealth(false);
        }

        // Removed before the refresh, so the leaving character is not counted as a local-team
        // member still inside.
        playersInRange.Remove(charModel);
        RefreshGrassToTeam(charModel);
    }

    /// <summary>
    /// Any remaining member of the local team keeps the grass revealed; if none is left, everyone
    /// without a stealth buff is hidden again.
    /// </summary>
    private void RefreshGrassToTeam(CharModel charModel)
    {
        for (int i = 0; i < playersInRange.Count; i++)
        {
            // The stealth test here reads the leaving character, not the list entry. If that
            // character has the stealth buff, this early return never happens and everyone is
            // hidden again.
            if (playersInRange[i].team == TeamExtensions.GetTeam(PhotonNetwork.player) && !charModel.IsBuffStealth)
            {
                return;
            }
        }

        for (int i = 0; i < playersInRange.Count; i++)
        {
            if (playersInRange[i] != null && !playersInRange[i].IsBuffStealth)
            {
                playersInRange[i].CharView.SetStealth(true);
            }
        }
    }
}
