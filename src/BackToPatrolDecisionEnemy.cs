/*
 * Returns true once the controller's mystery flag is cleared, as InvestigateActionEnemy does on
 * arrival. It also resets firtContact so the next attack sequence starts with a fresh first
 * contact.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BackToPatrol", menuName = "Scriptable Objects/Decisions/BackToPatrol/New BackToPatrol Decision")]
public class BackToPatrolDecisionEnemy : DecisionEnemy
{
    public override bool Decide(StateControlEnemy controller)
    {
        bool backToPatrol = BackToPatrol(controller);
        return backToPatrol;
    }

    bool BackToPatrol(StateControlEnemy controller)
    {
        if(!controller.mystery)
        {
            controller.firtContact = 0;
            return true;
        }
        return false;
    }

}
