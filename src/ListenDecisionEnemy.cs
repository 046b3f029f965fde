/*
 * Hears players within lookEarRange of the eye. The closest Player-tagged one becomes chase and
 * enemy target, its position becomes misteryTarget, mystery is set and the agent resumes. The
 * result is false in every case, so the effect comes only through these controller fields, such as
 * mystery, which BackToPatrolDecisionEnemy reads.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ListenDecision", menuName = "Scriptable Objects/Decisions/Listen/New Listen Decision")]
public class ListenDecisionEnemy : DecisionEnemy
{
    private Collider[] playerDetect;
    LayerMask mask;
    public Color rayColorListen;

    public override bool Decide(StateControlEnemy controller)
    {
        bool listen = Listen(controller);
        return listen;
    }

    bool Listen(StateControlEnemy controller)
    {
        // The mask is rebuilt from the Player layer on each call; the sphere is centred on the
        // eye, but distances below are measured from the enemy's transform.
        mask = 1 << LayerMask.NameToLayer("Player");
        playerDetect = Physics.OverlapSphere(controller.eye.position, controller.enemyStats.lookEarRange, mask);
        float closestDis = Mathf.Infinity;
        Vector3 position = controller.transform.position;
        foreach (Collider detected in playerDetect)
        {
            Vector3 offset = detected.transform.position - position;
            float distanceSqr = offset.sqrMagnitude;
            if (distanceSqr < closestDis && detected.CompareTag("Player"))
            {
                // A stealthed player that is the closest so far ends the search at once, keeping
                // any target set by an earlier collider in this loop.
                if (detected.transform.GetComponent<CharModel>().IsBuffStealth)
                    return false;

                controller.chaseTarget = detected.transform;
                controller.enemyTarget = detected.transform;
                controller.charControler = controller.chaseTarget.GetComponent<CharControler>();
                controller.mystery = true;
                controller.misteryTarget = new Vector3(detected.transform.position.x, detected.transform.position.y, detected.transform.position.z);
                closestDis = distanceSqr;
                if (controller.agent.enabled)
                {
                    controller.agent.isStopped = false;
                }
            }
        }
        return false;
    }
    void SetUpAnimation(StateControlEnemy controller)
    {
        controller.enemyAnimator.animaZombie.SetBool("Listen", false);

        controller.enemyAnimator.animaZombie.SetBool("Investigate", true);
        controller.enemyAnimator.animaZombie.SetBool("Patrol", false);
        controller.enemyAnimator.animaZombie.SetBool("Idle", false);
        controller.enemyAnimator.animaZombie.SetBool("NotFound", false);
    }
}
