/*
 * Reports true once the analyze dash has finished and sets the animator's Recovery bool at that
 * moment.
 */
using UnityEngine;

public class AnalyzeDecision : DecisionEnemy
{

	public override bool Decide(StateControlEnemy controller)
	{
        bool Analyzed = controller.dash;

        if (Analyzed)
        {
            controller.enemyAnimator.animaZombie.SetBool("Recovery", true);
        }

        return Analyzed;
	}
}
