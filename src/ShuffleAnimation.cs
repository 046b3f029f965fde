/*
 * Plays the animator at a random speed from 0 to 1999 for a tenth of a second, then restores
 * normal speed, so each instance ends up at a different point in its clip.
 */
using System.Collections;
using UnityEngine;

public class ShuffleAnimation : MonoBehaviour
{
    public Animator animator;

    private void Start()
    {
        StartCoroutine(IEShuffle());
    }

    private IEnumerator IEShuffle()
    {
        animator.speed = Random.Range(0, 2000);

        yield return new WaitForSeconds(0.1f);

        animator.speed = 1;
    }
}
