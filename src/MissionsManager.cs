/*
 * Tracks a level's mission progress. Awake reads the "Night" preference, loads mission types and
 * required counts from PlayerData's current level, and subscribes to Pooly spawns so that spawned
 * zombies get a MissionObjective. A value of 0 selects the main and two secondary missions, and
 * any other value selects the trial. Objectives call the Tick methods, and Update drives the
 * timers and the distance check while startMission is true. Meeting a goal sets the star flags and
 * refreshes MissionUI, and OnMissionComplete is raised when the main goal, or the trial goal at
 * night, is reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ez.Pooly;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class MissionsManager : MonoBehaviour
{
    private HudManager hudManager;
    private DailyMissionManager dailyMissionManager;

    public ObjectiveType mainMission;

    /// <summary>
    /// The count of ticks the main mission needs. Awake overwrites it from level data when a level
    /// is available.
    /// </summary>
    [SerializeField]
    private int tickRequiredMainMission;

    public int tick;

    public ObjectiveType secondaryMission1;
    public int tickRequiredSecondaryMission1;
    public int tickSecondary1;

    public ObjectiveType secondaryMission2;
    public int tickRequiredSecondaryMission2;
    public int tickSecondary2;

    /// <summary>
    /// Awake does not load the trial fields from level data.
    /// </summary>
    public ObjectiveType trialMission;
    public int tickRequiredTrial;
    public int tickTrial;
    public float currentTimeTrial;

    public Sprite[] iconMissions;

    /// <summary>
    /// The time goal for FINISH_TIME and SURVIVE_TIME missions. Nothing in this class loads it from
    /// level data, so it keeps its inspector value or 0.
    /// </summary>
    [Header("Time")]
    public float timeRequired = 0;

    /// <summary>
    /// Counts down for FINISH_TIME, whose setup starts it at timeRequired, and counts up whenever
    /// any slot is SURVIVE_TIME.
    /// </summary>
    public float seconds;
    public bool startMission;
    public bool timeMission = false;
    public bool endMission;

    [Header("Distance")]
    public Transform heroDistance;
    public Transform completePoint;

    /// <summary>
    /// startDistance is the hero's distance to the completion point when SetupFindPoint runs.
    /// walkDistance is the hero's current distance to that point.
    /// </summary>
    public float startDistance;
    public float walkDistance;
    public bool distance;

    private List<MissionObjective> objectives;

    private MissionObjective objective;
    private MissionUI missionUI;

    public Action OnTick;
    public Action OnTickSecondary1;
    public Action OnTickSecondary2;
    public Action OnTickTrial;

    public Action OnMissionComplete;

    /// <summary>
    /// star1Complete is set by the main mission, star2Complete by secondary 1 and star3Complete by
    /// secondary 2.
    /// </summary>
    public bool star1Complete;
    public bool star2Complete;
    public bool star3Complete;

    public int night;

    private CoinManager coinManager;

    private void Awake()
    {
        hudManager = FindObjectOfType<HudManager>();
        dailyMissionManager = GetComponent<DailyMissionManager>();

        // PlayerPrefs.GetInt returns 0 for a missing key, so a missing "Night" value selects day
        // mode.
        night = PlayerPrefs.GetInt("Night");

        missionUI = FindObjectOfType<MissionUI>();

        // Each mission entry needs a "type" that exactly matches an ObjectiveType name, or
        // Enum.Parse throws. The int casts also require every "tick" value to be present.
        if (Singleton<PlayerData>.Instance.GetLevelToStartCampaign() != null)
        {
            GSData currentcampaignLevel = Singleton<PlayerData>.Instance.GetLevelToStartCampaign();

            mainMission = (ObjectiveType)Enum.Parse(typeof(ObjectiveType), currentcampaignLevel.GetGSData("main_mission").GetString("type"));
            secondaryMission1 = (ObjectiveType)Enum.Parse(typeof(ObjectiveType), currentcampaignLevel.GetGSData("secundary_mission1").GetString("type"));
            secondaryMission2 = (ObjectiveType)Enum.Parse(typeof(ObjectiveType), currentcampaignLevel.GetGSData("secundary_mission2").GetString("type"));

            tickRequiredMainMission = (int)currentcampaignLevel.GetGSData("main_mission").GetInt("tick");
            tickRequiredSecondaryMission1 = (int)currentcampaignLevel.GetGSData("secundary_mission1").GetInt("tick");
            tickRequiredSecondaryMission2 = (int)currentcampaignLevel.GetGSData("secundary_mission2").GetInt("tick");
        }
        else
        {
            Debug.Log("MISSION NOT LOADED - NULL REF");
        }

        if (objectives == null)
        {
            objectives = new List<MissionObjective>();
        }

        // Only day levels flag time missions.
        if (night == 0)
        {
            if (mainMission == ObjectiveType.FINISH_TIME || secondaryMission1 == ObjectiveType.FINISH_TIME ||
            mainMission == ObjectiveType.SURVIVE_TIME || secondaryMission1 == ObjectiveType.SURVIVE_TIME)
            {
                timeMission = true;
            }
        }

        // Reaching the main goal always runs FinishMission through this event; MissionUI ends the
        // level and grants the coins once the goal is met.
        OnMissionComplete += FinishMission;

        this.coinManager = (CoinManager)FindObjectOfType(typeof(CoinManager));

        // SetupEvents depends on the mission types loaded above, so it must run after them.
        SetupEvents();

        StartCoroutine(IEChangeIcon());
    }

    private void Update()
    {
        // At night, only the trial timer advances.
        if (night == 0)
        {
            if (mainMission == ObjectiveType.FINISH_TIME && startMission || secondaryMission1 == ObjectiveType.FINISH_TIME && startMission ||
            secondaryMission2 == ObjectiveType.FINISH_TIME && startMission)
            {
                CheckTimeFailed();
                TimeCount();
            }

            if (mainMission == ObjectiveType.SURVIVE_TIME && startMission || secondaryMission1 == ObjectiveType.SURVIVE_TIME && startMission ||
            secondaryMission2 == ObjectiveType.SURVIVE_TIME && startMission)
            {
                if (endMission != true)
                {
                    CheckTimeComplete();
                    TimeCount();
                }
            }

            // CheckDistance reads heroDistance and completePoint, so SetupFindPoint must have run
            // before startMission is set.
            if (mainMission == ObjectiveType.WALK_METERS || secondaryMission1 == ObjectiveType.WALK_METERS || secondaryMission2 == ObjectiveType.WALK_METERS)
            {
                if (endMission != true && startMission == true)
                {
                    CheckDistance();
                }
            }
        }
        else
        {
            if (startMission)
            {
                TimeCountTrial();
            }
        }
    }

    /// <summary>
    /// On day levels, any KILL_ALL slot, including the trial, makes spawned zombies objectives.
    /// Without one, spawned enemies have their MissionObjective removed. At night, spawns are
    /// watched only when the trial is KILL_ALL.
    /// </summary>
    private void SetupEvents()
    {
        Debug.Log(mainMission);
        if (night == 0)
        {
            if (mainMission == ObjectiveType.KILL_ALL || secondaryMission1 == ObjectiveType.KILL_ALL || secondaryMission2 == ObjectiveType.KILL_ALL || trialMission == ObjectiveType.KILL_ALL)
            {
                Pooly.OnPoolySpawned += OnEnemySpawned;
            }
            else
            {
                Pooly.OnPoolySpawned += OnEnemySpawnedNoMission;
            }
        }
        else
        {
            if (trialMission == ObjectiveType.KILL_ALL)
            {
                Pooly.OnPoolySpawned += OnEnemySpawned;
            }
        }
    }

    /// <summary>
    /// Looks up an object named "CompletePoint" and needs hudManager.charModel to be set.
    /// </summary>
    public void SetupFindPoint()
    {
        if (mainMission == ObjectiveType.WALK_METERS || secondaryMission1 == ObjectiveType.WALK_METERS || secondaryMission2 == ObjectiveType.WALK_METERS)
        {
            distance = true;
            heroDistance = hudManager.charModel.transform;
            completePoint = GameObject.Find("CompletePoint").GetComponent<Transform>();
            startDistance = Vector3.Distance(heroDistance.position, completePoint.position);
        }
    }

    /// <summary>
    /// Clearing OnTick first stops a re-added objective from counting twice. One objective can feed
    /// every KILL_ALL slot at once.
    /// </summary>
    public void AddObjective(MissionObjective objective)
    {
        objectives.Add(objective);
        objective.OnTick = null;
        if (night == 0)
        {
            if (mainMission == ObjectiveType.KILL_ALL)
            {
                objective.OnTick += Tick;
            }

            if (secondaryMission1 == ObjectiveType.KILL_ALL)
            {
                objective.OnTick += TickSecondary1;
            }

            if (secondaryMission2 == ObjectiveType.KILL_ALL)
            {
                objective.OnTick += TickSecondary2;
            }
        }
        else
        {
            if (trialMission == ObjectiveType.KILL_ALL)
            {
                objective.OnTick += TickTrial;
            }
        }
    }

    /// <summary>
    /// SaveTick runs before the cap, so daily missions count every call. The main counter itself
    /// saturates: with 10 required and tick at 10, it stays 10. OnMissionComplete fires on the call
    /// that reaches the requirement, and only on day levels.
    /// </summary>
    public void Tick()
    {
        dailyMissionManager.SaveTick();
        if (tick + 1 > tickRequiredMainMission)
        {
            return;
        }

        tick++;
        if (OnTick != null)
        {
            OnTick();
        }

        if (tick >= tickRequiredMainMission)
        {            
            if (night == 0)
            {
                if (OnMissionComplete != null)
                {
                    OnMissionComplete();
                }
            }
        }
    }

    /// <summary>
    /// Secondary 1 raises no completion event. Its star is granted through CheckMissionCompletion
    /// or FinishMission.
    /// </summary>
    public void TickSecondary1()
    {
        dailyMissionManager.SaveTick();
        if (tickSecondary1 + 1 > tickRequiredSecondaryMission1)
        {
            return;
        }

        tickSecondary1++;
        if (OnTickSecondary1 != null)
        {
            OnTickSecondary1();
        }
    }

    public void TickSecondary2()
    {
        dailyMissionManager.SaveTick();
        if (tickSecondary2 + 1 > tickRequiredSecondaryMission2)
        {
            return;
        }

        // The tape icon is lit at the index before the increment. iconTapes therefore needs at
        // least tickRequiredSecondaryMission2 entries, and a requirement of 3 uses indices 0, 1
        // and 2.
        missionUI.iconTapes[tickSecondary2].color = new Color32(255, 255, 255, 255);
        tickSecondary2++;
        if (OnTickSecondary2 != null)
        {
            OnTickSecondary2();
        }
    }

    /// <summary>
    /// Completion is raised only on night levels. The counter saturates at tickRequiredTrial in the
    /// same way as Tick.
    /// </summary>
    public void TickTrial()
    {
        dailyMissionManager.SaveTick();
        if (tickTrial + 1 > tickRequiredTrial)
        {
            return;
        }
        tickTrial++;
        if (OnTickTrial != null)
        {
            OnTickTrial();
        }

        if (tickTrial >= tickRequiredTrial)
        {
            if (night != 0)
            {
                if (OnMissionComplete != null)
                {
                    OnMissionComplete();
                }
            }
        }
    }

    /// <summary>
    /// The main check needs a positive requirement, so a requirement of 0 never finishes the level
    /// here. A secondary requirement of 0 passes at once and sets its star. Every call made after
    /// the main goal is met runs FinishMission again.
    /// </summary>
    public void CheckMissionCompletion()
    {
        if (tick >= tickRequiredMainMission && tickRequiredMainMission > 0)
        {
            dailyMissionManager.SaveFinishLevel();
            FinishMission();
        }

        if (tickSecondary1 >= tickRequiredSecondaryMission1)
        {
            MissionComplete2();
        }

        if (tickSecondary2 >= tickRequiredSecondaryMission2)
        {
            MissionComplete3();
        }
    }

    /// <summary>
    /// Setting endMission stops the SURVIVE_TIME and distance updates, and clearing startMission
    /// stops every timer.
    /// </summary>
    public void FinishMission()
    {
        endMission = true;
        star1Complete = true;

        if (seconds > timeRequired && secondaryMission1 == ObjectiveType.FINISH_TIME)
        {
            timeMission = false;
            MissionComplete2();
        }

        startMission = false;
        missionUI.CompleteMission();
        missionUI.UpdateEndMission();
        missionUI.UpdateMissionText();
        // CheckTimeFailed runs after endMission is set, so a FINISH_TIME secondary with time left
        // earns star 2 here. For example, finishing with 20 seconds left on a 60-second timer
        // earns it.
        CheckTimeFailed();
    }

    /// <summary>
    /// Counted missions show done/required. WALK_METERS shows the remaining distance over the
    /// starting distance, truncated, so 12.7 of 40.2 reads "12/40". Times use the "00" format,
    /// which rounds, so 7.6 reads "08". Other types return fixed text.
    /// </summary>
    public string GetMainMissionText()
    {
        if (mainMission == ObjectiveType.KILL_ALL)
        {
            return tick + "/" + tickRequiredMainMission;
        }
        else if (mainMission == ObjectiveType.KILL_BOSS)
        {
            return "MATE O CHEFE";
        }
        else if (mainMission == ObjectiveType.WALK_METERS)
        {
            return (int)walkDistance + "/" + ((int)startDistance);
        }
        else if (mainMission == ObjectiveType.FINISH_TIME)
        {
            return seconds.ToString("00") + "s";
        }
        else if (mainMission == ObjectiveType.SURVIVE_TIME)
        {
            return seconds.ToString("00") + "s";
        }
        else if (mainMission == ObjectiveType.RESCUE_SURVIVOR)
        {
            return tick + "/" + tickRequiredMainMission;
        }
        else if (mainMission == ObjectiveType.DESTROY_OBJ)
        {
            return tick + "/" + tickRequiredMainMission;
        }
        else if (mainMission == ObjectiveType.COLLECT_OBJ)
        {
            return tick + "/" + tickRequiredMainMission;
        }
        else if (mainMission == ObjectiveType.COMPLETED)
        {
            return "MISSAO COMPLETA!";
        }
        else
        {
            return "ENCONTRE A SAÍDA";
        }
    }

    public string GetSecondary1MissionText()
    {
        if (secondaryMission1 == ObjectiveType.KILL_ALL)
        {
            return tickSecondary1 + "/" + tickRequiredSecondaryMission1;
        }
        else if (secondaryMission1 == ObjectiveType.WALK_METERS)
        {
            return (int)walkDistance + "/" + ((int)startDistance);
        }
        else if (secondaryMission1 == ObjectiveType.FINISH_TIME)
        {
            return seconds.ToString("00") + "s";
        }
        else if (secondaryMission1 == ObjectiveType.SURVIVE_TIME)
        {
            return seconds.ToString("00") + "s";
        }
        else if (secondaryMission1 == ObjectiveType.RESCUE_SURVIVOR)
        {
            return tickSecondary1 + "/" + tickRequiredSecondaryMission1;
        }
        else if (secondaryMission1 == ObjectiveType.DESTROY_OBJ)
        {
            return tickSecondary1 + "/" + tickRequiredSecondaryMission1;
        }
        else if (secondaryMission1 == ObjectiveType.COLLECT_OBJ)
        {
            return tickSecondary1 + "/" + tickRequiredSecondaryMission1;
        }
        else if (secondaryMission1 == ObjectiveType.COMPLETED)
        {
            return "Missiao Completa";
        }
        else
        {
            return "ENCONTRE A SAÍDA";
        }
    }

    /// <summary>
    /// Only COLLECT_OBJ and COMPLETED have their own text here. Every other type falls through to
    /// the default text.
    /// </summary>
    public string GetSecondary2MissionText()
    {
        if (secondaryMission2 == ObjectiveType.COLLECT_OBJ)
        {
            return tickSecondary2 + "/" + tickRequiredSecondaryMission2;
        }
        else if (secondaryMission2 == ObjectiveType.COMPLETED)
        {
            return "Missiao Completa";
        }
        else
        {
            return "ENCONTRE A SAÍDA";
        }
    }

    /// <summary>
    /// TimeCount advances the clock while startMission is true, so building this text also moves
    /// the timer.
    /// </summary>
    public string GetTrialMissionText()
    {
        if (trialMission == ObjectiveType.KILL_ALL)
        {
            return tickTrial + "/" + tickRequiredTrial;
        }
        else if (trialMission == ObjectiveType.KILL_BOSS)
        {
            return "Kill";
        }
        else if (trialMission == ObjectiveType.WALK_METERS)
        {
            return (int)walkDistance + "/" + ((int)startDistance);
        }
        else if (trialMission == ObjectiveType.FINISH_TIME)
        {
            return timeRequired + "s : " + TimeCount() + "s";
        }
        else if (trialMission == ObjectiveType.SURVIVE_TIME)
        {
            return timeRequired + ":" + TimeCount();
        }
        else if (trialMission == ObjectiveType.RESCUE_SURVIVOR)
        {
            return tickTrial + "/" + tickRequiredTrial;
        }
        else if (trialMission == ObjectiveType.DESTROY_OBJ)
        {
            return tickTrial + "/" + tickRequiredTrial;
        }
        else if (trialMission == ObjectiveType.COLLECT_OBJ)
        {
            return tickTrial + "/" + tickRequiredTrial;
        }
        else if (trialMission == ObjectiveType.COMPLETED)
        {
            return "Missiao Completa";
        }
        else
        {
            return "ENCONTRE A SAÍDA";
        }
    }

    /// <summary>
    /// Any time left on a FINISH_TIME clock clears timeMission. For secondary 1, star 2 is awarded
    /// only once endMission is set.
    /// </summary>
    private void CheckTimeFailed()
    {
        if (seconds > 0 && mainMission == ObjectiveType.FINISH_TIME)
        {
            timeMission = false;
            missionUI.UpdateMissionText();
        }

        if (seconds > 0 && secondaryMission1 == ObjectiveType.FINISH_TIME)
        {
            timeMission = false;
            if (endMission)
            {
                star2Complete = true;
            }
            missionUI.UpdateMissionText();
        }
    }

    private void MissionComplete2()
    {
        missionUI.UpdateMissionText();
        star2Complete = true;
    }

    private void MissionComplete3()
    {
        missionUI.UpdateMissionText();
        star3Complete = true;
    }

    /// <summary>
    /// Only a SURVIVE_TIME main mission ends the level here. Secondary slots only clear timeMission
    /// and refresh the text, so they set no star.
    /// </summary>
    private void CheckTimeComplete()
    {
        if (seconds >= timeRequired && mainMission == ObjectiveType.SURVIVE_TIME)
        {
            timeMission = false;
            endMission = true;
            missionUI.UpdateMissionText();

            if (OnMissionComplete != null)
            {
                OnMissionComplete();
            }
        }

        if (seconds >= timeRequired && secondaryMission1 == ObjectiveType.SURVIVE_TIME)
        {
            timeMission = false;
            missionUI.UpdateMissionText();
        }

        if (seconds >= timeRequired && secondaryMission2 == ObjectiveType.SURVIVE_TIME)
        {
            timeMission = false;
            missionUI.UpdateMissionText();
        }
    }

    private void CheckDistance()
    {
        walkDistance = Vector3.Distance(heroDistance.position, completePoint.position);

        // Being within one unit of the point counts as arrival.
        if (walkDistance <= 1f)
        {
            if (mainMission == ObjectiveType.WALK_METERS)
            {
                distance = false;
                endMission = true;
                missionUI.UpdateMissionText();

                if (OnMissionComplete != null)
                {
                    OnMissionComplete();
                }
            }

            if (secondaryMission1 == ObjectiveType.WALK_METERS)
            {
                distance = false;
                missionUI.UpdateMissionText();
            }

            if (secondaryMission2 == ObjectiveType.WALK_METERS)
            {
                distance = false;
                missionUI.UpdateMissionText();
            }
        }
    }

    /// <summary>
    /// The sign is +1 if any slot is SURVIVE_TIME and -1 otherwise. The result is the clock
    /// formatted with two digits.
    /// </summary>
    public string TimeCount()
    {
        if (startMission)
        {
            // The % binds before +=, so the timer moves at 0.3 times real time. For example, at 60
            // fps it moves 0.005 per frame. A SURVIVE_TIME timer counts up toward timeRequired.
            seconds += (mainMission == ObjectiveType.SURVIVE_TIME || secondaryMission1 == ObjectiveType.SURVIVE_TIME || secondaryMission2 == ObjectiveType.SURVIVE_TIME ? 1 : -1) * Time.deltaTime * 0.3f % 60;
        }

        return seconds.ToString("00");
    }

    /// <summary>
    /// The trial clock always counts up and refreshes the trial UI on each call.
    /// </summary>
    public void TimeCountTrial()
    {
        if (startMission)
        {
            currentTimeTrial += Time.deltaTime * 0.3f % 60;
            hudManager.trialUI.UpdateTrialTimeEnd();
        }
    }

    /// <summary>
    /// Only the five listed zombie prefabs become objectives. When several day slots are KILL_ALL,
    /// the later assignments overwrite the earlier ones, so SECONDARY2 wins over SECONDARY1, which
    /// wins over MAIN.
    /// </summary>
    private void OnEnemySpawned(Transform enemy, string prefabName)
    {
        if (prefabName == "Zombie" | prefabName == "ZombieSlow" || prefabName == "ZombieFast" || prefabName == "FatZombie" || prefabName == "BodyBuilderZombie")
        {
            if (night == 0)
            {
                if (enemy.gameObject.GetComponent<MissionObjective>() == null)
                {
                    objective = enemy.gameObject.AddComponent<MissionObjective>();
                }
                else
                {
                    objective = enemy.gameObject.GetComponent<MissionObjective>();
                }

                if (mainMission == ObjectiveType.KILL_ALL)
                {
                    objective.missionType = MissionType.MAIN;
                }

                if (secondaryMission1 == ObjectiveType.KILL_ALL)
                {
                    objective.missionType = MissionType.SECONDARY1;
                }

                if (secondaryMission2 == ObjectiveType.KILL_ALL)
                {
                    objective.missionType = MissionType.SECONDARY2;
                }

                // MissionObjective reads autoSetup in its Start to wire its counters.
                objective.autoSetup = true;

                if (prefabName == "FatZombie")
                {
                    // A FatZombie's bonus of 2 makes its SetupTick subscribe the counters twice
                    // more.
                    objective.tickBonus = 2;
                }

            }
            else
            {
                if (enemy.gameObject.GetComponent<MissionObjective>() == null)
                {
                    objective = enemy.gameObject.AddComponent<MissionObjective>();
                }
                else
                {
                    objective = enemy.gameObject.GetComponent<MissionObjective>();
                }

                if (trialMission == ObjectiveType.KILL_ALL)
                {
                    objective.missionType = MissionType.MAIN;
                }
            }
        }
    }

    /// <summary>
    /// Spawns on a level with no KILL_ALL mission lose their MissionObjective, so they count toward
    /// nothing.
    /// </summary>
    private void OnEnemySpawnedNoMission(Transform enemy, string prefabName)
    {
        Destroy(enemy.gameObject.GetComponent<MissionObjective>());
    }

    /// <summary>
    /// Runs half a second after Awake. The secondary icon is set after the main one, so a
    /// FINISH_TIME secondary also resets seconds to timeRequired.
    /// </summary>
    IEnumerator IEChangeIcon()
    {
        yield return new WaitForSeconds(0.5f);
        ChangeIconMission();
        ChangeIconMission2();
    }

    /// <summary>
    /// iconMissions is indexed by mission type. A main FINISH_TIME mission sets no sprite, while a
    /// secondary FINISH_TIME uses index 7, so the array then needs eight entries.
    /// </summary>
    private void ChangeIconMission()
    {
        if (mainMission == ObjectiveType.KILL_ALL)
        {
            missionUI.iconMission.sprite = iconMissions[0];
        }
        else if (mainMission == ObjectiveType.KILL_BOSS)
        {
            missionUI.iconMission.sprite = iconMissions[1];
        }
        else if (mainMission == ObjectiveType.WALK_METERS)
        {
            missionUI.iconMission.sprite = iconMissions[2];
        }
        else if (mainMission == ObjectiveType.FINISH_TIME)
        {
            // As for secondary 1, the countdown starts from timeRequired.
            seconds = timeRequired;
        }
        else if (mainMission == ObjectiveType.SURVIVE_TIME)
        {
            missionUI.iconMission.sprite = iconMissions[3];
        }
        else if (mainMission == ObjectiveType.RESCUE_SURVIVOR)
        {
            missionUI.iconMission.sprite = iconMissions[4];
        }
        else if (mainMission == ObjectiveType.DESTROY_OBJ)
        {
            missionUI.iconMission.sprite = iconMissions[5];
        }
        else if (mainMission == ObjectiveType.COLLECT_OBJ)
        {
            missionUI.iconMission.sprite = iconMissions[6];
        }
    }

    private void ChangeIconMission2()
    {
        if (secondaryMission1 == ObjectiveType.KILL_ALL)
        {
            missionUI.iconMission2.sprite = iconMissions[0];
        }
        else if (secondaryMission1 == ObjectiveType.KILL_BOSS)
        {
            missionUI.iconMission2.sprite = iconMissions[1];
        }
        else if (secondaryMission1 == ObjectiveType.WALK_METERS)
        {
            missionUI.iconMission2.sprite = iconMissions[2];
        }
        else if (secondaryMission1 == ObjectiveType.FINISH_TIME)
        {
            seconds = timeRequired;
            missionUI.iconMission2.sprite = iconMissions[7];
        }
        else if (secondaryMission1 == ObjectiveType.SURVIVE_TIME)
        {
            missionUI.iconMission2.sprite = iconMissions[3];
        }
        else if (secondaryMission1 == ObjectiveType.RESCUE_SURVIVOR)
        {
            missionUI.iconMission2.sprite = iconMissions[4];
        }
        else if (secondaryMission1 == ObjectiveType.DESTROY_OBJ)
        {
            missionUI.iconMission2.sprite = iconMissions[5];
        }
        else if (secondaryMission1 == ObjectiveType.COLLECT_OBJ)
        {
            missionUI.iconMission2.sprite = iconMissions[6];
        }
    }
}
