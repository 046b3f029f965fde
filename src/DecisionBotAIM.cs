/*
 * Casts a ray from the bot's eye toward its targeted enemy. With invert off, it decides whether
 * the bot has the target in sight; with invert on, whether it has lost it. Both modes write
 * controller.dist and set the movement and shooting flags when they answer true.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BotAim", menuName = "ScriptableObject/Bot/Decision/BotAim", order = 1)]
public class DecisionBotAIM : DecisionBot
{

    /// <summary>
    /// Lives on the shared asset, so every bot using it writes it; it is overwritten right before
    /// being returned.
    /// </summary>
    private bool targetAIM;
    public bool invert;

    public override bool Decide(BotControl controller)
    {
        targetAIM = AIM(controller);
        return targetAIM;
    }

    private bool AIM(BotControl controller)
    {
        if (controller.charControler.charModel.targetedEnemy != null)
        {
            controller.dist = Vector3.Distance(controller.charControler.charModel.targetedEnemy.position, controller.transform.position);

            RaycastHit hit;

            // The ray is capped at 30 units; if it hits nothing, both modes answer false.
            if (Physics.Raycast(
                controller.eyeRef.position,
                controller.charControler.charModel.targetedEnemy.position - controller.eyeRef.position,
                out hit
                , 30
                ))
            {
                if (invert == false)
                {


                    // True when the ray hits the Player layer and the target is nearer than
                    // rangeFoV / 1.5 or within one unit; with rangeFoV 15 that limit is 10.
                    if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Player") && controller.dist < controller.charControler.charPhysics.rangeFoV / 1.5f ||
                        hit.collider.gameObject.layer == LayerMask.NameToLayer("Player") && controller.dist < 1)
                    {
                        controller.onMove = true;

                        return true;
                    }

                }

                if (invert == true)
                {

                    // A blocked line of sight counts as lost once the delay has passed. Clearing
                    // heroView lets DecisionBotListenPlayer choose a target again.
                    if ((hit.collider.gameObject.layer == LayerMask.NameToLayer("CanHide")
                       || hit.collider.gameObject.layer == LayerMask.NameToLayer("Default")
                       || hit.collider.gameObject.layer == LayerMask.NameToLayer("ElementesDetect"))
                       && controller.CheckifCountDownElapsed(controller.currentDelay))
                    {
                        controller.onShot = false;
                        controller.onMove = true;
                        controller.StopAngle();
                        controller.heroView = false;
                        return true;
                    }

                    // Being beyond the full rangeFoV also counts as lost, without waiting for the
                    // delay, and draws a fresh patrol waypoint; this check runs only when the ray
                    // hit something.
                    if (controller.dist > controller.charControler.charPhysics.rangeFoV)
                    {
                        controller.onShot = false;
                        controller.onMove = true;
                        controller.StopAngle();
                        controller.nextWayPoint = Random.Range(0, controller.wayPointList.Count);
                        controller.heroView = false;
                        return true;
                    }

                }
            }

            return false;


        }

        return false;
    }
}
