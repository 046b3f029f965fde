using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the hero touches and targets: the melee contacts reported by CharDetect, the enemy it has
/// selected as target and the range (rangeFoV, set from the weapon) it selects within.
/// </summary>
public class CharPhysics : MonoBehaviour
{
    public float rangeFoV;
    public Collider colliderHero;
    public LayerMask targetMask = ~0;

    [HideInInspector] public GameObject meleeTarget;
    [HideInInspector] public InteractiveItems interactiveItemsMelee;
    [HideInInspector] public List<KnockbackAction> knockbackAction = new List<KnockbackAction>();
    [HideInInspector] public List<StateControlEnemy> stateControlEnemyMelee = new List<StateControlEnemy>();
    [HideInInspector] public StateControlEnemy stateControlEnemyNormal;

    private CharModel charModel;
    private PlayerSelect selected;

    void Awake()
    {
        charModel = GetComponentInParent<CharModel>();
        if (colliderHero == null)
            colliderHero = charModel.GetComponent<Collider>();
    }

    void Start()
    {
        charModel.melee.onMeleeStarted += Melee;
        charModel.melee.onMeleeEnded += MeleeEnded;
    }

    /// <summary>
    /// The local player's hero keeps the closest living enemy in range marked as its target; bots
    /// pick theirs through their decisions.
    /// </summary>
    void Update()
    {
        if (charModel.isBot || !charModel.CharControler.activeChar || !(PhotonNetwork.offlineMode || charModel.photonView.isMine))
            return;

        Transform target = charModel.targetedEnemy;
        if (target != null)
        {
            Health targetHealth = target.GetComponent<Health>();
            if (!target.gameObject.activeInHierarchy || (targetHealth != null && targetHealth.hp <= 0) ||
                Vector3.Distance(target.position, charModel.transform.position) > rangeFoV)
            {
                ResetAllSelect();
            }
            return;
        }

        SelectClosestEnemy();
    }

    void SelectClosestEnemy()
    {
        Collider closest = null;
        float closestDist = Mathf.Infinity;

        foreach (Collider coll in Physics.OverlapSphere(charModel.transform.position, rangeFoV, targetMask))
        {
            BulletDetect bulletDetect = coll.GetComponent<BulletDetect>();
            Health health = coll.GetComponent<Health>();
            float dist = (coll.transform.position - charModel.transform.position).sqrMagnitude;
            if (bulletDetect != null && bulletDetect.myTeam != charModel.team && health != null && health.hp > 0 && dist < closestDist)
            {
                closestDist = dist;
                closest = coll;
            }
        }

        if (closest == null)
            return;

        charModel.targetedEnemy = closest.transform;
        charModel.lookEnemy = true;
        stateControlEnemyNormal = closest.GetComponentInParent<StateControlEnemy>();

        CharModel enemyHero = closest.GetComponent<CharModel>();
        selected = enemyHero != null ? enemyHero.playerSelect : closest.GetComponentInParent<PlayerSelect>();
        if (selected != null)
            selected.EnableSelect(true);
    }

    public void ResetAllSelect()
    {
        if (selected != null)
            selected.EnableSelect(false);

        selected = null;
        stateControlEnemyNormal = null;
        charModel.targetedEnemy = null;
        charModel.lookEnemy = false;
    }

    /// <summary>
    /// One melee swing: the hero lunges, every enemy in reach takes the melee damage and is knocked
    /// back.
    /// </summary>
    void Melee()
    {
        MeleeWeapon melee = charModel.melee;
        melee.MeleeStart();

        if (charModel.onStartMelee != null)
            charModel.onStartMelee();

        foreach (StateControlEnemy enemy in stateControlEnemyMelee.ToArray())
        {
            if (enemy != null)
                melee.Attack(enemy.health);
        }

        if (interactiveItemsMelee != null)
            melee.Attack(interactiveItemsMelee.health);

        CharModel enemyHero = meleeTarget != null ? meleeTarget.GetComponent<CharModel>() : null;
        if (enemyHero != null && enemyHero.team != charModel.team)
            melee.Attack(enemyHero.health);

        foreach (KnockbackAction knock in knockbackAction.ToArray())
        {
            if (knock == null || (knock.charModel != null && knock.charModel.team == charModel.team))
                continue;

            PhotonView view = knock.gameObject.GetPhotonView();
            if (PhotonNetwork.offlineMode || view == null)
                knock.KnockBackDamage();
            else
                view.RPC("KnockBackDamage", PhotonTargets.All);
        }
    }

    /// <summary>
    /// The swing is over (CharView.EndMelee): the model tells its listeners, as it did at the start.
    /// </summary>
    void MeleeEnded()
    {
        if (charModel.onStopMelee != null)
            charModel.onStopMelee();
    }
}
