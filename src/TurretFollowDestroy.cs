/*
 * On each enable, finds a "ZombieTag" collider within rangeFoV on the "ElementesDetect" layer and
 * steers the NavMeshAgent toward it every frame until disabled. The target is picked once per
 * enable.
 */
using UnityEngine;

public class TurretFollowDestroy : MonoBehaviour
{
    public UnityEngine.AI.NavMeshAgent agent;
    public float rangeFoV;
    Transform targetEnemy;

    private bool followTarget;

    //OverlapSphere
    Collider[] playerDetect;
    LayerMask mask;

    private void OnEnable()
    {
        FindEnemy();
    }

    private void OnDisable()
    {
        followTarget = false;
    }

    void Update()
    {
        if (followTarget)
        {
            FollowTarget();
        }
    }
    #region Detect Enemy
    void FindEnemy()
    {
        //Setup layer
        mask = 1 << LayerMask.NameToLayer("ElementesDetect");

        //Create the Overlap Sphere
        playerDetect = Physics.OverlapSphere(transform.position, rangeFoV, mask);

        // Later matches overwrite earlier ones, so the last zombie in the overlap results becomes
        // the target.
        foreach (var player in playerDetect)
        {
            if (player.tag == "ZombieTag")
            {
                targetEnemy = player.transform;
                followTarget = true;
            }
        }
    }
    #endregion

    #region Follow Zombie
    void FollowTarget()
    {
        // The destination is reset every frame so the agent tracks a moving target.
        agent.destination = targetEnemy.position;
    }
    #endregion
}
