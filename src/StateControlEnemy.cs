/*
 * Runs one zombie's AI as a state machine of StatesEnemy assets: each frame Update calls
 * currentState.UpdateState(this), and states change through TransitionToState. In online play the
 * master client decides each transition and replays it on every client by RPC. States are looked
 * up by nameState in statesDictionary, while UpdateVelocity and CharacterInvisible compare the
 * asset name with stateNames by index. Awake wires components once; each OnEnable restarts
 * SetInitial, which holds the zombie inactive, then arms it with random speed, avoidance priority
 * and full HP. Death and InstantDeath move to "Death", unhook events and play the blood explosion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.AI;

public class StateControlEnemy : MonoBehaviour{
    /// <summary>
    /// Compared with "ZombieSlow", "Zombie" and "ZombieFast" to decide whether a blood explosion
    /// plays on death, and which one.
    /// </summary>
    public string zombieName;
    /// <summary>
    /// Seconds that SetInitial keeps the agent and touch collider disabled before the zombie starts
    /// patrolling.
    /// </summary>
    public float startTimeDelay;
    [HideInInspector] public ZombieGameServices zombieGameservices;
    [HideInInspector] public DropItem dropItem;
    [HideInInspector] public TextureChange textureChange;
    [HideInInspector] public EnemyAnimator enemyAnimator;
    [HideInInspector] public Health health;
    [HideInInspector] public EnemySoundControl enemySound;
    [HideInInspector] public HudManager hudManager;
    [HideInInspector] public PlayerSelect playerSelect;
    [HideInInspector] public KnockbackAction knockbackAction;
    [HideInInspector] public CharControler charControler;
    private WaveUI waveUI;
    private SpecialUI specialUI;

    [Header("Zombie States")]
    public EnemyStats enemyStats;
    public StatesEnemy currentState;
    /// <summary>
    /// Sentinel target: TransitionToState ignores it, so returning it keeps the current state.
    /// </summary>
    public StatesEnemy remainState;
    public StatesEnemy startState;
    /// <summary>
    /// Each nameState must be unique, since Setup adds them with Dictionary.Add. The set must
    /// include "Patrol" and "Death", which are looked up by key.
    /// </summary>
    public StatesEnemy[] states;
    /// <summary>
    /// Read at indexes 1 to 5 and compared with currentState.name, the asset name rather than
    /// nameState, so it needs at least six entries.
    /// </summary>
    public string[] stateNames;

    public Dictionary<string, StatesEnemy> statesDictionary;

    [HideInInspector] public int whichStartedState;

    [Header("Zombie Elements")]
    public Transform eye;
    /// <summary>
    /// When set, Update measures dist from it to the eye each frame.
    /// </summary>
    [HideInInspector] public Transform chaseTarget;
    [HideInInspector] public Transform enemyTarget;
    public Transform smokeDeathPivot;
    [HideInInspector] public BoxCollider boxColliderTouch;

    [HideInInspector] public Vector3 misteryTarget;

    [HideInInspector] public NavMeshAgent agent;
    /// <summary>
    /// Filled in SetupAI with every WayPoints object in the scene; nextWayPoint is a random index
    /// into it.
    /// </summary>
    [HideInInspector] public List<Transform> wayPointList;
    [HideInInspector] public int nextWayPoint;
    [HideInInspector] public int currentPriority;
    [HideInInspector] public int idleOrPatrol;
    [HideInInspector] public float currentSpeed;
    /// <summary>
    /// Frame-time accumulators for the two countdown checks; both are zeroed on every state change.
    /// </summary>
    [HideInInspector] public float stateTimeElapsed;
    [HideInInspector] public float stateTimeElapsed2;

    [HideInInspector] public float dist;

    /// <summary>
    /// Set while DelayHit runs, so overlapping attack calls are dropped.
    /// </summary>
    [HideInInspector] public bool attacking;
    [HideInInspector] public bool dash;
    [HideInInspector] public bool analyzeDash;
    [HideInInspector] public bool holding;
    [HideInInspector] public bool death;
    [HideInInspector] public int firtContact;

    public GameObject objDetect;

    public bool mystery;

    private bool isCritical;
    /// <summary>
    /// Set by SetupAI; while it is false, Update does nothing.
    /// </summary>
    [HideInInspector] public bool aiActive;

    [HideInInspector] public bool explodeZombie;
    [HideInInspector] public bool fastZombie;

    [HideInInspector] public PhotonView photonView;
    private Coroutine coExplosion;

    [HideInInspector] public Health healthWall;
    [HideInInspector] public bool wallHit;

    /// <summary>
    /// Awake runs once per object, before the first OnEnable, while OnEnable runs on every
    /// activation, so Setup and SetupAI are one-time wiring and SetupBasic resets a reused zombie.
    /// </summary>
    private void Awake(){
        // Setup must run first, because it fetches zombieGameservices, which SetupAI then
        // initialises.
        Setup();
        SetupAI();
    }

    /// <summary>
    /// Runs on every activation, so skins and base animation are reset each time the object is
    /// enabled again.
    /// </summary>
    private void OnEnable(){
        SetupBasic();
        if (textureChange != null){
            textureChange.SetupSkins();
        }

        if (enemyAnimator != null){
            enemyAnimator.SetupBasicAnimation();
        }
    }

    /// <summary>
    /// Pairs with the subscription in SetInitial, so each activation holds one Death handler rather
    /// than stacking them.
    /// </summary>
    private void OnDisable(){
        if (health != null){
            health.onDeath -= Death;
        }
    }


    private void Setup(){
        statesDictionary = new Dictionary<string, StatesEnemy>();
        agent = GetComponent<NavMeshAgent>();
        zombieGameservices = GetComponent<ZombieGameServices>();
        dropItem = GetComponent<DropItem>();
        boxColliderTouch = GetComponent<BoxCollider>();

        // Dictionary.Add throws on a repeated nameState, which stops Setup before the rest of the
        // wiring.
        foreach (var state in states){
            statesDictionary.Add(state.nameState, state);
        }

        if (gameObject.GetPhotonView() != null){
            photonView = gameObject.GetPhotonView();
        }

        health = GetComponent<Health>();
        enemyAnimator = GetComponent<EnemyAnimator>();
        textureChange = GetComponent<TextureChange>();
        enemySound = GetComponent<EnemySoundControl>();
        playerSelect = GetComponent<PlayerSelect>();

        if (GetComponent<KnockbackAction>() != null){
            knockbackAction = GetComponent<KnockbackAction>();
        }

        specialUI = FindObjectOfType<SpecialUI>();
        hudManager = (HudManager) FindObjectOfType(typeof(HudManager));
        // Sound handlers are added only here, once per object, so re-enabling does not stack them.
        health.onDeath += enemySound.DeathSound;
        health.onDamageTaken += enemySound.DamageSound;
        // Needs a SpecialUI in the scene; without one this line throws.
        FindObjectOfType<SpecialUI>().OnInvisible += CharacterInvisible;

        //Mudar skin
        if (textureChange != null){
            textureChange.SetupSkins();
        }

        // Wave-end checks are hooked to death only in scenes that have a WaveUI.
        if ((WaveUI) FindObjectOfType(typeof(WaveUI)) != null){
            waveUI = (WaveUI) FindObjectOfType(typeof(WaveUI));
            health.onDeath += waveUI.CheckEndWave;
        }
    }

    private void SetupAI(){
        agent = GetComponent<NavMeshAgent>();

        WayPoints[] allPoints = FindObjectsOfType(typeof(WayPoints)) as WayPoints[];

        foreach (WayPoints point in allPoints){
            wayPointList.Add(point.transform);
        }

        aiActive = true;
        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
        // Count-1; with no waypoints it is 0.
        nextWayPoint = UnityEngine.Random.Range(0, wayPointList.Count);

        if (zombieGameservices != null){
            zombieGameservices.Setup();
        }
    }

    private void SetupBasic(){
        if (objDetect != null){
            objDetect.SetActive(true);
        }

        death = true;
        StartCoroutine(SetInitial());
    }

    IEnumerator SetInitial(){
        // During the start delay the agent and touch collider are off, so the zombie can neither
        // move nor be touched.
        agent.enabled = false;
        currentState = startState;
        boxColliderTouch.enabled = false;
        yield return new WaitForSeconds(startTimeDelay);

        // Death is subscribed only after the delay, so a death during the delay does not run it.
        health.onDeath += Death;

        enemyAnimator.animaZombie.SetBool("Patrol", true);

        TransitionToState(statesDictionary["Patrol"]);
        agent.enabled = true;


        // Polls every 0.1 s until the animator clears startAtivo, and only then lets the agent
        // move.
        while (enemyAnimator.startAtivo){
            yield return new WaitForSeconds(0.1f);
        }

        agent.isStopped = false;

        nextWayPoint = UnityEngine.Random.Range(0, wayPointList.Count);

        // The float Random.Range includes both ends. With minSpeed 2 and maxSpeed 4, a
        // currentSpeed of 3 gives an agent speed of 1.5, the same halved speed UpdateVelocity sets
        // for stateNames[2].
        currentSpeed = UnityEngine.Random.Range(enemyStats.minSpeed, enemyStats.maxSpeed);
        agent.speed = currentSpeed / 2;

        // The int overload excludes the maximum, so prioridadeMin 30 and prioridadeMax 50 give 30
        // to 49; NavMeshAgent treats lower values as more important.
        currentPriority = UnityEngine.Random.Range(enemyStats.prioridadeMin, enemyStats.prioridadeMax);
        agent.avoidancePriority = currentPriority;

        UpdateVelocity();
        boxColliderTouch.enabled = true;

        yield return new WaitForSeconds(0.1f);

        // HP is restored only after the delays, so an enabled-again zombie comes back with the
        // full enemyStats.hp.
        health.maxHP = enemyStats.hp;
        health.hp = enemyStats.hp;

        yield return new WaitForSeconds(0.1f);

        // The kill-all event and, online, the match-end event end the zombie through InstantDeath;
        // both are unsubscribed there or in Death.
        hudManager.onKillZombies += InstantDeath;
        if (!PhotonNetwork.offlineMode){
            MatchFSM.OnMatchEnded += InstantDeath;
        }

        enemySound.BasicSound();
    }


    private void SetupUltimate(){
    }

    private void Update(){
        // Online, only the master client runs the AI; other clients follow the state changes it
        // sends by RPC.
        if (!PhotonNetwork.offlineMode && !PhotonNetwork.isMasterClient){
            return;
        }

        if (!hudManager.pause){
            if (!aiActive){
                return;
            }

            // Turns the agent back on after a pause, but only while the zombie is alive and past
            // the start delay.
            if (health.hp >= 1 && boxColliderTouch.enabled){
                agent.enabled = true;
            }

            enemyAnimator.animaZombie.enabled = true;

            if (chaseTarget != null){
                dist = Vector3.Distance(chaseTarget.position, eye.transform.position);
            }

            if (currentState.nameState == "Basic_Investigate" && agent.isStopped){
                agent.isStopped = false;
            }

            currentState.UpdateState(this);
        }
        else{
            agent.enabled = false;

            if (agent.enabled){
                agent.isStopped = true;
            }

            enemyAnimator.animaZombie.enabled = false;
        }
    }

    /// <summary>
    /// Melee strike: stops the agent, waits the wind-up delay, then damages the current
    /// charControler only if it is still within lookEyeRange and alive. A second call while
    /// attacking returns at once.
    /// </summary>
    public IEnumerator DelayHit(float delay){
        if (attacking){
            yield break;
        }

        agent.isStopped = true;
        attacking = true;

        yield return new WaitForSeconds(delay);

        // Health is checked again after the wind-up: a zombie that died in the meantime restores
        // its agent and deals no damage.
        if (health.hp > 0){
            // The target must still be closer than lookEyeRange, measured by the dist that Update
            // keeps, or the strike misses.
            if (dist < enemyStats.lookEyeRange && charControler != null){
                if (charControler.charModel.health.hp > 0){
                    charControler.charModel.health.Damage(enemyStats.damage);
                    charControler.charView.textureChange.DamageSkins(enemyStats.damage, isCritical);

                    // The chest position is split into three floats so it can be passed to the
                    // RPC.
                    var x = charControler.charView.aimIK.chest.position.x;
                    var y = charControler.charView.aimIK.chest.position.y;
                    var z = charControler.charView.aimIK.chest.position.z;

                    if (!PhotonNetwork.offlineMode){
                        photonView.RPC("RPCCall_FX_Hit", PhotonTargets.AllViaServer, x, y, z);
                    }
                    else{
                        RPCCall_FX_Hit(x, y, z);
                    }
                }
            }
        }
        else{
            agent.avoidancePriority = currentPriority;
            attacking = false;

            if (agent.enabled){
                agent.isStopped = false;
            }

            yield break;
        }

        // A 0.5 s recovery passes before the zombie moves again and can start another attack.
        yield return new WaitForSeconds(0.5f);
        agent.avoidancePriority = currentPriority;

        if (agent.enabled){
            agent.isStopped = false;
        }

        attacking = false;
    }

    [PunRPC]
    private void RPCCall_FX_Hit(float x, float y, float z){
        var posicaoFX = new Vector3(x, y, z);
        Ez.Pooly.Pooly.Spawn("FX_hitSlashA", posicaoFX, Quaternion.Euler(0, transform.localRotation.y, 0));
    }

    /// <summary>
    /// Adds this frame's deltaTime on each call, so it must be called once per frame. With a
    /// duration of 2 at 60 fps, it turns true on about the 120th call.
    /// </summary>
    public bool CheckifCountDownElapsed(float duration){
        stateTimeElapsed += Time.deltaTime;
        return stateTimeElapsed >= duration;
    }

    public bool CheckifCountDownElapsed2(float duration2){
        stateTimeElapsed2 += Time.deltaTime;
        return stateTimeElapsed2 >= duration2;
    }

    /// <summary>
    /// Online, only the master client's call has any effect, and every client switches state in the
    /// RPC. Offline, the state changes at once and OnExiteState follows 0.1 s later.
    /// </summary>
    public void TransitionToState(StatesEnemy nextState){
        if (nextState != remainState){
            if (!PhotonNetwork.offlineMode){
                if (PhotonNetwork.isMasterClient){
                    photonView.RPC("RPCTransitionToState", PhotonTargets.AllViaServer, nextState.nameState);
                }
            }
            else{
                currentState = nextState;
                Invoke("OnExiteState", 0.1f);
            }
        }
    }

    [PunRPC]
    private void RPCTransitionToState(string transitionState){
        // An unknown name throws from the indexer; this check only skips a key mapped to null, and
        // OnExiteState still runs either way.
        if (statesDictionary[transitionState] != null){
            currentState = statesDictionary[transitionState];
        }

        OnExiteState();
    }

    /// <summary>
    /// Resets the per-state timers, then reapplies speed and animation for the new state.
    /// </summary>
    private void OnExiteState(){
        idleOrPatrol = 0;
        stateTimeElapsed = 0;
        stateTimeElapsed2 = 0;
        UpdateVelocity();
        enemyAnimator.UpdateAnimation();
    }

    public void Death(){
		// The Death-state check stops a second call from dropping items or animating again.
		// Online, it takes effect only once the RPC has set currentState.
		if (health.hp <= 0 && currentState != statesDictionary["Death"]){
			if (dropItem != null){
				dropItem.ChanceDrop();
			}

			if (objDetect != null){
				objDetect.SetActive(false);
				// A zombie killed before it ever chased has no target to free.
				if (chaseTarget != null) chaseTarget.GetComponent<BuffControl>().DestroyBuffByID(13);
			}
			TransitionToState(statesDictionary["Death"]);

			agent.speed = 0;
			agent.enabled = false;
			boxColliderTouch.enabled = false;

			enemyAnimator.DeathAnimation();
            OnExiteState();
			

            hudManager.onKillZombies -= InstantDeath;

			// Online, the object is destroyed after 2 s; offline it is kept.
			if (!PhotonNetwork.offlineMode){
                MatchFSM.OnMatchEnded -= InstantDeath;
                Destroy(gameObject, 2f);
            }
			
			// Only these three names get a blood explosion, one second after death.
			if (zombieName == "ZombieSlow" || zombieName == "Zombie" || zombieName == "ZombieFast"){
				StartCoroutine(IEExplosion());	
			}			
		}
    }

    /// <summary>
    /// Forced death from the kill-all or match-end events: there is no HP check and no item drop,
    /// and online the object is destroyed after 1.2 s.
    /// </summary>
    private void InstantDeath(){
        TransitionToState(statesDictionary["Death"]);

        if (boxColliderTouch != null){
            boxColliderTouch.enabled = false;
        }

        enemyAnimator.DeathAnimation();
        OnExiteState();

        hudManager.onKillZombies -= InstantDeath;
        if (!PhotonNetwork.offlineMode){
            MatchFSM.OnMatchEnded -= InstantDeath;
            Destroy(gameObject, 1.2f);
        }

		if (zombieName == "ZombieSlow" || zombieName == "Zombie" || zombieName == "ZombieFast"){
			StartCoroutine(IEExplosion());	
		}
	}

	private IEnumerator IEExplosion()
	{
		yield return new WaitForSeconds(1);
		BloodExplosion();
	}

	/// <summary>
	/// ZombieSlow and Zombie share the purple effect; ZombieFast uses the red one.
	/// </summary>
	private void BloodExplosion(){
		if (zombieName == "ZombieSlow"){
			Ez.Pooly.Pooly.Spawn("ExplosionZombiePurple", smokeDeathPivot.position, Quaternion.identity);
		}
		else if (zombieName == "Zombie"){
			Ez.Pooly.Pooly.Spawn("ExplosionZombiePurple", smokeDeathPivot.position, Quaternion.identity);
		}
		else if (zombieName == "ZombieFast"){
			Ez.Pooly.Pooly.Spawn("ExplosionZombieRed", smokeDeathPivot.position, Quaternion.identity);
		}
	}
	
  /// <summary>
  /// Subscribed to SpecialUI.OnInvisible: a zombie in the stateNames[4] or stateNames[5] state
  /// falls back to states[1].
  /// </summary>
  private void CharacterInvisible(){
        if (currentState.name == stateNames[4] || currentState.name == stateNames[5]){
            TransitionToState(states[1]);
        }
    }

    /// <summary>
    /// The checks run in order, and later matches overwrite earlier ones. With currentSpeed 3,
    /// stateNames[2] gives 1.5, [4] gives 3, [3] gives 2 unless the state is BodyBuilder_Analyze,
    /// and [1] gives 0.
    /// </summary>
    private void UpdateVelocity(){
        if (health.hp <= 0){
            return;
        }

        if (PhotonNetwork.offlineMode && !PhotonNetwork.isMasterClient){
            return;
        }

        if (!agent.isActiveAndEnabled){
            return;
        }
        
        if (currentState.name == stateNames[2]){
            agent.speed = currentSpeed / 2;
        }

        if (currentState.name == stateNames[4]){
            agent.speed = currentSpeed;
        }

        if (currentState.name == stateNames[3] && currentState.name != "BodyBuilder_Analyze"){
            agent.speed = currentSpeed / 1.5f;
        }
		
        if (currentState.name == stateNames[2] || currentState.name == stateNames[3] ||currentState.name == stateNames[4]){
            agent.avoidancePriority = currentPriority;
        }

        if (currentState.name == stateNames[1]){
            agent.speed = 0;
        }
    }

    /// <summary>
    /// Draws the eye and ear ranges around the eye in the editor, in the current state's color.
    /// </summary>
    private void OnDrawGizmos(){
        Gizmos.color = currentState.sceneGizmoColor;
        Gizmos.DrawWireSphere(eye.position, enemyStats.lookEyeRange);
        Gizmos.DrawWireSphere(eye.position, enemyStats.lookEarRange);
    }
}
