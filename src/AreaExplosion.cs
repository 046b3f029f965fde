/*
 * Trigger volume that deals its fixed damage, with its critical flag, to any Player-tagged
 * collider entering it.
 */
using UnityEngine;

public class AreaExplosion : MonoBehaviour {
    public int damage;
    public bool isCritical;

    void OnTriggerEnter(Collider collision) {
        if (collision.gameObject.tag == "Player") {
			Debug.LogError ("COLOCAR O CHARMODEL NO LUGAR DO NULL, A AREA PRECISA FALAR QUAL JOGADOR CRIOU");
			// Requires a Health component on that object; the third argument is passed as null.
			collision.gameObject.GetComponent<Health>().Damage(damage, isCritical, null);
        }
    }
}
