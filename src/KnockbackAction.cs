using UnityEngine;
using System.Collections;

/// <summary>
/// Pushes the object backward in LateUpdate while knockBack is set, and clears the agent's path
/// during the push if charModel.canDash. Two RPC entry points start timed pushes. A normal hit uses
/// force 0.2, decaying by 0.01 each frame, for 0.2 real seconds. A melee push plays a roll sound
/// and holds addForceDash steady for 0.3 seconds, with knockFront stopping the decay. Both entry
/// points stop running coroutines first, so a new hit replaces the current push.
/// </summary>
public class KnockbackAction : MonoBehaviour {

    [HideInInspector]
    public bool knockBack;

    bool knockFront;

    public AudioClip audioRoll;

    public float addForce;

    public float addForceDash;

    public CharModel charModel;

    void LateUpdate()
    {
        if (knockBack)
        {
            // Translate moves in local space, so the push goes opposite the object's facing. The
            // distance moved is per frame.
            transform.Translate(Vector3.back * addForce);
            if (!knockFront)
            {
                // For example, 0.2 becomes 0.19, then 0.18. At 60 frames per second about 12
                // frames run, ending near 0.08.
                addForce -= 0.01f;
            }

            if (charModel.canDash)
            {
                if (charModel.CharControler.agent.enabled)
                {
                    // Resetting the path keeps the agent from steering against the push.
                    charModel.CharControler.agent.ResetPath();
                }
            }
        }

    }

    IEnumerator IEKnockBack()
    {
        // Each normal knockback starts from the full 0.2 force, as after a melee push.
        addForce = 0.2f;
        knockBack = true;
        // A realtime wait keeps the push length the same when the time scale changes.
        yield return new WaitForSecondsRealtime(0.2f);
        knockBack = false;
        knockFront = false;
    }

    [PunRPC]
    public void KnockBackDamage()
    {
        KnockBackDamageCheck();
    }

    void KnockBackDamageCheck()
    {
        StopAllCoroutines();
        StartCoroutine(IEKnockBack());
    }

    [PunRPC]
    public void KnockFrontMelee()
    {
        KnockFrontCheck();
    }

    void KnockFrontCheck()
    {

        StopAllCoroutines();
        knockFront = true;
        StartCoroutine(IEKnockBackMelee());
    }

    IEnumerator IEKnockBackMelee()
    {
        AudioManager.PlaySFXSource(charModel.aSource, audioRoll, 1f);
        addForce = addForceDash;
        knockBack = true;
        yield return new WaitForSecondsRealtime(0.3f);
        knockBack = false;
        // The force is set back to 0.2 so a later push that relies on the field starts from the
        // normal value.
        addForce = 0.2f;
    }

}
