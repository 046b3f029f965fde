/*
 * On entering a trigger tagged Container, destroys its own object one second later and spawns
 * pooled RollSmoke at its current position and rotation.
 */
using UnityEngine;
using static DataModels;
using Ez.Pooly;

public class ContainerDestroy : MonoBehaviour {
    
    void OnTriggerEnter(Collider collision)
    {
        if (collision.tag == "Container")
        {
            DestroyObj();
        }
    }   

    void DestroyObj()
    {
        Destroy(gameObject, 1);
        Pooly.Spawn("RollSmoke", transform.position, transform.rotation);
    }
}
