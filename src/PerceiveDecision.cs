/*
 * Tests the target's distance from the eye. With closeOrFar set, it is true within lookRange.
 * Otherwise it is true at or beyond lookEarRange.
 */
using UnityEngine;

public class PerceiveDecision : DecisionEnemy
{

	public bool closeOrFar;

    public override bool Decide(StateControlEnemy controller)
    {
        bool targetDetected = Perceive(controller);

        return targetDetected;



    }

    bool Perceive(StateControlEnemy controller)
    {
        var distance = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);

        if (closeOrFar)
        {
            if (distance <= controller.enemyStats.lookRange)
            {

                return true;
            }
        }
        else if (distance >= controller.enemyStats.lookEarRange)
        {

            return true;
        }

        return false;

    }


}
