/*
 * Relays melee-range trigger contacts into CharPhysics. Zombie and Player colliders that enter
 * become meleeTarget, and their KnockbackAction is added to CharPhysics lists, along with
 * StateControlEnemy for zombies. Exit removes them again.
 */
using UnityEngine;

public class CharDetect : MonoBehaviour
{
    public CharPhysics charPhysics;

    private bool isMi = true;

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Zombie") || collision.gameObject.CompareTag("Player"))
        {
            // meleeTarget holds only the latest entrant, so with two targets in range it points at
            // the newer one, and either one leaving clears it while the other is still inside.
            this.charPhysics.meleeTarget = collision.gameObject;
            this.charPhysics.knockbackAction.Add(collision.GetComponentInParent<KnockbackAction>());
            if (collision.gameObject.CompareTag("Zombie"))
            {
                this.charPhysics.stateControlEnemyMelee.Add(collision.GetComponent<StateControlEnemy>());
            }
            // interactiveItemsMelee is set only when InteractiveItems sits on the collider's own
            // object, and otherwise it keeps its earlier value until an exit clears it.
            if (this.charPhysics.meleeTarget != null && this.charPhysics.meleeTarget.GetComponent<InteractiveItems>() != null)
                this.charPhysics.interactiveItemsMelee = this.charPhysics.meleeTarget.GetComponent<InteractiveItems>();
        }
        if (collision.gameObject.CompareTag("Player"))
        {
            this.charPhysics.knockbackAction.Add(collision.GetComponentInParent<KnockbackAction>());
        }
    }

    /// <summary>
    /// Exit handles the tags that enter does and clears meleeTarget whichever target leaves; both
    /// copies of a Player's KnockbackAction are removed.
    /// </summary>
    private void OnTriggerExit(Collider collision)
    {
        if (collision.gameObject.CompareTag("Zombie") || collision.gameObject.CompareTag("Player"))
        {
            this.charPhysics.meleeTarget = null;
            this.charPhysics.interactiveItemsMelee = null;
            this.charPhysics.knockbackAction.RemoveAll(k => k == collision.GetComponentInParent<KnockbackAction>());
            if (collision.gameObject.CompareTag("Zombie"))
            {
                this.charPhysics.stateControlEnemyMelee.Remove(collision.GetComponent<StateControlEnemy>());
            }
        }
    }
}
