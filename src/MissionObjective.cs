/*
 * Marks a scene object as something a mission counts. A death, a contact with the player or an
 * enable raises OnTick, whose handlers are MissionsManager tick counters. Handlers come from
 * AddObjective, from Start when autoSetup is set, or from SetupTick after a short delay. SetupTick
 * also applies tickBonus and, on night levels, the trial counter. A death additionally asks the
 * manager to re-check completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ez.Pooly;

public class MissionObjective : MonoBehaviour
{
    public MissionType missionType;
    public MissionObjectiveType objectiveType;

    private MissionsManager missionManager;

    public Action OnTick;

    public bool autoSetup = false;

    public bool destroyOnTick = false;

    public int tickBonus = 0;

    public string particleName;

    /// <summary>
    /// On a day level, each tickBonus pass subscribes all three counters when the main mission is
    /// KILL_ALL and this is a MAIN objective. A tickBonus of 2 therefore adds each counter twice
    /// more. On night levels, the object is destroyed here when destroyOnTick is set.
    /// </summary>
    IEnumerator SetupTick()
    {
        yield return new WaitForSeconds(0.2f);
        if (missionManager.night == 0)
        {
            for (int i = 0; i < tickBonus; i++)
            {
                if (missionManager.mainMission == ObjectiveType.KILL_ALL && missionType == MissionType.MAIN)
                {
                    OnTick += missionManager.Tick;
                }

                if (missionManager.mainMission == ObjectiveType.KILL_ALL && missionType == MissionType.MAIN)
                {
                    OnTick += missionManager.TickSecondary1;
                }

                if (missionManager.mainMission == ObjectiveType.KILL_ALL && missionType == MissionType.MAIN)
                {
                    OnTick += missionManager.TickSecondary2;
                }
            }
        }
        else
        {
            if (missionManager.trialMission == ObjectiveType.KILL_ALL && missionType == MissionType.MAIN)
            {
                OnTick += missionManager.TickTrial;
            }

            if (destroyOnTick)
            {
                Destroy(this.gameObject);
            }
        }
    }

    private void Start()
    {
        missionManager = FindObjectOfType<MissionsManager>();

        // A DEATH objective needs a Health component on this object or on one of its children.
        if (objectiveType == MissionObjectiveType.DEATH)
        {
            GetComponentInChildren<Health>().onDeath += OnDeath;
        }

        if (autoSetup)
        {
            SetUpDeathMission();
            SetUpCollectMission();
        }

        StartCoroutine(SetupTick());
    }

    /// <summary>
    /// On first activation OnEnable runs before Start. Only handlers attached from outside, such as
    /// by AddObjective, are present at that point.
    /// </summary>
    private void OnEnable()
    {
        if (objectiveType == MissionObjectiveType.ENABLED)
        {
            if (OnTick != null)
            {
                OnTick();
            }
        }
    }

    public void OnDeath()
    {
        if (objectiveType == MissionObjectiveType.DEATH)
        {
            if (OnTick != null)
            {
                OnTick();
            }
        }

        // This check runs for every objective type, so any death reported here triggers a
        // completion check.
        missionManager.CheckMissionCompletion();
    }

    private void SetUpCollectMission()
    {
        if (objectiveType == MissionObjectiveType.PLAYER_COLLISION && missionType == MissionType.MAIN)
        {
            OnTick += missionManager.Tick;

        }

        if (objectiveType == MissionObjectiveType.PLAYER_COLLISION && missionType == MissionType.SECONDARY1)
        {
            OnTick += missionManager.TickSecondary1;    
        }

        if (objectiveType == MissionObjectiveType.PLAYER_COLLISION && missionType == MissionType.SECONDARY2)
        {
            OnTick += missionManager.TickSecondary2;    
        }
    }

    private void SetUpDeathMission()
    {
        if (objectiveType == MissionObjectiveType.DEATH && missionType == MissionType.MAIN)
        {
            OnTick += missionManager.Tick;
        }

        if (objectiveType == MissionObjectiveType.DEATH && missionType == MissionType.SECONDARY1)
        {
            OnTick += missionManager.TickSecondary1;   
        }

        if (objectiveType == MissionObjectiveType.DEATH && missionType == MissionType.SECONDARY2)
        {
            OnTick += missionManager.TickSecondary2;    
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so OnTick still runs after the particle spawns
    /// and the object is queued for removal.
    /// </summary>
    private void OnTriggerEnter(Collider collision)
    {
        if (objectiveType == MissionObjectiveType.PLAYER_COLLISION && collision.gameObject.CompareTag("Player"))
        {
            if (destroyOnTick)
            {
                Pooly.Spawn(particleName, transform.position, Quaternion.identity);
                Destroy(gameObject);
            }

            OnTick();
        }
    }
}
