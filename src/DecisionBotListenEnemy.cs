/*
 * Makes a Zombie-tagged collider on the Enemies layer, within the full rangeFoV, the bot's target.
 * It wires the target into CharModel, BotControl and CharPhysics and turns shooting on. It answers
 * false while zombieView is already true, so one target is kept until that flag is cleared
 * elsewhere.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BotListenEnemy", menuName = "ScriptableObject/Bot/Decision/BotListenEnemy", order = 1)]
public class DecisionBotListenEnemy : DecisionBot
{
    /// <summary>
    /// Scratch fields on the shared asset, rewritten on every call.
    /// </summary>
    private Collider[] playerDetect;
    private LayerMask mask;

    public override bool Decide(BotControl controller)
    {
        bool seeEnemy = Listen(controller);
        return seeEnemy;
    }

    private bool Listen(BotControl controller)
    {
        mask = 1 << LayerMask.NameToLayer("Enemies");

        playerDetect = Physics.OverlapSphere(controller.transform.position, controller.charControler.charPhysics.rangeFoV, mask);
        float distance = Mathf.Infinity;
        Vector3 ownPos = controller.transform.position;

        // distance starts at infinity and is lowered only when a target is taken, which returns at
        // once. The first Zombie-tagged collider in OverlapSphere's order therefore wins.
        foreach (var loopScan in playerDetect)
        {
            Vector3 diff = loopScan.transform.position - ownPos;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                if (loopScan.CompareTag("Zombie") && controller.zombieView == false)
                {
                    controller.ResetAllSelect();
                    distance = curDistance;
                    controller.charControler.charModel.targetedEnemy = loopScan.transform;
                    controller.targetEnemy = loopScan.transform;
                    controller.enemyHealth = loopScan.gameObject.GetComponent<Health>();
                    controller.charControler.charModel.lookEnemy = true;

                    // stateControlEnemyNormal is updated only when the target has a
                    // StateControlEnemy in its parents; otherwise it keeps its earlier value.
                    if (controller.charControler.charModel.targetedEnemy.GetComponentInParent<StateControlEnemy>() != null)
                    {
                        controller.charControler.charPhysics.stateControlEnemyNormal = controller.charControler.charModel.targetedEnemy.GetComponentInParent<StateControlEnemy>();
                    }



                    controller.dist = Vector3.Distance(controller.charControler.charModel.targetedEnemy.position, controller.transform.position);
                    controller.charControler.lockTargetShooting = true;
                    controller.stateTimeElapsed = 0;
                    controller.onShot = true;

                    controller.zombieView = true;
                    return true;
                }

            }
        }

        return false;
    }
}
