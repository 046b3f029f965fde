/*
 * Runs the dog's bite cycle with the controller's two timers. The reach used is lookEyeRange + 1,
 * measured from the eye. The second timer paces attacks while the target is in reach. The first
 * timer delays the return to movement once the target leaves reach. firtContact marks that the dog
 * has closed in since the target last left reach.
 */
using UnityEngine;


public class AttackDogAction : EnemyAction
{

    private Collider[] playerDetect; //Vetor para pegar player 
    private LayerMask mask; //Layer do player

    private int firtContact; //Ataque de contato

    public override void Act(StateControlEnemy controller)
    {
        Attack(controller);

    }

    void Attack(StateControlEnemy controller)
    {

        var distance = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);


        // In reach with the attack interval passed: play the attack and stop. Resetting
        // stateTimeElapsed2 makes the next bite wait a full attackRate.
        if (controller.CheckifCountDownElapsed2(controller.enemyStats.attackRate) && distance < controller.enemyStats.lookEyeRange + 1)
        {

            controller.stateTimeElapsed2 = 0;
            controller.enemyAnimator.AttackAnimation();
            controller.enemyAnimator.animaZombie.SetBool(controller.enemyAnimator.animationParametersBools[0], true);
            controller.agent.speed = 0;
        }
        else if (distance > controller.enemyStats.lookEyeRange + 1)
        {
            controller.stateTimeElapsed2 = 0;
            controller.enemyAnimator.animaZombie.SetBool(controller.enemyAnimator.animationParametersBools[0], false);
            // Clearing firtContact lets the first-contact block run again on the next approach.
            controller.firtContact = 0;

            if (controller.CheckifCountDownElapsed(controller.enemyStats.attackRate))
            {

                controller.stateTimeElapsed = 0;
                controller.agent.speed = controller.currentSpeed;
               
            }
        }
        // This runs only once per approach. It primes the second timer with attackRate instead of
        // 0 and halts the agent.
        if (distance < controller.enemyStats.lookEyeRange + 1 && controller.firtContact == 0)
        {
            controller.firtContact = 1;
            controller.stateTimeElapsed2 = controller.enemyStats.attackRate;
            controller.agent.speed = 0;
        }
    }
}
