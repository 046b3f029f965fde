/*
 * Chases the target at a multiplied speed. Within 2 units it sets hp to 0, spawns two pooled
 * explosion effects, despawns its own transform and calls Death.
 */
using UnityEngine;


public class ChaseKamikazeAction : EnemyAction
{

    public float multiplySpeed;

    public override void Act(StateControlEnemy controller)
    {
        AttackKamikaze(controller);
    }

    void AttackKamikaze(StateControlEnemy controller)
    {
        var distance = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);

        // For example, currentSpeed 3 with multiplySpeed 2 gives an agent speed of 6.
        controller.agent.speed = controller.currentSpeed * multiplySpeed;
        controller.agent.destination = controller.chaseTarget.position;

        if (distance < 2)
        {
            controller.health.hp = 0;
            Ez.Pooly.Pooly.Spawn("ExplosionZombieDeath", controller.transform.position, Quaternion.identity);
            Ez.Pooly.Pooly.Spawn("Explosion", controller.transform.position, Quaternion.identity);
            controller.death = false;
            Ez.Pooly.Pooly.Despawn(controller.transform);

            controller.Death();
        }
    }

}
