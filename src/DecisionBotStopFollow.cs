/*
 * Decides when the bot should stop following. With no target, it answers true once the delay
 * elapses. With a target beyond rangeFoV + 3 (15 for rangeFoV 12), it clears the selection, stops
 * fire and aim, and answers true after the delay.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BotStopFollow", menuName = "ScriptableObject/Bot/Decision/BotStopFollow", order = 1)]
public class DecisionBotStopFollow : DecisionBot
{
    public override bool Decide(BotControl controller)
    {
        bool see = See(controller);
        return see;
    }

    private bool See(BotControl controller)
    {
        if (controller.targetEnemy != null)
        {
            controller.dist = Vector3.Distance(controller.targetEnemy.position, controller.transform.position);

            if (controller.dist > controller.charControler.charPhysics.rangeFoV + 3)
            {
                controller.ResetAllSelect();
                controller.charControler.OnFireStopped(new Rewired.InputActionEventData());
                controller.StopAngle();

                // The cleanup above runs on every call while the target is out of range, even
                // before the countdown lets this return true.
                if (controller.CheckifCountDownElapsed(controller.currentDelay))
                {                                       
                    return true;
                }
            }
        }
        else
        {
            if (controller.CheckifCountDownElapsed(controller.currentDelay))
            {                
                return true;
            }
        }
        
        return false;
    }
}
