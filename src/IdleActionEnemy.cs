/*
 * While idle, sets stateTimeElapsed back to 0 each time the idleSoundTime check passes, and
 * changes nothing else.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Idle", menuName = "Scriptable Objects/Actions/Idle/New Idle Action")]
public class IdleActionEnemy : EnemyAction
{
    public override void Act(StateControlEnemy controller)
    {
        Idle(controller);
    }

    void Idle(StateControlEnemy controller)
    {
        if (controller.CheckifCountDownElapsed(controller.enemyStats.idleSoundTime))
        {
            controller.stateTimeElapsed = 0f;
        }
    }

}
