/*
 * When the target is within lookEyeRange of the eye, the enemy latches onto the target's
 * zombieAnchor. It is parented to the target and its agent is stopped and disabled. It is placed
 * at the anchor with a small random offset, and 0.1 is subtracted from the target's zombieHolding.
 * Then holding is set and the method returns true.
 */
using UnityEngine;

public class HoldDecision : DecisionEnemy
{
    public float dist;

	public override bool Decide(StateControlEnemy controller)
	{
		bool holded = Hold (controller);
		return holded;
	}

    bool Hold(StateControlEnemy controller)
    {
        dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);

        if (dist <= controller.enemyStats.lookEyeRange)
        {
            // The same offset is applied to x and y, so 0.3 shifts both by 0.3, while z keeps the
            // anchor's value.
            float offset = Random.Range(-0.5f, 0.5f);

            Vector3 holdPosition = new Vector3
                ( controller.chaseTarget.transform.GetComponent<CharControler>().zombieAnchor.position.x + offset,
                  controller.chaseTarget.transform.GetComponent<CharControler>().zombieAnchor.position.y + offset,
                  controller.chaseTarget.transform.GetComponent<CharControler>().zombieAnchor.position.z);


            // Parenting makes the enemy move along with the target while it holds on.
            controller.transform.parent = controller.chaseTarget.transform;
            controller.agent.speed = 0;

            // The agent is disabled so that the transform can be placed freely off its navigation
            // path.
            controller.agent.enabled = false;
            controller.chaseTarget.transform.GetComponent<CharModel>().zombieHolding -= 0.1f;

            controller.transform.position = holdPosition;

            controller.holding = true;
            return true;
        }

        return false;

        
    }

}
