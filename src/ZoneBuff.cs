/*
 * A trigger zone that, while active, gives buffToApply to each Player-tagged collider that enters.
 * It records each such character in playersInRange and removes the buff by ID on exit or respawn.
 * OnDestroy strips the buff from every character still listed. Subclasses change the behaviour
 * through Setup, ApplyBuff and RemoveBuff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZoneBuff : MonoBehaviour
{
    [Header("Buff")]
    private bool isActivated;
    public Buff buffToApply;
    public ZoneDetect zoneDetect;
    public List<CharModel> playersInRange;

    public Action<CharModel> onPlayerBuffed;
    public Action<CharModel> onPlayerBuffRemoved;

    public virtual void Start()
    {
        isActivated = true;
        // The list is created in Start, replacing any value set in the inspector, and before the
        // collider handlers can run.
        playersInRange = new List<CharModel>();
        zoneDetect.StartCollider();
        zoneDetect.onCollisionEnter += OnPlayerEntered;
        zoneDetect.onCollisionExit += OnPlayerExited;
        Setup();
    }

    private void OnPlayerEntered(Collider other)
    {
        if (!isActivated)
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            CharModel charModel = other.gameObject.GetComponent<CharModel>();
            // A respawn ends the zone buff. RemoveBuff unsubscribes this handler, so each entry
            // adds it once.
            charModel.onRespawn += RemoveBuff;
            ApplyBuff(charModel);
        }
    }

    private void OnPlayerExited(Collider other)
    {
        if (!isActivated)
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            CharModel charModel = other.gameObject.GetComponent<CharModel>();
            RemoveBuff(charModel);
        }
    }

    public virtual void ApplyBuff(CharModel charModel)
    {
        charModel.buffController.GainBuff(buffToApply);
        playersInRange.Add(charModel);
        onPlayerBuffed?.Invoke(charModel);
    }

    public virtual void RemoveBuff(CharModel charModel)
    {
        charModel.onRespawn -= RemoveBuff;
        // Removes only the first buff with this ID from the character.
        charModel.buffController.DestroyBuffByID(buffToApply.ID);
        playersInRange.Remove(charModel);
        onPlayerBuffRemoved?.Invoke(charModel);
    }

    private void OnDestroy()
    {
        for (int i = 0; i < playersInRange.Count; i++)
        {
            // Also skips characters whose objects Unity has already destroyed, since the Unity
            // null check covers those.
            if (playersInRange[i] != null)
            {
                playersInRange[i].GetComponent<BuffControl>().DestroyBuffByID(buffToApply.ID);
            }
        }
    }

    public virtual void Setup()
    {
    }
}
