/*
 * Picks the nearest Player-tagged collider within lookEyeRange of the enemy and makes it the
 * chase, enemy and mystery target and charControler; if nothing is found, the previous targets
 * stay.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FindHero", menuName = "Scriptable Objects/Actions/FindHero/New FindHero Action")]
public class FindHero : EnemyAction
{
    private Collider[] playerDetect;
    public LayerMask mask;

    public override void Act(StateControlEnemy controller)
    {
        SearchHero(controller);
    }
    private void SearchHero(StateControlEnemy controller)
    {

        playerDetect = Physics.OverlapSphere(controller.transform.position, controller.enemyStats.lookEyeRange, mask);
        float closestDis = Mathf.Infinity;
        Vector3 position = controller.transform.position;
        foreach (Collider detected in playerDetect)
        {
            Vector3 offset = detected.transform.position - position;
            // Squared distances keep the same order as real ones without a square root; with
            // players at 3 and 4 units, 9 beats 16, so the first wins.
            float distanceSqr = offset.sqrMagnitude;
            if (distanceSqr < closestDis && detected.CompareTag("Player"))
            {
                controller.charControler = detected.transform.GetComponent<CharControler>();
                controller.chaseTarget = detected.transform;
                controller.enemyTarget = detected.transform;
                controller.misteryTarget = new Vector3(detected.transform.position.x, detected.transform.position.y, detected.transform.position.z);
                closestDis = distanceSqr;

            }
        }

    }


}
