/*
 * Makes a single close attack on the chase target. The target must be inside lookEyeRange of the
 * eye, still have hp above 0, and mystery must be set. When all hold, it clears mystery, plays the
 * attack animation and sound, and turns the enemy to face the target. Unless the target is
 * immortal, it also schedules DelayHit. Clearing mystery limits it to one attack until some other
 * step sets mystery again.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AttackBodyBuilder", menuName = "Scriptable Objects/Actions/Attack Body Builder/New Attack Body Builder Action")]
public class AttackActionBodyBuilder : EnemyAction
{
    public float delayAttack;
    bool attack;

    public override void Act(StateControlEnemy controller)
    {
        Attack(controller);
    }

    void Attack(StateControlEnemy controller)
    {
        float dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);
        controller.dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);
        if (dist < controller.enemyStats.lookEyeRange &&
        controller.chaseTarget.transform.GetComponent<Health>().hp > 0 && controller.mystery)
        {
            controller.mystery = false;
            controller.dash = true;
            controller.agent.avoidancePriority = 1;
            controller.enemyAnimator.AttackAnimation();
            if (!controller.chaseTarget.transform.GetComponent<CharModel>().immortalChar)
                controller.StartCoroutine(controller.DelayHit(delayAttack));
            controller.enemySound.AttackSound();
            controller.transform.LookAt(controller.chaseTarget);
        }
    }
}
