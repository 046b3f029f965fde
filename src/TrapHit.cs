/*
 * Damages a "Player"-tagged collider that has a CharModel when it enters the trigger. Offline, the
 * damage is applied locally and a poison effect spawns if vomiting is set. Online, only the client
 * that owns the Health applies it, so one hit counts once.
 */
using UnityEngine;

public class TrapHit : MonoBehaviour
{
    public int valorDamage;
    public CharModel charModel;

    bool onAlpha;
    public bool vomiting;
   
    private void OnTriggerEnter(Collider collision)
    {
        // This field is overwritten on every entry, including non-players, and is null when the
        // collider has no CharModel.
        charModel = collision.gameObject.GetComponent<CharModel>();

        if (collision.gameObject.CompareTag("Player") && charModel != null)
        {
            Health health = collision.GetComponent<Health>();

            if (PhotonNetwork.offlineMode)
            {
                if (vomiting)
                    Ez.Pooly.Pooly.Spawn("FX_PoisonDespawner", this.transform.position, Quaternion.identity);

                health.Damage(valorDamage, false, null);
            }
            else
            {
                if (health.photonView.isMine)
                    health.Damage(valorDamage, false, null);
            }
        }
    }
}
