/*
 * A tutorial pickup: when a Player touches it, it makes the ultimate button usable with a full
 * reload fill, plays the collect animation and sound, enables its box collider, and removes itself
 * after two seconds.
 */
using UnityEngine;

public class TutorialCarePackge : MonoBehaviour
{
    private HudManager hudManager;
    public Animator anima;
    public BoxCollider boxCollider;
    public AudioClip audioPackge;

    private void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
    }

    void AddTurret()
    {
        hudManager.specialUI.buttonUltimate.interactable = true;
        hudManager.specialUI.buttonUltimateReload.fillAmount = 1;

        anima.Play("DroneBoxCollet");
        boxCollider.enabled = true;

        // Destroy with a delay only schedules removal, so the animation keeps playing for two
        // seconds and the sound call below still runs.
        Destroy(this.gameObject, 2);

        if (audioPackge != null)
        {
            AudioManager.PlaySFX(audioPackge, 1.0f);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            AddTurret();
        }
    }
}
