/*
 * Returns true once the second countdown passes idleTime. Before returning, it switches the
 * animator to Patrol and clears Idle, Investigate, Listen and NotFound in the same call.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GoToPatrol", menuName = "Scriptable Objects/Decisions/GoToPatrol/New GoToPatrol Decision")]
public class GoToPatrol : DecisionEnemy
{
    public override bool Decide(StateControlEnemy controller)
    {
        bool goToPatrol = Patrol(controller);
        return goToPatrol;
    }

    bool Patrol(StateControlEnemy controller)
    {
        if (controller.CheckifCountDownElapsed2(controller.enemyStats.idleTime))
        {
            // Animator bools change only on the true path; while waiting, they stay as they were.
            SetUpAnimation(controller);
            return true;
        }
        return false;
    }
    void SetUpAnimation(StateControlEnemy controller)
    {
        controller.enemyAnimator.animaZombie.SetBool("Patrol", true);
        controller.enemyAnimator.animaZombie.SetBool("Idle", false);
        controller.enemyAnimator.animaZombie.SetBool("Investigate", false);
        controller.enemyAnimator.animaZombie.SetBool("Listen", false);
        controller.enemyAnimator.animaZombie.SetBool("NotFound", false);

    }
}
