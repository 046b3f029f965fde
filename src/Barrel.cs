/*
 * When a trigger tagged Bullet or Explosion enters, swaps the barrel model for its explosion
 * object and destroys the whole object one second later.
 */
using UnityEngine;
using System.Collections;
using Ez.Pooly;

public class Barrel : MonoBehaviour
{
    public GameObject _barrelObject, _explosionObject;
    public float hpBarrel = 10;

    IEnumerator DeleteBarrel()
    {
        yield return new WaitForSeconds(1);
        Destroy(this.gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Bullet" || other.gameObject.tag == "Explosion")
        {
		_explosionObject.SetActive(true);
        _barrelObject.SetActive(false);
        StartCoroutine(DeleteBarrel());
        }
    }
}
