/*
 * Returns true once the controller's health is at or below 0, so a hit that drives hp negative
 * still counts as death.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Death", menuName = "Scriptable Objects/Decisions/Death/New Death Decision")]
public class DeathDecision : DecisionEnemy
{
    public override bool Decide(StateControlEnemy controller)
    {
        bool death = DeadOrAlive(controller);
        return death;
    }

    bool DeadOrAlive(StateControlEnemy controller)
    {
        if(controller.health.hp <= 0)
        {
            return true;
        }
        return false;
    }
}
