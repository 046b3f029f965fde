/*
 * On start, pushes the object up with force thrust and spins it about its forward axis at ten
 * times that; it is destroyed when a Player-tagged collider enters its trigger.
 */
using UnityEngine;

public class WeaponMagazine : MonoBehaviour
{

    GameObject obj;
    Rigidbody rigidBody;

    public float thrust;

    [Header("Item Name")]
    public bool coin;
    public bool item;
    public bool supply;
    void Start()
    {
        obj = gameObject;
        rigidBody = GetComponent<Rigidbody>();
        rigidBody.AddForce(transform.up * thrust);
        rigidBody.AddTorque(transform.forward * thrust * 10.0f);
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            Destroy(gameObject);
        }
    }
}
