/*
 * Releases the hold once holdingTime has passed. It unparents the enemy, re-enables the agent,
 * restores its speed, clears the first animator bool and clears holding. It returns true only one
 * second later, when it also adds back the 0.1 zombieHolding that HoldDecision took.
 */
using UnityEngine;

public class HoldingDecision : DecisionEnemy
{
    public float holdingTime;

	public override bool Decide(StateControlEnemy controller)
	{
		bool holding = Holding (controller);
		return holding;
	}

    bool Holding(StateControlEnemy controller)
    {
        // The release steps repeat every frame between holdingTime and holdingTime + 1. For
        // example, with holdingTime 2 the release starts at 2 and the decision passes at 3.
        if (controller.CheckifCountDownElapsed(holdingTime))
        {
            

            controller.transform.parent = null;
            controller.agent.enabled = true;
            controller.agent.speed = controller.currentSpeed;
            controller.enemyAnimator.animaZombie.SetBool(controller.enemyAnimator.animationParametersBools[0], false);

            controller.holding = false;

            if (controller.CheckifCountDownElapsed(holdingTime + 1.0f))
            {
                controller.chaseTarget.transform.GetComponent<CharModel>().zombieHolding += 0.1f;
                return true;
            }
        }

        return false;
    }
}
