/*
 * When a Player-tagged collider enters in offline mode, plays the gate sound if one is set, starts
 * the closing animation on the referenced animator, and destroys this object so the trigger fires
 * only once.
 */
using UnityEngine;

public class CloseGate : MonoBehaviour
{
    public Animator anima;
    public AudioClip soundOpenGate;

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.tag == "Player" && PhotonNetwork.offlineMode)
        {
            if (soundOpenGate != null)
            {
                AudioManager.PlaySFX(soundOpenGate);
            }

            anima.Play("anim_PortaoFechando");
            Destroy(gameObject);
        }
    }
}
