/*
 * Decides the chase is lost, returning true when the target is gone, out of range long enough, or
 * stealthed. A wall hit halves the distance limit and shortens the wait to 1 second. With
 * lookRange 10 and no wall, the target must stay beyond 10 for serchingTime; with a wall, beyond 5
 * for 1 second.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SearchFail", menuName = "Scriptable Objects/Decisions/SearchFail/New SearchFail Decision")]
public class ChaseFailedDecision : DecisionEnemy
{
    private float dist;
    public override bool Decide(StateControlEnemy controller)
    {
        bool searchFail = Search(controller);
        return searchFail;
    }

    bool Search(StateControlEnemy controller)
    {
        try
        {
            // Any exception here, such as a missing target, counts as lost: firtContact resets,
            // the agent resumes and true is returned.
            dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);
        }
        catch (System.Exception)
        {
            controller.firtContact = 0;
            controller.agent.isStopped = false;
            return true;
        }

        if (dist > controller.enemyStats.lookRange && !controller.wallHit)
        {
            if (controller.CheckifCountDownElapsed(controller.enemyStats.serchingTime))
            {
                controller.firtContact = 0;
                return true;
            }
        }
        else if (dist > controller.enemyStats.lookRange / 2 && controller.wallHit)
        {
            if (controller.CheckifCountDownElapsed(1f))
            {
                controller.firtContact = 0;
                return true;
            }
        }
        else
        {
            controller.stateTimeElapsed = 0;
        }
        // Stealth overrides range, so a stealthed target counts as lost even when it is close.
        if (controller.chaseTarget != null && controller.chaseTarget.GetComponent<CharModel>().IsBuffStealth)
        {
            return true;
        }
        return false;
    }
}
