/*
 * Drives repeated melee attacks using controller.dist, which this class reads but never computes;
 * other steps such as LookDecisionEnemy write it. An attack needs the attackRate countdown
 * elapsed, the target inside lookEyeRange and still alive. A reset happens only beyond
 * lookEyeRange + 2, so between the two distances nothing changes. With lookEyeRange 2, attacks
 * fire below 2 and reset above 4.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Attack", menuName = "Scriptable Objects/Actions/Attack/New Attack Action")]
public class AttackActionEnemy : EnemyAction
{
    public float delayAttack;
    public float delayAttackFast;

    private Collider[] playerDetect;
    LayerMask mask;

    public override void Act(StateControlEnemy controller)
    {
        Attack(controller);
    }
    void Attack(StateControlEnemy controller)
    {
        if (controller.chaseTarget == null)
            return;

        // On first contact within lookEyeRange + 1, stateTimeElapsed2 is preset to attackRate, the
        // same value the attack check compares with. firtContact keeps this from happening again
        // until the reset branch sets it back to 0.
        if (controller.dist < controller.enemyStats.lookEyeRange + 1 && controller.firtContact == 0)
        {
            controller.stateTimeElapsed2 = controller.enemyStats.attackRate;
            controller.firtContact = 1;
        }
        if (controller.chaseTarget.transform.GetComponent<Health>().hp <= 0)
        {
            // The transition has no return, so the checks below still run in this call, and the hp
            // > 0 test is what keeps a dead target from being attacked.
            controller.TransitionToState(controller.states[1]);
        }
        if (controller.CheckifCountDownElapsed2(controller.enemyStats.attackRate) && controller.dist < controller.enemyStats.lookEyeRange &&
           controller.chaseTarget.transform.GetComponent<Health>().hp > 0)
        {
            if (controller.agent.enabled)
            {
                // The agent stays stopped here; EnemyAnimator.IEAttack sets isStopped back to
                // false once delayAnimationAttack has passed.
                controller.agent.isStopped = true;
                controller.agent.avoidancePriority = 1;
                controller.stateTimeElapsed2 = 0f;
                controller.enemyAnimator.AttackAnimation();
                controller.enemySound.AttackSound();
                if (!controller.chaseTarget.transform.GetComponent<CharModel>().immortalChar)
                {
                    if (!controller.fastZombie)
                        controller.StartCoroutine(controller.DelayHit(delayAttack));
                    else
                        controller.StartCoroutine(controller.DelayHit(delayAttackFast));

                }
            }
        }
        else if (controller.dist > controller.enemyStats.lookEyeRange + 2)
        {
            controller.agent.speed = controller.currentSpeed;
            controller.stateTimeElapsed2 = 0;
            controller.enemyAnimator.animaZombie.SetBool(controller.enemyAnimator.animationParametersBools[0], false);
            controller.firtContact = 0;
            if (controller.agent.enabled)
            {
                controller.agent.isStopped = false;
            }
        }
    }
}
