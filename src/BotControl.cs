/*
 * Drives one bot by handing itself each frame to the current BotStates entry, and keeps its name,
 * kill count and state changes in step across Photon clients. Start names the bot on the master or
 * offline, wires CharModel, Health and weapon events into the handlers below, and waits for the
 * HUD's gameStart event to fill the waypoint list and set onAI. States change only through
 * TransitionToState: offline it swaps directly, online the master broadcasts the state name and
 * each client looks it up in statesDictionary. Shot and hit counters move the bot between
 * states[0] and states[1], and death sends it to states[3].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ez.Pooly;
using JetBrains.Annotations;
using Rewired;
using UnityEngine;
using UnityEngine.AI;

public class BotControl : MonoBehaviour
{
    public bool botSurvival, onAI, onMove, onShot;

    /// <summary>
    /// heroView stops HitTake from resetting the bot while it is engaged; zombieDamage makes the
    /// next state change use a fixed 5 second delay and is then cleared.
    /// </summary>
    [HideInInspector] public bool heroView, zombieView, zombieDamage, enemyDetect;
    public CharControler charControler;
    [HideInInspector] public BotShuffle botShuffle;
    [HideInInspector] public CharModel charModel;
    [HideInInspector] public PhotonView photonView;
    [HideInInspector] public SpawnHandler spawnHandler;

    [HideInInspector] public Health enemyHealth;
    private BotLVL botLVL;
    private MultiplayerMatch multiplayerMatch;

    public PhotonPlayer photonPlayer;

    public List<Transform> wayPointList;

    [Header("Bot States")]
    public string[] stateNames;
    public BotStates[] states;

    public Dictionary<string, BotStates> statesDictionary; // Για να μπορει να παει σε ενα συγκεκριμενο state...
    /// <summary>
    /// remainState is a sentinel: passing it to TransitionToState means stay in the current state.
    /// </summary>
    public BotStates currentState, remainState;

    [Header("Bot Targets")]
    public Transform eyeRef;
    public Transform targetEnemy;
    public CharModel targetModel;
    /// <summary>
    /// chanceToFollow is a 0–100 threshold from BotLVL that a detection roll must exceed before the
    /// bot reacts.
    /// </summary>
    [HideInInspector] public int nextWayPoint, chanceToFollow, stageDeath;
    /// <summary>
    /// currentDelay is rerolled between minDelayAction and maxDelayAction on every state change;
    /// stateTimeElapsed is the per-state timer advanced by CheckifCountDownElapsed.
    /// </summary>
    [HideInInspector] public float minDelayAction, maxDelayAction, currentDelay;
    [HideInInspector] public float stateTimeElapsed;
    public float dist;

   

    [HideInInspector] public bool autoRespawn;

    private int _killCount;
    private string _botName;
    /// <summary>
    /// shotAmount is the burst length rolled by BotLVL; shotDamage counts detected incoming shots
    /// until it passes randomDash.
    /// </summary>
    public int shotAmount, shotDamage, randomDash;
    [HideInInspector] public int totalShot, currentShotAmount;
    [HideInInspector] public float angleLimit, randomAIM;
    private bool angleLeft;
    bool isFirstSpawn = true;
    /// <summary>
    /// Online only the owning client broadcasts the count to all clients; offline, or on a client
    /// that does not own the view, it is only set locally.
    /// </summary>
    public int killCount
    {
        get { return _killCount; }
        set
        {
            if (photonView != null && !PhotonNetwork.offlineMode && photonView.isMine)
            {
                photonView.RPC("RPCSetKillCount", PhotonTargets.All, value);
            }
            else
                RPCSetKillCount(value);
        }
    }

    [PunRPC]
    private void RPCSetKillCount(int value)
    {
        _killCount = value;
    }

    /// <summary>
    /// With a photonView the setter goes through a buffered RPC, so clients that join later also
    /// receive the name; without one it is set directly on CharModel.
    /// </summary>
    public string BotName
    {
        get { return charModel.NickName; }

        set
        {
            if (photonView != null)
            {
                photonView.RPC("RPCSetBotName", PhotonTargets.AllBuffered, value);
            }
            else
                RPCSetBotName(value);
        }
    }

    [PunRPC]
    private void RPCSetBotName(string value)
    {
        charModel.NickName = value;
    }

    /// <summary>
    /// photonView stays null offline or without a PhotonView, which sends the name and kill count
    /// setters down their local paths.
    /// </summary>
    void Awake()
    {
        charModel = GetComponent<CharModel>();
        if (gameObject.GetPhotonView() != null && !PhotonNetwork.offlineMode)
        {
            photonView = gameObject.GetPhotonView(); 
        }
    }
    
    /// <summary>
    /// Compares this bot's name with each bot the handler lists and draws a new random name for
    /// each match. Both branches set finished, so the while body runs once per call, and a name
    /// drawn at index i is compared only with the bots after i.
    /// </summary>
    void CheckRepeatedName(MultiplayerBotHandler multiplayerBotHandler)
    {
        bool nameTaken = false;
        bool finished = false;
        
        while (!finished)
        {
            for (int i = 0; i < multiplayerBotHandler.bots.Length; i++)
            {
                if (multiplayerBotHandler.bots[i].BotName == BotName)
                {
                    nameTaken = true;
                    BotName = Singleton<PropertiesData>.Instance.botNames[UnityEngine.Random.Range(0,Singleton<PropertiesData>.Instance.botNames.Length)];
                }
            }

            if (!nameTaken)
            {
                nameTaken = false;
                finished = true;
            }
            else
            {
                finished = true;
            }
        }
    }
    

    // Use this for initialization
    void Start()
    {
       

        MultiplayerBotHandler multiplayerBotHandler = FindObjectOfType<MultiplayerBotHandler>();
        // Only the master client, or an offline game, picks the name; other clients receive it
        // through the buffered RPC in the BotName setter.
        if (PhotonNetwork.isMasterClient || PhotonNetwork.offlineMode)
        {
            BotName = Singleton<PropertiesData>.Instance.botNames[UnityEngine.Random.Range(0,Singleton<PropertiesData>.Instance.botNames.Length)];
            if (multiplayerBotHandler != null)
            {
                CheckRepeatedName(multiplayerBotHandler);
            }
        }
        
        if (!botSurvival)
        {
            botShuffle = GetComponent<BotShuffle>();
            botShuffle.SetUp();
        }
       
        
        // Must run before any transition arrives, since RPCTransitionToState looks names up in the
        // statesDictionary built there.
        SetupScript();
        // Online, gameStart triggers SetupAI, which relays RPCSetupAI to every client; offline it
        // is called directly. multiplayerMatch is found only online, so offline autoRespawn stays
        // false and a dead bot is destroyed.
        if (!PhotonNetwork.offlineMode)
        {
            multiplayerMatch = FindObjectOfType<MultiplayerMatch>();
            autoRespawn = multiplayerMatch.respawnOnDeath;
            FindObjectOfType<HudManager>().gameStart += SetupAI;
        }
        else
        {
            FindObjectOfType<HudManager>().gameStart += RPCSetupAI;
        }
    }

   
    public void SetupSurvival()
    {
        RPCSetupAI();
        charModel.team = 0;
        GetComponent<BulletDetect>().myTeam = 0;
        charControler.charView.UpdateTeamColors();
        Debug.Log("ENTROU AMIGO");
    }
    
    public void SetupEnemy()
    {
        RPCSetupAI();
        charControler.charModel._team = 1;
        charControler.charModel.team = 1;
        GetComponent<BulletDetect>().myTeam = 1;
        charControler.charView.UpdateTeamColors();
        Debug.Log("ENTROU INIMIGO");
    }

    /// <summary>
    /// currentState must already hold a state, as Update calls it without a null check once onAI is
    /// set.
    /// </summary>
    void StartAI()
    {
        totalShot = shotAmount;
        onAI = true;
    }

    /// <summary>
    /// Duplicate nameState values in states make Dictionary.Add throw here. Every weapon shot also
    /// rerolls the aim offset through AimVariation.
    /// </summary>
    void SetupScript()
    {
        charControler = GetComponent<CharControler>();
        charModel = GetComponent<CharModel>();
        statesDictionary = new Dictionary<string, BotStates>();
        charModel.health.onDamageTaken += HitTake;
        charModel.onDetectShoot += ShootDetect;
        botLVL = GetComponent<BotLVL>();
        foreach (var item in states)
        {
            statesDictionary.Add(item.nameState, item);
        }
        charModel.weapon.onShootFired+=AimVariation;
        charModel.health.onDeath += Death;
        charModel.team = GetComponent<BulletDetect>().myTeam;
    }

    /// <summary>
    /// Needs photonView, so it is only subscribed online, where Awake assigned it.
    /// </summary>
    public void SetupAI()
    {
        photonView.RPC("RPCSetupAI", PhotonTargets.AllViaServer);
    }

    public void SetupMultiplayer()
    {
        if (!PhotonNetwork.offlineMode)
        {
            photonPlayer = new PhotonPlayer(false, 1000, "Bot");
        }
    }

    [PunRPC]
    public void RPCSetupAI()
    {
        // Every WayPoints object in the scene is appended, so each further call adds them again.
        WayPoints[] wayPoints = (WayPoints[])FindObjectsOfType(typeof(WayPoints));
        foreach (WayPoints item in wayPoints)
        {
            wayPointList.Add(item.transform);
        }
        nextWayPoint = UnityEngine.Random.Range(0, wayPointList.Count);
        StartAI();
    }

    void Update()
    {
        if (onAI)
        {
            currentState.UpdateState(this);
        }
        // Speed comes from the frame's actual displacement: 0.1 units moved in a 0.02 s frame
        // gives 5 units/s.
        Vector3 newVelocity = (transform.position - _prevPosition)/Time.deltaTime;
        _prevPosition = transform.position;
        speed = newVelocity.magnitude;
        ControlAnimationMove();
    }

    /// <summary>
    /// Adds this frame's deltaTime on each call, so it must be called once per frame to track real
    /// time; OnExiteState resets it. Duration 2 at 60 fps turns true on about the 120th call.
    /// </summary>
    public bool CheckifCountDownElapsed(float duration)
    {
        stateTimeElapsed += Time.deltaTime;
        return (stateTimeElapsed >= duration);
    }

    private Vector3 _prevPosition;
    public float speed;
    /// <summary>
    /// The public speed field keeps the divided value until the next Update, so 5 units/s reaches
    /// both animation axes as about 1.67.
    /// </summary>
    void ControlAnimationMove()
    {
        speed /= 3f;
        charControler.charView.ControlAnimation(0, new Vector2(speed, speed), 0,0);
    }

    //Starting position of the bot
    public void SetToSpawnPosition()
    {
        if (spawnHandler == null)
        {
            spawnHandler = FindObjectOfType<SpawnHandler>();
        }

        // The first spawn uses the team's own spawn point when the team index is inside
        // teamSpawns; later spawns, or a team without an entry, get a random point.
        if (isFirstSpawn && charModel.team < spawnHandler.teamSpawns.Length)
        {
            charControler.agent.Warp(spawnHandler.teamSpawns[charModel.team].position);
        }
        else
        {
            charControler.agent.Warp(spawnHandler.GetRandomSpawn().position);
        }
        isFirstSpawn = false;
    }

    public void TransitionToState(BotStates nextState)
    {
        // With remainState nothing happens, so the delay and timer are not reset.
        if (nextState != remainState)
        {
            // Online only the master issues transitions, by name through a buffered server RPC
            // that late joiners also replay; calls on other clients are ignored.
            if (!PhotonNetwork.offlineMode)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    photonView.RPC("RPCTransitionToState",
                        PhotonTargets.AllBufferedViaServer, nextState.nameState);
                }
            }
            else
            {
                currentState = nextState;
                OnExiteState();
            }
        }
    }

    [PunRPC]
    void RPCTransitionToState(string transitionState)
    {
        // An unknown name makes the lookup throw KeyNotFoundException.
        currentState = statesDictionary[transitionState];
        OnExiteState();
    }

    /// <summary>
    /// Runs on entry to the new state: rerolls the delay, resets the timer and clears zombieDamage
    /// so the fixed 5 second delay applies once.
    /// </summary>
    void OnExiteState()
    {
        if (!zombieDamage)
        {
            currentDelay = UnityEngine.Random.Range(minDelayAction, maxDelayAction);
        }
        else
        {
            currentDelay = 5;
        }
        stateTimeElapsed = 0;
        zombieDamage = false;
    }

    /// <summary>
    /// Called on every weapon shot once BotLVL subscribes it, and at the start of each dash. With
    /// shotAmount 3 the fourth call stops firing, returns to states[0], clears targets and rolls a
    /// new shotAmount.
    /// </summary>
    public void BackToPatrol()
    {
        currentShotAmount++; // controle de tempo para mudar o State do bot
        if (currentShotAmount > shotAmount)
        {
            onMove = true;
            TransitionToState(states[0]);
            charControler.OnFireStopped(default(InputActionEventData));
            currentShotAmount = 0;
            botLVL.ShuffleShotAmout();
            ResetAllSelect();
        }
        // Separately from the burst check, leftover special charge gives a chance to fire the
        // special on each call.
        if (charModel.specialCharge > 0)
        {
            RandomChangeTurret();
        }
       
    }
    
    public void ResetAllSelect()
    {
        targetModel = null;
        targetEnemy = null;
        zombieView = false;
        heroView = false;
        enemyDetect = false;
        charControler.charModel.lookEnemy = false;
        charControler.charPhysics.ResetAllSelect();
    }
    
    /// <summary>
    /// The damage values are ignored; unless the bot is engaged, a hit sends it back to states[0]
    /// with a fresh timer.
    /// </summary>
    public void HitTake(int valor,bool condition)
    {
        if ((!heroView))
        {
            ResetAllSelect();
            TransitionToState(states[0]);
            stateTimeElapsed = 0;
        }
        onMove = true;
    }

    /// <summary>
    /// Once the detected-shot count exceeds randomDash with a target set, randomDash is rerolled to
    /// 1–4 and the count restarts; a dash roll happens either way.
    /// </summary>
    public void ShootDetect(CharModel targetModel, Transform target)
    {
        int random = UnityEngine.Random.Range(0, 100);
        
        shotDamage += 1;
        if (randomDash < shotDamage && targetEnemy != null)
        {
            randomDash = UnityEngine.Random.Range(1, 5);
            botLVL.ShuffleDash();
            shotDamage = 0;
        }
        else
        {
            botLVL.ShuffleDash();
        }

        // The bot reacts only when the 0–99 roll exceeds chanceToFollow: with 30, rolls 31 to 99
        // continue, 69 chances in 100. It also must be alive and in the state named
        // BotPatrolState.
        if (random <= chanceToFollow) return;
        if (currentState.name == "BotPatrolState")
        {
            if(charModel.health.hp>0) StartCoroutine(IEBulletDetect(targetModel,target));
        }
        
    }

    /// <summary>
    /// After a short unscaled delay it locks on to the shooter, records the distance if the shooter
    /// still exists, marks the bot engaged and moves to states[1].
    /// </summary>
    IEnumerator IEBulletDetect(CharModel targetModel, Transform target)
    {
        yield return new WaitForSecondsRealtime(0.1f);
        charControler.charModel.targetedEnemy = target;
        if (target != null)
        {
            dist = Vector3.Distance(target.position, this.transform.position);
        }
        charControler.charModel.lookEnemy = true;
        charControler.lockTargetShooting = true;
        stateTimeElapsed = 0;
        onShot = true;
        heroView = true;
        TransitionToState(states[1]);
    }

    public void AimVariation()
    {
        randomAIM = UnityEngine.Random.Range(-this.angleLimit, angleLimit);
        charControler.angleBot = this.randomAIM;
    }

    public void StopAngle()
    {
        charControler.angleBot = 0;
    }

    /// <summary>
    /// The chance is picked by the exact shotAmount, 10 hard, 5 normal, 3 easy; any other value
    /// never fires the special. Firing clears specialCharge, so later calls skip the roll.
    /// </summary>
    void RandomChangeTurret()
    {
        int random = UnityEngine.Random.Range(0, 100);

        if (shotAmount == 10)
        {
            
            if (random < botLVL.chanceTurretHardShot)
            {
                charControler.StartSpecial();
                charModel.specialCharge = 0;
            }
        }
        
        if (shotAmount == 5)
        {
           
            if (random < botLVL.chanceTurretNormalShot)
            {
                charControler.StartSpecial();
                charModel.specialCharge = 0;
            }
        }
        
        if (shotAmount == 3)
        {
           
            if (random < botLVL.chanceTurretEasyShot)
            {
                charControler.StartSpecial();
                charModel.specialCharge = 0;
            }
        }
    }

    public void DoDash()
    {
        StartCoroutine(IEDashBot());
    }

    /// <summary>
    /// Counts as a shot through BackToPatrol, then dashes with angleLimit a whole number from -10
    /// to 9. Afterwards angleLimit stays 0 until set again, so AimVariation gives no offset.
    /// </summary>
    IEnumerator IEDashBot()
    {
        BackToPatrol();
        yield return new WaitForSeconds(0.1f);
        
        angleLimit = UnityEngine.Random.Range(-10,10);
        charControler.DashStart();
        yield return new WaitForSeconds(0.1f);
        angleLimit = 0f;
    }

    private void Death()
    {
        if (autoRespawn)
        {
            StartCoroutine(IERespawn());
        }
        else
        {
            StartCoroutine(IERemove());
        }
    }

    IEnumerator IERemove()
    {
        TransitionToState(states[3]);
        if (charControler.agent.enabled)
        {
            charControler.agent.isStopped = true;
        }

        ResetAllSelect();
        charControler.charView.ControlAnimation(0, new Vector2(0, 0), 0,0);
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    void Respawn()
    {
        ResetAllSelect();
        TransitionToState(states[0]);
        onMove = true;
    }
    
    /// <summary>
    /// After 2 seconds it stops if the match has ended, and rechecks autoRespawn in case it changed
    /// during the wait; if off it reports through onDeathOver.
    /// </summary>
    IEnumerator IERespawn()
    {
        charControler.charModel.cursor.SetActive(false);
        charModel.hpBar.SetActive(false);
        charControler.charView.shadow.SetActive(false);
        charModel.hpBar.SetActive(false);
        charControler.charModel.IsStealth = false;
        charControler.charModel.IsBuffStealth = false;
        charControler.charView.SetStealth(false);
        TransitionToState(states[3]);
        yield return new WaitForSeconds(2);
        if (MatchFSM.state == MatchState.ENDED) yield break;

        if (charControler.agent.enabled)
        {
            charControler.agent.isStopped = true;
        }
        if (!autoRespawn)
        {
            if (multiplayerMatch.onDeathOver != null)
            {
                multiplayerMatch.onDeathOver(true);
            }
            yield break;
        }

        // 1.5 s, onRespawn, warp, 0.1 s, effect, 0.5 s, then HUD back and states[0]: about 4.1 s
        // from death.
        ResetAllSelect();
        yield return new WaitForSeconds(1.5f);
        charModel.onRespawn(charModel);
        SetToSpawnPosition();
        yield return new WaitForSeconds(0.1f);
        Pooly.Spawn("FX_revive_respawn", this.transform.position, Quaternion.identity);
        yield return new WaitForSeconds(0.5f);

        charModel.hpBar.SetActive(true);
        charControler.charModel.cursor.SetActive(true);
        charControler.charView.shadow.SetActive(true);
        Respawn();
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        if ((currentState.name == "BotFollowState" && charControler.charModel.targetedEnemy != null) || (currentState.name == "BotShotState" && charControler.charModel.targetedEnemy != null))
        {
            Gizmos.DrawRay(eyeRef.position, charControler.charModel.targetedEnemy.position - eyeRef.position);

        }
    }

}

/// <summary>
/// Per-difficulty tuning that BotLVL copies into BotControl; percentages are thresholds compared
/// with rolls of 0 to 99.
/// </summary>
[Serializable]
public class StatusBot
{
    public float minDelay, maxDelay;
    [Range(0, 100)] [Header("%")] public int chanceToFollow;
    [Range(0, 100)] public int chanceToDash;
    [Range(0, 100)] public int chanceEasyShot, chanceNormalShot, chanceHardShot;
    [Range(0.2f, 2)] public float angleLimit = 0.2f;
}
