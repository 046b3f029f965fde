using Ez.Pooly;
using Rewired;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Drives a hero. The local player's Rewired sticks move it ("Move Horizontal" / "Move Vertical")
/// and aim it ("Aim Horizontal" / "Aim Vertical"; aiming also fires); bots call the same fire,
/// dash and special entry points from their AI.
/// </summary>
public class CharControler : MonoBehaviour
{
    public const string MoveHorizontal = "Move Horizontal";
    public const string MoveVertical = "Move Vertical";
    public const string AimHorizontal = "Aim Horizontal";
    public const string AimVertical = "Aim Vertical";

    [HideInInspector] public CharModel charModel;
    [HideInInspector] public CharView charView;
    [HideInInspector] public CharPhysics charPhysics;
    [HideInInspector] public NavMeshAgent agent;

    public bool activeChar;
    /// <summary>
    /// While set, and the model has a targeted enemy it looks at, the hero keeps facing that enemy.
    /// </summary>
    public bool lockTargetShooting;
    /// <summary>
    /// Yaw offset in degrees added to the facing toward a locked target (bot aim spread).
    /// </summary>
    public float angleBot;
    public string portalFXName;

    [Header("Anchors")]
    public Transform zombieAnchor;
    public Transform fowardAnchor;

    [Header("Input")]
    public float valueX;
    public float valueY;
    public float valueXAim;
    public float valueYAim;

    private HudManager hudManager;
    private bool dead;

    void Awake()
    {
        charModel = GetComponent<CharModel>();
        charView = GetComponent<CharView>();
        charPhysics = GetComponentInChildren<CharPhysics>();
        agent = GetComponent<NavMeshAgent>();

        if (!charModel.isBot)
            charModel.player = ReInput.players.GetPlayer(charModel.playerId);
    }

    void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
        charModel.health.onDeath += Death;
        charModel.health.onDamageTaken += DamageTaken;
        charModel.onRespawn += Respawn;

        // Only the hero this client owns listens to the sticks; CharModel removes these on destroy.
        if (charModel.isBot || !(PhotonNetwork.offlineMode || charModel.photonView.isMine))
            return;

        Player player = charModel.player;
        player.AddInputEventDelegate(OnMoveReceived, UpdateLoopType.Update, InputActionEventType.AxisActive, MoveHorizontal);
        player.AddInputEventDelegate(OnMoveReceived, UpdateLoopType.Update, InputActionEventType.AxisActive, MoveVertical);
        player.AddInputEventDelegate(OnMoveEnded, UpdateLoopType.Update, InputActionEventType.AxisInactive, MoveHorizontal);
        player.AddInputEventDelegate(OnMoveEnded, UpdateLoopType.Update, InputActionEventType.AxisInactive, MoveVertical);
        player.AddInputEventDelegate(OnAimReceived, UpdateLoopType.Update, InputActionEventType.AxisActiveOrJustInactive, AimHorizontal);
        player.AddInputEventDelegate(OnAimReceived, UpdateLoopType.Update, InputActionEventType.AxisActiveOrJustInactive, AimVertical);
    }

    void Update()
    {
        if (!activeChar || charModel.health.hp <= 0)
            return;

        bool locked = lockTargetShooting && charModel.lookEnemy && charModel.targetedEnemy != null;
        agent.updateRotation = !locked;
        Vector3 look = locked ? charModel.targetedEnemy.position - transform.position : Vector3.zero;

        if (!charModel.isBot && (PhotonNetwork.offlineMode || charModel.photonView.isMine))
        {
            // Stick tilt scales the speed; running speed comes from the model (weapon handling, zombies holding on).
            Vector3 move = Vector3.ClampMagnitude(new Vector3(valueX, 0f, valueY), 1f);
            agent.speed = charModel.charSpeed;
            if (agent.enabled)
                agent.Move(move * agent.speed * Time.deltaTime);
            charView.ControlAnimation(0, new Vector2(valueX, valueY), move.magnitude, agent.speed);

            // The aim stick decides the facing; without it the hero faces where it walks.
            if (valueXAim != 0f || valueYAim != 0f)
                look = new Vector3(valueXAim, 0f, valueYAim);
            else if (!locked)
                look = move;
        }

        look.y = 0f;
        if (look.sqrMagnitude > 0.0001f)
            transform.rotation = Quaternion.LookRotation(look) * Quaternion.Euler(0f, angleBot, 0f);
    }

    #region Input
    public void OnMoveReceived(InputActionEventData data)
    {
        if (data.actionName == MoveHorizontal)
            valueX = data.GetAxis();
        else
            valueY = data.GetAxis();
    }

    public void OnMoveEnded(InputActionEventData data)
    {
        if (data.actionName == MoveHorizontal)
            valueX = 0f;
        else
            valueY = 0f;
    }

    /// <summary>
    /// Holding the aim stick fires; letting both aim axes go back to zero stops firing.
    /// </summary>
    public void OnAimReceived(InputActionEventData data)
    {
        if (data.actionName == AimHorizontal)
            valueXAim = data.GetAxis();
        else
            valueYAim = data.GetAxis();

        if (valueXAim == 0f && valueYAim == 0f)
            OnFireStopped(data);
        else
            FireChar(data);
    }

    /// <summary>
    /// Called every frame the trigger is held. A player's rifle only aims while held (its lines
    /// close in) and fires on release; every other weapon fires at its own rate.
    /// </summary>
    public void FireChar(InputActionEventData data)
    {
        if (!activeChar || charModel.health.hp <= 0)
            return;

        bool rifle = charModel.weapon.onRifle && !charModel.isBot;
        if (!rifle)
            charModel.weapon.ShootWeapon();

        if (charView.shooting)
            return;

        charView.shooting = true;
        if (rifle && hudManager.OnRifle != null)
            hudManager.OnRifle();
        if (charModel.onStartFiring != null)
            charModel.onStartFiring();
    }

    public void OnFireStopped(InputActionEventData data)
    {
        charModel.weapon.StopShooting();

        if (!charView.shooting)
            return;

        charView.shooting = false;
        if (charModel.weapon.onRifle && !charModel.isBot)
            hudManager.OnAimStop();
        if (charModel.onStopFiring != null)
            charModel.onStopFiring();
    }
    #endregion

    /// <summary>
    /// charModel.canDash is set while the dash reloads (SpecialUI), so a dash only starts when it is
    /// clear.
    /// </summary>
    public void DashStart()
    {
        if (charModel.canDash || !activeChar || charModel.health.hp <= 0)
            return;

        StartCoroutine(charView.IEDash());
    }

    /// <summary>
    /// The weapon's special (e.g. a turret), given by its WeaponVisual.
    /// </summary>
    public void StartSpecial()
    {
        if (charModel.special != null)
            charModel.buffController.GainBuff(charModel.special);
    }

    /// <summary>
    /// The hero's own ultimate buff; the player's HUD also raises ActiveUltimate for the scene's
    /// ultimate effects.
    /// </summary>
    public void StartUltimate()
    {
        if (charModel.ultimate != null)
            charModel.buffController.GainBuff(charModel.ultimate);

        if (!charModel.isBot && hudManager.specialUI.ActiveUltimate != null)
            hudManager.specialUI.ActiveUltimate();
    }

    /// <summary>
    /// Match start: the hero, hidden since its weapon was set up, appears through its portal and
    /// takes control, with the dash ready.
    /// </summary>
    public void HeroStartMatch()
    {
        activeChar = true;
        charModel.canDash = false;

        charView.textureChange.InvisibleHero(false);
        charModel.cursor.SetActive(true);
        charModel.hpBar.SetActive(true);
        charView.shadow.SetActive(true);

        Pooly.Spawn(portalFXName, transform.position, Quaternion.identity);
        AudioManager.PlaySFXSource(charModel.aSource, charView.soundTeleport);
    }

    public void ChangePosition(Vector3 position)
    {
        if (agent.enabled)
            agent.Warp(position);
        else
            transform.position = position;
    }

    /// <summary>
    /// Back to life with full health (also raised by CharModel.onRespawn).
    /// </summary>
    public void Respawn(CharModel model)
    {
        dead = false;
        if (PhotonNetwork.offlineMode || model.photonView.isMine)
            model.health.hp = model.health.maxHP;
        activeChar = true;
    }

    /// <summary>
    /// Health raises onDamageTaken before it takes the damage off hp, so a hit that leaves the hero
    /// alive is one smaller than hp; the killing blow plays no hit reaction.
    /// </summary>
    void DamageTaken(int damage, bool isCritical)
    {
        if (charModel.health.hp > damage)
            charView.AnimaDamage();
    }

    /// <summary>
    /// Health raises onDeath on every write at zero, so only the first one counts until Respawn.
    /// </summary>
    void Death()
    {
        if (dead)
            return;
        dead = true;

        activeChar = false;
        charModel.weapon.StopShooting();
        charView.shooting = false;
        valueX = valueY = valueXAim = valueYAim = 0f;
        if (agent.enabled)
            agent.ResetPath();

        charView.DeathAnima();
        charView.DeathAnimation();
        Pooly.Spawn(charModel.explosionParticle, transform.position, Quaternion.identity);
        AudioManager.PlaySFXSource(charModel.aSource, charModel.deathAudio);
    }
}
