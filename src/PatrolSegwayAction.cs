/*
 * Sends the agent toward the current waypoint plus a random offset, recomputed every frame. When
 * the agent is nearly there, it picks a random next waypoint, which may be the same one again.
 */
using UnityEngine;


public class PatrolSegwayAction : EnemyAction
{
	
    public override void Act(StateControlEnemy controller)
    {
        Patrol(controller);
    }

    void Patrol(StateControlEnemy controller)
    {
        // The offset ranges up to the current distance to the waypoint. With a distance of 10 and
        // a roll of 4, the destination shifts by (+4, 0, +4).
        var wayPointRange = Random.Range(0, Vector3.Distance(controller.transform.position, controller.wayPointList[controller.nextWayPoint].position));
        var wayRange = new Vector3(wayPointRange, 0, wayPointRange);
        controller.agent.destination = controller.wayPointList[controller.nextWayPoint].position + wayRange;

        // Checking pathPending prevents a stale remainingDistance from triggering a waypoint
        // switch early.
        if (controller.agent.remainingDistance <= controller.agent.stoppingDistance + 1 && !controller.agent.pathPending)
        {
            controller.nextWayPoint = Random.Range(0, controller.wayPointList.Count);
        }
    }

}
