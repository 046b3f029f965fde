/*
 * Returns true when PatrolActionEnemy has set idleOrPatrol to 1. That happens on 1 of its 10
 * random rolls at a waypoint, or always when only one waypoint exists.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GoToIdle", menuName = "Scriptable Objects/Decisions/GoToIdle/New GoToIdle Decision")]
public class GoToIdle : DecisionEnemy
{
    public override bool Decide(StateControlEnemy controller)
    {
        bool goToIdle = Idle(controller);
        return goToIdle;
    }

    bool Idle(StateControlEnemy controller)
    {
        // Any other value, 0 or 2 to 9, keeps the answer false.
        if (controller.idleOrPatrol == 1)
        {
            return true;
        }
        return false;
    }
    void SetUpAnimation(StateControlEnemy controller)
    {
        controller.enemyAnimator.animaZombie.SetBool("Idle", true);
        controller.enemyAnimator.animaZombie.SetBool("NotFound", false);
        controller.enemyAnimator.animaZombie.SetBool("Listen", false);
        controller.enemyAnimator.animaZombie.SetBool("Investigate", false);
        controller.enemyAnimator.animaZombie.SetBool("Patrol", false);

    }
}
