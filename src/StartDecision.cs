/*
 * Picks the starting behaviour from whichStartedState: 1 sets the Patrol animator bool and returns
 * true, and any other value sets Idle and returns false. The bool is set on every call, whichever
 * result is returned.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StartDecision", menuName = "Scriptable Objects/Decisions/StartDecision/New StartDecision Decision")]
public class StartDecision : DecisionEnemy
{
    public override bool Decide(StateControlEnemy controller)
    {
        bool startState = StartState(controller);
        return startState;
    }

    bool StartState(StateControlEnemy controller)
    {
        if (controller.whichStartedState == 1)
        {
            controller.enemyAnimator.animaZombie.SetBool("Patrol", true);
            return true;
        }
        else
        {
            controller.enemyAnimator.animaZombie.SetBool("Idle", true);
            return false;

        }

    }
}
