/*
 * Runs one falling container. It shows a detached shadow, then releases the rigidbody to gravity
 * after five seconds. While doDamage is set, it deals 10000 damage to any Health it touches and
 * stops damaging once it reaches a Touch-tagged floor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;

public class ContainerObj : MonoBehaviour
{
    public GameObject shadow;
    public Rigidbody rb;
    public bool doDamage;

    public void ActiveContainer()
    {
        StartCoroutine(IEActive());
    }

    private IEnumerator IEActive()
    {
        if (shadow != null)
        {
            shadow.SetActive(true);
            // Unparenting keeps the shadow in place while the container falls.
            shadow.transform.parent = null;
        }
        yield return new WaitForSeconds(5);
        if (rb != null)
        {
            rb.useGravity = true;
            rb.isKinematic = false;
        }
        yield return new WaitForSeconds(0.5f);
        shadow.GetComponent<Animator>().Play("ShadowContainerIdle");
    }

    private void DetectFloor()
    {
        shadow.SetActive(false);
        doDamage = false;
        Pooly.Spawn("FX_container_smokeFloor", transform.position, transform.rotation);
    }

    private void OnTriggerEnter(Collider collision)
    {

        Health health = collision.GetComponent<Health>();

        // Online, only the client that owns the hit character applies the damage, so each hit is
        // counted once.
        if (health != null && doDamage)
        {
            if (PhotonNetwork.offlineMode == true)
            {
                health.Damage(10000, false);
                return;
            }
            else if (health.photonView.isMine == true)
            {
                health.Damage(10000, false);
            }
        }
        // In offline mode, the early return above skips these checks for a hit that carried
        // Health.
        if (collision.GetComponent<WayPoints>())
        {
            Destroy(collision.gameObject);
        }

        if (collision.gameObject.CompareTag("Touch") && doDamage)
        {
            DetectFloor();
        }
    }
}
