/*
 * Bot action that calls the character's fire handlers directly: it starts fire while
 * controller.targetEnemy is set and stops it otherwise, passing default Rewired event data in
 * place of player input.
 */
using UnityEngine;
using Rewired;

[CreateAssetMenu(fileName = "BotShot", menuName = "ScriptableObject/Bot/Action/BotShot", order = 1)]
public class BotShotAction : BotAction
{

    public override void Act(BotControl controller)
    {
        Shot(controller);
    }

    private void Shot(BotControl controller)
    {
        if (controller.targetEnemy == null)
        {
            controller.charControler.OnFireStopped(new InputActionEventData());
        }
        else
        {
            controller.charControler.FireChar(new InputActionEventData());
        }
    }
}
