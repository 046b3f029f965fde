/*
 * Turns on the particle object and plays its particle system on request.
 */
using UnityEngine;

public class VomitingAction : MonoBehaviour
{
    public GameObject particule;
    public ParticleSystem system;

    public void StartVomiting()
    {
        particule.SetActive(true);
        system.Play();
    }
}
