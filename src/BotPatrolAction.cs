/*
 * Bot action that moves between random waypoints from controller.wayPointList. The onMove flag
 * decides whether the agent heads to the current waypoint or halts. A new random index is drawn
 * when the agent arrives, or when it is nearly still after the delay.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BotPatrol", menuName = "ScriptableObject/Bot/Action/BotPatrol", order = 1)]
public class BotPatrolAction : BotAction
{

    public override void Act(BotControl controller)
    {
        Patrol(controller);
    }

    private void Patrol(BotControl controller)
    {
        
            try
            {

                if (controller.onMove)
                {


                    if (controller.charControler.agent.enabled == true)
                    {
                        controller.charControler.agent.destination = controller.wayPointList[controller.nextWayPoint].position;
                        controller.charControler.agent.isStopped = false;
                    }

                }
                else
                {
                    if (controller.charControler.agent.enabled == true)
                    {
                        controller.charControler.agent.isStopped = true;
                    }
                    
                }

            }
            catch (System.Exception)
            {
                // Any exception in the block, such as nextWayPoint pointing past the end after
                // waypoints were removed, rebuilds the list through SetupAI and draws a fresh
                // index within the new Count.
                controller.wayPointList.Clear();
                controller.SetupAI();
                controller.nextWayPoint = Random.Range(0, controller.wayPointList.Count);
            }
        
        // The agent counts as arrived within stoppingDistance plus one unit while no path is
        // pending; with stoppingDistance 0.5 that means within 1.5 units. The new draw may repeat
        // the same index.
        if (controller.charControler.agent.enabled == true && controller.charControler.agent != null && controller.charControler.agent.remainingDistance <= controller.charControler.agent.stoppingDistance + 1f &&
            !controller.charControler.agent.pathPending)
        {
            controller.nextWayPoint = Random.Range(0, controller.wayPointList.Count);

        }


        // Picks a new waypoint when the bot is barely moving and the controller's countdown has
        // elapsed.
        if (controller.speed < 0.1f && controller.CheckifCountDownElapsed(controller.currentDelay))
        {
            controller.nextWayPoint = Random.Range(0, controller.wayPointList.Count);

        }
    }
}
