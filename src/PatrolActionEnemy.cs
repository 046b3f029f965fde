/*
 * Moves the agent between random waypoints. On arrival it rolls the next index and, unless
 * stayInPatrol is set, rolls idleOrPatrol for GoToIdle. It also resets stateTimeElapsed on each
 * idleSoundTime pass, as IdleActionEnemy does.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Patrol", menuName = "Scriptable Objects/Actions/Patrol/New Patrol Action")]
public class PatrolActionEnemy : EnemyAction
{
    public bool stayInPatrol;

    public override void Act(StateControlEnemy controller)
    {
        Patrol(controller);
    }

    void Patrol(StateControlEnemy controller)
    {
        if (controller.agent.enabled)
        {
            if (controller.wayPointList[controller.nextWayPoint] != null)
            {
                controller.agent.destination = controller.wayPointList[controller.nextWayPoint].position;
            }
            else
            {
                // A null waypoint sets no destination; the next call tries another random index.
                controller.nextWayPoint = Random.Range(0, controller.wayPointList.Count);
            }
            // Arrival allows one unit beyond stoppingDistance; with stoppingDistance 0.5, anything
            // within 1.5 counts.
            if (controller.agent.remainingDistance <= controller.agent.stoppingDistance + 1f && !controller.agent.pathPending)
            {
                controller.nextWayPoint = Random.Range(0, controller.wayPointList.Count);
                if (!stayInPatrol)
                {
                    if (controller.wayPointList.Count > 1)
                    {
                        // Range(0, 10) yields 0 to 9, so only a roll of 1 leads GoToIdle to return
                        // true.
                        controller.idleOrPatrol = Random.Range(0, 10);
                    }

                    else
                    {
                        controller.idleOrPatrol = 1;
                    }
                }

            }
        }
        if (controller.CheckifCountDownElapsed(controller.enemyStats.idleSoundTime))
        {
            controller.stateTimeElapsed = 0f;

        }

    }
}
