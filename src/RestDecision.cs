/*
 * Keeps the enemy still while it rests. A player within 3 units of the eye queues an area attack.
 * Once delayAttack passes, it plays the attack animation and sound and resets both timers. The
 * decision passes when the second timer reaches restTime, which also restores the agent speed and
 * clears Recovery.
 */
using UnityEngine;

public class RestDecision : DecisionEnemy
{
    public float restTime;

    public float delayAttack;

    public bool areaAttack;

    private Collider[] playerDetect; //Vetor para pegar player 

    private LayerMask mask; //Layer do player*

    public override bool Decide(StateControlEnemy controller)
    {
        bool rest = Rest(controller);

        if (rest)
        {
            controller.enemyAnimator.animaZombie.SetBool("Recovery", false);
        }

        return rest;
    }

    private bool Rest (StateControlEnemy controller)
    {

        // The layer index becomes a bit mask for the overlap query.
        mask = 1 << LayerMask.NameToLayer("Player");

        playerDetect = Physics.OverlapSphere(controller.eye.position, 3f, mask);

        foreach (var item in playerDetect)
        {
            if (item.tag == "Player")
            {
                // The first timer is reset on every frame a player is inside the sphere, which
                // restarts the delayAttack wait each time.
                controller.stateTimeElapsed = 0;
                areaAttack = true;

            }
        }

        if (controller.CheckifCountDownElapsed(delayAttack) && areaAttack)
        {

            controller.enemyAnimator.StartCoroutine(controller.enemyAnimator.IEAreaAttackAnimation());
            controller.enemySound.AttackSound();
            controller.stateTimeElapsed = 0;
            // Resetting the second timer makes the rest begin again after each area attack.
            controller.stateTimeElapsed2 = 0;
            areaAttack = false;
            return false;
        }

        if (controller.CheckifCountDownElapsed2(restTime))
        {
            controller.agent.speed = controller.currentSpeed;
            return true;
        }
        else
        {
            controller.agent.speed = 0;
            return false;
        }

    }


}
