/*
 * Buffs same-team players inside a zone around a turret. Nothing is detected until the turret
 * raises onTurretStarted. Then the ZoneDetect collider is enabled and its enter and exit events
 * are subscribed. A player who enters gains buffToApply, a player who leaves loses it by ID, and
 * the list of players in range lets OnDestroy strip the buff from anyone still inside.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurretBuff : MonoBehaviour
{
    private Turret turret;

    [Header("Buff")]
    private bool isActivated;
    public Buff buffToApply;

    public ZoneDetect detect;

    private List<CharModel> playersInRange;

    private void Start()
    {
        // The turret field is private and not serialized, so the Turret is always fetched from
        // this same GameObject, which must have one.
        if (turret == null)
            turret = GetComponent<Turret>();

        playersInRange = new List<CharModel>();
        turret.onTurretStarted += StartTurret;


        if (detect == null)
            detect = GetComponentInChildren<ZoneDetect>();
    }

    void StartTurret()
    {
        isActivated = true;

        if (detect != null)
        {
            detect.StartCollider();
            detect.onCollisionEnter += OnPlayerEntered;
            detect.onCollisionExit += OnPlayerExited;
        }
    }


    void OnPlayerEntered(Collider other)
    {
        if (!isActivated)
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            CharModel charModel = other.gameObject.GetComponent<CharModel>();
            // A Player-tagged object without a CharModel would throw here. Only the owning client
            // applies the buff, so each player's buff is changed once rather than on every client.
            if (charModel.team == turret.Team && charModel.photonView.isMine)
            {
                other.gameObject.GetComponent<BuffControl>().GainBuff(buffToApply);
                // Entering twice adds the player twice, and List.Remove on exit drops only one
                // entry.
                playersInRange.Add(other.gameObject.GetComponent<CharModel>());
            }
        }
    }

    void OnPlayerExited(Collider other)
    {
        if (!isActivated)
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            CharModel charModel = other.gameObject.GetComponent<CharModel>();
            if (charModel.team == turret.Team && charModel.photonView.isMine)
            {
                other.gameObject.GetComponent<BuffControl>().DestroyBuffByID(buffToApply.ID);
                playersInRange.Remove(other.gameObject.GetComponent<CharModel>());
            }
        }
    }


    /// <summary>
    /// Removes the buff from every tracked player so it does not outlive the turret.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < playersInRange.Count; i++)
        {
            playersInRange[i].GetComponent<BuffControl>().DestroyBuffByID(buffToApply.ID);
        }
    }
}
