/*
 * Each call points the nav agent at the chase target's current position, so the path follows a
 * moving target; with no target or a disabled agent, nothing happens.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Chase", menuName = "Scriptable Objects/Actions/Chase/New Chase Action")]
public class ChaseActionEnemy : EnemyAction
{
    public override void Act(StateControlEnemy controller)
    {
        Chase(controller);
    }

    void Chase(StateControlEnemy controller)
    {
        if (controller.chaseTarget != null)
        {

            if (controller.agent.enabled)
                controller.agent.destination = controller.chaseTarget.position;
        }
    }
}
