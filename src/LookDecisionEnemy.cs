/*
 * Sees players within lookRange of the enemy. The first Player-tagged, non-stealthed collider in
 * the overlap result, not the nearest, becomes chase, enemy and mystery target. dist is then
 * stored, the agent resumes, and true is returned; false means no collider qualified.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Look", menuName = "Scriptable Objects/Decisions/Look/New Look Decision")]
public class LookDecisionEnemy : DecisionEnemy
{

    private Collider[] playerDetect;
    public LayerMask mask;
    public float FoV;

    public override bool Decide(StateControlEnemy controller)
    {
        bool look = Look(controller);
        return look;
    }

    bool Look(StateControlEnemy controller)
    {
        playerDetect = Physics.OverlapSphere(controller.transform.position, controller.enemyStats.lookRange, mask);
        foreach (Collider detected in playerDetect)
        {
            if (detected.CompareTag("Player"))
            {
                // A stealthed player is skipped, so another player in range can still be seen.
                if (detected.transform.GetComponent<CharModel>().IsBuffStealth)
                    continue;
                controller.chaseTarget = detected.transform;
                controller.enemyTarget = detected.transform;
                controller.misteryTarget = new Vector3(detected.transform.position.x, detected.transform.position.y, detected.transform.position.z);
                controller.charControler = controller.chaseTarget.GetComponent<CharControler>();
                // dist here is measured from the enemy's transform, while the attack actions that
                // compute it use the eye; AttackActionEnemy reads this value unchanged.
                controller.dist = Vector3.Distance(controller.chaseTarget.position, controller.transform.position);
                if (controller.agent.enabled)
                {
                    controller.agent.isStopped = false;
                }
                return true;
            }
        }
        return false;
    }
}
