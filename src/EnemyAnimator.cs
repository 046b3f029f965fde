/*
 * Drives a zombie Animator. UpdateAnimation turns the current state name into one of six state
 * bools, AttackAnimation plays a random attack, and DeathAnimation and the area attack set their
 * own flags. Parameter names come from inspector arrays: animationParametersBools[0] for attack,
 * [2] for death, and animationParametersInt[1] for the attack variant. Those arrays therefore need
 * at least three and two entries.
 */
using Ez.Pooly;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnemyAnimator : MonoBehaviour
{
    public bool startAtivo;

    public Animator animaZombie;

    public StateControlEnemy stateControl;
    /// <summary>
    /// Found in children at Start, so UpdateAnimation must not run before Start has set it.
    /// </summary>
    private Health health;

    [Header("Animation Stats")]
    [HideInInspector]
    public float movementSpeed;
    public string[] animationParametersBools;
    public string[] animationParametersInt;

    [HideInInspector]
    public int whichBaseAnimation;
    [HideInInspector]
    public int whichAttackAnimation;
    [HideInInspector]
    public int whichDamageAnimation;
    [HideInInspector]
    public int whichDeathAnimation;
    [HideInInspector]
    public bool attack;

    public float delayAnimationAttack;
    int whichAnimation;

    private void Start()
    {
        health = gameObject.GetComponentInChildren<Health>();
    }

    public IEnumerator IEAreaAttackAnimation()
    {
        // The area attack plays for one second, then the explosion spawns at this position and the
        // bool clears.
        animaZombie.SetBool("AreaAttack", true);
        yield return new WaitForSeconds(1f);
        Pooly.Spawn("ExplosionAreaAttack", this.transform.position, Quaternion.Euler(0, 0, 0));
        animaZombie.SetBool("AreaAttack", false);
    }

    public void SetupBasicAnimation()
    {
        // Random.Range with ints excludes the upper bound, so WhichDeath is 0, 1 or 2.
        whichDeathAnimation = Random.Range(0, 3);
        animaZombie.SetInteger("WhichDeath", whichDeathAnimation);
    }

    public void ControlBaseAnimation(float velocityMagnitude, float agentSpeed)
    {

        if (animaZombie == null)
        {
            return;
        }
        // Walk speed is actual speed over agent speed, for example 1.75 / 3.5 = 0.5; agentSpeed
        // must not be zero.
        movementSpeed = 1f * velocityMagnitude / agentSpeed;
        animaZombie.SetFloat("WalkSpeed", movementSpeed);

    }

    public void AttackAnimation()
    {
        // The same 0 to 2 range picks the attack variant, and IEAttack later clears the attack
        // bool.
        whichAnimation = Random.Range(0, 3);
        animaZombie.SetInteger(animationParametersInt[1], whichAnimation);
        animaZombie.SetBool(animationParametersBools[0], true);
        StartCoroutine(IEAttack());
    }

    IEnumerator IEAttack()
    {
        attack = true;
        // A real-time wait, so the attack bool clears after delayAnimationAttack seconds even when
        // Time.timeScale changes; it then resumes the agent that the attack actions stopped.
        yield return new WaitForSecondsRealtime(delayAnimationAttack);
        animaZombie.SetBool(animationParametersBools[0], false);
        if (stateControl.agent.enabled)
            stateControl.agent.isStopped = false;
        attack = false;
    }

    public void DeathAnimation()
    {
        int whichAnimation = Random.Range(0, 3);

        // Skipped when the animator is missing or not yet initialized.
        if (animaZombie != null && animaZombie.isInitialized)
            animaZombie.SetBool(animationParametersBools[2], true);
    }

    public void UpdateAnimation()
    {
        
        // Runs only while alive. stateNames[1] to [6] map in order to Idle, Patrol, Investigate,
        // Chase, NotFound and Listen, each bool true only on a matching name, so stateNames needs
        // at least seven entries.
        if (health.hp > 0 && animaZombie.isInitialized)
        {

            if (stateControl.currentState.name == stateControl.stateNames[1])
            {
                animaZombie.SetBool("Idle", true);
            }
            else
            {
                animaZombie.SetBool("Idle", false);
            }

            if (stateControl.currentState.name == stateControl.stateNames[2])
            {
                animaZombie.SetBool("Patrol", true);
            }
            else
            {
                animaZombie.SetBool("Patrol", false);
            }

            if (stateControl.currentState.name == stateControl.stateNames[3])
            {
                animaZombie.SetBool("Investigate", true);
            }
            else
            {
                animaZombie.SetBool("Investigate", false);
            }
            if (stateControl.currentState.name == stateControl.stateNames[4])
            {
                animaZombie.SetBool("Chase", true);
                // explodeZombie follows the Chase bool: true only while the chase state is
                // current.
                stateControl.explodeZombie = true;
            }
            else
            {
                animaZombie.SetBool("Chase", false);
                stateControl.explodeZombie = false;
            }
            if (stateControl.currentState.name == stateControl.stateNames[5])
            {
                animaZombie.SetBool("NotFound", true);
            }
            else
            {
                animaZombie.SetBool("NotFound", false);
            }

            if (stateControl.currentState.name == stateControl.stateNames[6])
            {
                animaZombie.SetBool("Listen", true);
            }
            else
            {
                animaZombie.SetBool("Listen", false);
            }
        }
    }
}
