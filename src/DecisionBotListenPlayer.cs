/*
 * Makes an opposing-team character on the Player layer, within rangeFoV / 1.5, the bot's target,
 * filling the same target fields as the enemy listener. Stealthed characters are taken only when
 * close. It answers false while heroView is true; DecisionBotAIM clears that flag when sight is
 * lost.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "BotListenPlayer", menuName = "ScriptableObject/Bot/Decision/BotListenPlayer", order = 1)]
public class DecisionBotListenPlayer : DecisionBot
{
    /// <summary>
    /// Scratch fields on the shared asset, rewritten on every call.
    /// </summary>
    private bool targetVisible = false;
    private Collider[] playerDetect;
    private LayerMask mask;


    public override bool Decide(BotControl controller)
    {
        targetVisible = Listen(controller);
        return targetVisible;
    }

    private bool Listen(BotControl controller)
    {
        mask = 1 << LayerMask.NameToLayer("Player");

        playerDetect = Physics.OverlapSphere(controller.transform.position, controller.charControler.charPhysics.rangeFoV / 1.5f, mask);
        float distance = Mathf.Infinity;
        Vector3 ownPos = controller.transform.position;

        foreach (var loopScan in playerDetect)
        {
            Vector3 diff = loopScan.transform.position - ownPos;
            float curDistance = diff.sqrMagnitude;
            // distance is lowered only for stealthed players who are passed over. A later
            // stealthed player farther than that one is skipped, while any non-stealthed player
            // still passes.
            if (curDistance < distance)
            {
                // Each collider found must carry a CharModel, whose team is compared with the
                // bot's own.
                if (loopScan.CompareTag("Player") && controller.heroView == false
                    && loopScan.gameObject.GetComponent<CharModel>().team != controller.charControler.charModel.team)
                {
                    // These two steps run for every qualifying enemy, including a stealthed one
                    // that is then passed over.
                    controller.ResetAllSelect();
                    controller.targetModel = loopScan.gameObject.GetComponent<CharModel>();

                    if (controller.targetModel.IsStealth == false)
                    {
                        controller.StopAngle();
                        controller.charControler.charModel.targetedEnemy = loopScan.transform;
                        controller.charControler.charModel.lookEnemy = true;
                        controller.enemyHealth = loopScan.gameObject.GetComponent<Health>();
                        controller.targetEnemy = loopScan.transform;
                        controller.dist = Vector3.Distance(controller.charControler.charModel.targetedEnemy.position, controller.transform.position);
                        controller.charControler.lockTargetShooting = true;
                        controller.heroView = true;
                        return true;
                    }
                    else
                    {
                        // curDistance is squared, so under 10 means within about 3.16 units. A
                        // stealthed player at 3 units (9) is taken; one at 4 units (16) is not.
                        if (controller.targetModel.IsStealth == true && curDistance < 10)
                        {
                            controller.StopAngle();
                            controller.charControler.charModel.targetedEnemy = loopScan.transform;
                            controller.charControler.charModel.lookEnemy = true;
                            controller.enemyHealth = loopScan.gameObject.GetComponent<Health>();
                            controller.targetEnemy = loopScan.transform;
                            controller.dist = Vector3.Distance(controller.charControler.charModel.targetedEnemy.position, controller.transform.position);
                            controller.charControler.lockTargetShooting = true;
                            controller.heroView = true;
                            return true;
                        }
                        else
                        {
                            distance = curDistance;
                        }
                    }

                }

            }
        }

        return false;
    }
}
