/*
 * Bot action that chases controller.targetEnemy: while a target exists it sets an animation state
 * and, if the NavMesh agent is enabled, restarts the agent and repaths it to the target's current
 * position on every Act call.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BotFollow", menuName = "ScriptableObject/Bot/Action/BotFollow", order = 1)]
public class BotFollowAction : BotAction
{

    public override void Act(BotControl controller)
    {
        Follow(controller);
    }

    private void Follow(BotControl controller)
    {

        if (controller.targetEnemy != null)
        {
            controller.charControler.charView.ControlAnimation(0, new Vector2(1, 1), 0f, 0f);

            if (controller.charControler.agent.enabled == true)
            {
                controller.charControler.agent.isStopped = false;
                controller.charControler.agent.SetDestination(controller.targetEnemy.position);
            }
        }

        
    }

}
