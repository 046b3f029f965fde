/*
 * Walks the agent to misteryTarget and clears mystery on arrival, which lets
 * BackToPatrolDecisionEnemy return true.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Investigate", menuName = "Scriptable Objects/Actions/Investigate/New Investigate Action")]
public class InvestigateActionEnemy : EnemyAction
{
    public override void Act(StateControlEnemy controller)
    {
        Investigate(controller);
    }

    void Investigate(StateControlEnemy controller)
    {
        if (controller.agent.enabled)
        {
            controller.agent.destination = controller.misteryTarget;
            // pathPending is checked because remainingDistance is not valid until the new path has
            // been computed.
            if (controller.agent.remainingDistance <= controller.agent.stoppingDistance && !controller.agent.pathPending)
            {
                controller.mystery = false;
            }
        }

    }
}
