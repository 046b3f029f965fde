/*
 * Counts down and blows up the enemy. While the current state's name equals stateNames[4],
 * LateUpdate adds up time. After timeExplode seconds it sets hp to 0, turns every mesh red and
 * calls Death. A separate self-restarting coroutine flashes the meshes between red and normal
 * while explodeZombie is true. Each flash cycle is shorter than the last.
 */
using UnityEngine;
using System.Collections;

public class TimeExplode : MonoBehaviour {


    StateControlEnemy stateControl;

    public float timeExplode;

    float currentTimeExplode;

    public MeshRenderer[] mesh;

    public Material normal;

    public Material red;

    float timedelay = 0.21f;

    IEnumerator UpdateBomb()
    {
        // This short wait also lets Start assign stateControl before it is read on the first
        // enable.
        yield return new WaitForSeconds(0.01f);

        if (stateControl.explodeZombie == true)
        {
            for (int i = 0; i < mesh.Length; i++)
            {
                mesh[i].material = red;
            }

            // Starting from 0.21, the waits go 0.20, 0.19 and so on, so after about twenty cycles
            // the flashing no longer slows down.
            timedelay -= 0.01f;

            yield return new WaitForSeconds(timedelay);

            for (int i = 0; i < mesh.Length; i++)
            {
                mesh[i].material = normal;
            }

            yield return new WaitForSeconds(timedelay);
        }
        yield return new WaitForSeconds(0);
        // Each pass starts a fresh copy of the coroutine and then ends, which keeps the loop
        // running.
        StartCoroutine(UpdateBomb());
    }

    void Start ()
    {
        stateControl = GetComponent<StateControlEnemy>();
    }

    void OnEnable()
    {
        for (int i = 0; i < mesh.Length; i++)
        {
            mesh[i].material = normal;
        }

        StartCoroutine(UpdateBomb());
        // The delay is reset after the start call, but the coroutine's first 0.01 s wait means the
        // reset value is the one it uses.
        timedelay = 0.21f;
    }

    void LateUpdate ()
    {
        if(stateControl.currentState.name == stateControl.stateNames[4])
        {
            currentTimeExplode += Time.deltaTime;

            if(currentTimeExplode >= timeExplode)
            {
                stateControl.health.hp = 0;

                for (int i = 0; i < mesh.Length; i++)
                {
                    mesh[i].material = red;
                }

                stateControl.Death();
                
                // The timer is cleared so the countdown starts from zero if the state is entered
                // again.
                currentTimeExplode = 0;
            }
        }
	}
}
