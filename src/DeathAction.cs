/*
 * Finishes an enemy's death once deathTime has elapsed and controller.death is set. It runs at
 * most one death effect, chosen by the asset's flags in the order worms, explosion, vomiting, and
 * releases the held target if holding. It then clears death so the block runs once, and removes
 * the enemy. The asset is shared, so obj and objOn are written by every controller that uses it.
 */
using UnityEngine;
using Ez.Pooly;

[CreateAssetMenu(fileName = "DeathActions", menuName = "Scriptable Objects/Actions/Death/New Death Action")]
public class DeathAction : EnemyAction
{
    public bool onFatWorm;
    public bool onFatExplode;
    public bool onVomiting;
    public AudioClip audioDeath;
    Transform obj;
    GameObject objOn;

    public override void Act(StateControlEnemy controller)
    {
        Death(controller);
    }

    void Death(StateControlEnemy controller)
    {
        if (controller.CheckifCountDownElapsed(controller.enemyStats.deathTime) && controller.death)
        {
            if (onFatWorm)
                DeathFat(controller);
            else if (onFatExplode)
            {
                DeathFatExplode(controller);
            }
            else if (onVomiting)
            {
                DeathFatVomiting(controller);
            }
            if(controller.holding)
                DeathHolding(controller);
            controller.death = false;
            if (PhotonNetwork.offlineMode)
            {
                // Offline the enemy goes back to the Pooly pool; online its Photon view's object
                // is destroyed over the network.
                Pooly.Despawn(controller.transform);
            }
            else
            {
                PhotonNetwork.Destroy(controller.photonView);
            }


        }
    }

    void DeathFat(StateControlEnemy controller)
    {
        // Three worms spawn at the body, each aimed at enemyTarget, followed by a fat explosion
        // effect at smokeDeathPivot.
        obj = Pooly.Spawn("Worm", controller.transform.position, Quaternion.identity);
        obj.GetComponent<WormControl>().playerPosition = controller.enemyTarget;
        obj = Pooly.Spawn("Worm", controller.transform.position, Quaternion.identity);
        obj.GetComponent<WormControl>().playerPosition = controller.enemyTarget;
        obj = Pooly.Spawn("Worm", controller.transform.position, Quaternion.identity);
        obj.GetComponent<WormControl>().playerPosition = controller.enemyTarget;
        Pooly.Spawn("ExplosionZombieFat", controller.smokeDeathPivot.position, Quaternion.identity);
    }

    [PunRPC]
    void RPCDeathFat()
    {
    }

    void DeathFatVomiting(StateControlEnemy controller)
    {
        Pooly.Spawn("ExplosionZombieFat", controller.smokeDeathPivot.position, Quaternion.identity);
        if (controller.chaseTarget != null)
            controller.chaseTarget.GetComponent<BuffControl>().DestroyBuffByID(13);
    }

    void DeathFatExplode(StateControlEnemy controller)
    {
        Pooly.Spawn("FX_explosion_bigFatExplosion", controller.transform.position, Quaternion.identity);
    }

    void DeathHolding(StateControlEnemy controller)
    {
        // Needs chaseTarget set; raises its zombieHolding by 0.1 and detaches this enemy from its
        // parent.
        controller.chaseTarget.transform.GetComponent<CharModel>().zombieHolding += 0.1f;
        controller.transform.parent = null;
    }
}
