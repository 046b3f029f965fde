/*
 * Reports the bot's target as killed once its Health hp falls below 1, and at that point clears
 * the selection, the shooting flag and the aim angle; without an enemyHealth it answers false.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BotKill", menuName = "ScriptableObject/Bot/Decision/BotKill", order = 1)]
public class DecisionBotKill : DecisionBot
{

    public override bool Decide(BotControl controller)
    {
        bool killEnemy = KillEnemy(controller);
        return killEnemy;
    }

    private bool KillEnemy(BotControl controller)
    {
        if (controller.enemyHealth != null)
        {
            if (controller.enemyHealth.hp < 1)
            {
                controller.onShot = false;
                controller.ResetAllSelect();
                controller.StopAngle();
                return true;
            }
        }

        return false;
    }
}
