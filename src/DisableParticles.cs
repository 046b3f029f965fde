/*
 * Switches emission on every listed particle system. Enabling the object turns emission on, and
 * Disable turns it off. Both play audioArrow when it is set.
 */
using UnityEngine;

public class DisableParticles : MonoBehaviour
{
    // <summary>
    // This script enables particles onEnable in objects.
    // </summary>

    // Public Variables
    public ParticleSystem[] particle;

    public AudioClip audioArrow;

    private void OnEnable()
    {
        Enable();
    }

    /// <summary>
    /// Stops only emission: particles already emitted live out their lifetime, and the object stays
    /// active.
    /// </summary>
    public void Disable()
    {
        if (particle != null)
        {
            for (int i = 0; i < particle.Length; i++)
            {
                ParticleSystem.EmissionModule em = particle[i].emission;
                em.enabled = false;
            }
        }

        if (audioArrow != null)
        {
            AudioManager.PlaySFX(audioArrow);
        }
    }

    /// <summary>
    /// Called from OnEnable, so the sound also plays each time the object is activated again.
    /// </summary>
    private void Enable()
    {
        if (particle != null)
        {
            for (int i = 0; i < particle.Length; i++)
            {
                ParticleSystem.EmissionModule em = particle[i].emission;
                em.enabled = true;
            }
        }

        if (audioArrow != null)
        {
            AudioManager.PlaySFX(audioArrow);
        }
    }
}
