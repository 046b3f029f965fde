/*
 * Waits timeAnimation on the second countdown, then returns true on every call. It also restores
 * avoidancePriority to currentPriority after the attack actions lowered it to 1. playerFound lives
 * on the asset and is shared by every controller using it. False clears mystery and true sets it,
 * and BackToPatrolDecisionEnemy then reads that flag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NotFound", menuName = "Scriptable Objects/Decisions/NotFound/New NotFound Decision")]
public class PlayerNotFound : DecisionEnemy
{
    public float timeAnimation;
    public bool playerFound;

    public override bool Decide(StateControlEnemy controller)
    {
        return NotFound(controller);
    }

    bool NotFound(StateControlEnemy controller)
    {
        if (controller.CheckifCountDownElapsed2(timeAnimation))
        {
            if (!playerFound)
            {
                controller.mystery = false;
                controller.agent.avoidancePriority = controller.currentPriority;
                return true;
            }
            controller.mystery = true;
            controller.agent.avoidancePriority = controller.currentPriority;
            return true;

        }
        else
        {
            return false;
        }
    }
    void View(StateControlEnemy controller)
    {
        if (controller.chaseTarget == null)
        {
            return;
        }

        float dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);
        if (dist < controller.enemyStats.lookRange + 2)
        {
            controller.stateTimeElapsed2 = timeAnimation;
        }
    }

}
