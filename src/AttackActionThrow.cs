/*
 * Plays a ranged attack animation and sound at the attackRate pace while the target is inside
 * lookEyeRange of the eye. Unlike AttackActionEnemy, it computes and stores dist itself, starts no
 * DelayHit, and resets as soon as the target moves past lookEyeRange. A dead target sends the
 * controller to states[1], and the other branches are skipped.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AttackThrow", menuName = "Scriptable Objects/Actions/Attack/New Attack Throw Action")]
public class AttackActionThrow : EnemyAction
{
    public float delayAttack;

    private Collider[] playerDetect;
    LayerMask mask;

    public override void Act(StateControlEnemy controller)
    {
        Attack(controller);
    }
    void Attack(StateControlEnemy controller)
    {
        if (controller.chaseTarget == null)
        {
            return;
        }

        float dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);
        controller.dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);
        // First contact presets stateTimeElapsed2 to attackRate, the value the attack branch
        // compares with; firtContact 1 blocks a repeat until the reset branch sets it to 0.
        if (dist < controller.enemyStats.lookEyeRange + 1 && controller.firtContact == 0)
        {
            controller.stateTimeElapsed2 = controller.enemyStats.attackRate;
            controller.firtContact = 1;
        }
        if (controller.chaseTarget.transform.GetComponent<Health>().hp <= 0)
        {
            controller.TransitionToState(controller.states[1]);
        }
        else if (controller.CheckifCountDownElapsed2(controller.enemyStats.attackRate) && dist < controller.enemyStats.lookEyeRange &&
               controller.chaseTarget.transform.GetComponent<Health>().hp > 0)
        {
            controller.stateTimeElapsed2 = 0f;
            controller.agent.avoidancePriority = 1;
            controller.stateTimeElapsed2 = 0f;
            controller.enemyAnimator.AttackAnimation();
            controller.enemySound.AttackSound();
            // EnemyAnimator.IEAttack sets isStopped back to false after the attack animation
            // delay, so the agent does not stay halted.
            controller.agent.isStopped = true;

        }
        else if (dist > controller.enemyStats.lookEyeRange)
        {
            controller.agent.speed = controller.currentSpeed;
            controller.stateTimeElapsed2 = 0f;
            controller.firtContact = 0;
        }
    }
}
