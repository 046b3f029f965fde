/*
 * Keeps botControl.enemyDetect in step with what lies within half the field-of-view range. Each
 * frame a sphere overlap sets the flag, and when the sphere holds at most one collider a coroutine
 * clears it after botControl.currentDelay seconds.
 */
using UnityEngine;
using System.Collections;

public class BotDetectionRegion : MonoBehaviour {

    public BotControl botControl;
    public Collider[] playerDetect;
    public LayerMask mask;
    /// <summary>
    /// Set when a delayed reset starts and cleared by a detection, so only one IEBack runs per
    /// quiet spell.
    /// </summary>
    bool stop;

	// Update is called once per frame
	void Update () {
        Detect();
      }

    void Detect()
    {
        playerDetect = Physics.OverlapSphere(transform.position, botControl.charControler.charPhysics.rangeFoV / 2, mask);

        foreach (var detect in playerDetect)
        {
            // && binds tighter than ||, so a Zombie tag is enough on its own, while a Player tag
            // also needs more than one collider in the sphere.
            if (detect.CompareTag("Zombie") || detect.CompareTag("Player") && playerDetect.Length > 1)
            {
                stop = false;
                botControl.enemyDetect = true;
            }
        }

        if (playerDetect.Length <= 1 && stop == false)
        {
            StartCoroutine(IEBack());
        }

    }

    IEnumerator IEBack()
    {
        stop = true;

        yield return new WaitForSeconds(botControl.currentDelay);

        // Runs whether or not a detection set the flag again during the wait; the next frame's
        // Detect sets it again if a target is still there.
        botControl.enemyDetect = false;
        
    }

}
