using UnityEngine;

public class DestroyCollider : MonoBehaviour
{
    // <summary>
    // This script don't destroy on time, only on collision after a delay
    // </summary>

    // Public Variables
    public ParticleSystem[] particle;
    public AudioClip audioArrow;
    public bool surival;
    public float delayTime;


    // When player collide it will destroy
    private void OnTriggerEnter(Collider collision)
    {
        // surival switches the accepted tag to "Itens" instead of "Player". Emission stops at once
        // so existing particles can fade during delayTime before the object is destroyed.
        if ((collision.tag == "Player" && !surival) || (collision.tag == "Itens" && surival))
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

            Destroy(gameObject, delayTime);
        }
    }
}
