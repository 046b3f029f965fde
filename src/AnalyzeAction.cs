/*
 * Holds the enemy in place while it turns toward its chase target, then sends it dashing to a
 * remembered point. The controller fields analyzeDash, dash, mystery and misteryTarget carry the
 * state from frame to frame. A dash is armed only after the attackRate countdown check passes, and
 * it aims at a copy of the target's position taken at that moment. Coming within 2 units of that
 * point sets controller.dash, which AnalyzeDecision reads.
 */
using UnityEngine;

public class AnalyzeAction : EnemyAction
{
    bool Dash;

    public float dashSpeed;
    
	public float followspeed;

    public float dist;

    public override void Act(StateControlEnemy controller)
    {
        Analyze(controller);
    }

	void Analyze(StateControlEnemy controller)
	{
        // Distance is measured to the stored misteryTarget, not to the target's current position.
        dist = Vector3.Distance(controller.misteryTarget, controller.transform.position);

        // While no dash is running and the first timer is still below attackRate, analyzeDash is
        // forced off, so a dash cannot start early.
        if (!controller.dash && controller.stateTimeElapsed < controller.enemyStats.attackRate)
        {
            controller.analyzeDash = false;
        }

        if (controller.analyzeDash && !controller.dash)
        {
            controller.agent.destination = controller.misteryTarget;
            controller.agent.speed = dashSpeed;
            controller.mystery = true;

            controller.enemyAnimator.animaZombie.SetBool("Chase", true);
            controller.enemyAnimator.animaZombie.SetBool("Recovery", false);

            // Coming within 2 units ends the dash. The dash flag set here is what AnalyzeDecision
            // reports as finished.
            if (dist < 2)
            {
                controller.analyzeDash = false;
                controller.dash = true;
                controller.mystery = false;
            }
        }
        else
        {
            // Holding the speed at 0 keeps the enemy turning on the spot while it waits for the
            // next dash.
            controller.agent.speed = 0;

            controller.enemyAnimator.animaZombie.SetBool("Attack", false);

            controller.dash = false;
            controller.mystery = false;

            Quaternion rotation = Quaternion.LookRotation(controller.chaseTarget.transform.position - controller.transform.position);
            controller.transform.rotation = Quaternion.Slerp(controller.transform.rotation, rotation, followspeed * Time.deltaTime);

            if (controller.CheckifCountDownElapsed(controller.enemyStats.attackRate))
            {
                // The position is copied once, so the dash heads to where the target stood and
                // does not track it afterward.
                controller.misteryTarget = new Vector3(controller.chaseTarget.transform.position.x, controller.chaseTarget.transform.position.y, controller.chaseTarget.transform.position.z);

                controller.analyzeDash = true;
            }
        }
    }
}
