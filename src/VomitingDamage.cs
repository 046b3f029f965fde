/*
 * Damages players hit by a particle effect. Each collision point is widened to a sphere of the
 * given radius, and every Player-tagged collider inside takes damage. Every second Touch-tagged
 * hit spawns a vomit sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class VomitingDamage : MonoBehaviour{
    public int damage;
    public float radius;
    public ParticleSystem part;
    List<ParticleCollisionEvent> collisionEvents;
    int numberCount;

    void Start()    {
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    void OnParticleCollision(GameObject other)    {
        part.GetCollisionEvents(other, collisionEvents);

        // Runs one overlap per collision event, so a player can be damaged several times in a
        // single call.
        for (int i = 0; i < collisionEvents.Count; i ++) {
            DetectPlayer(collisionEvents[i].intersection);
        }
    }

    void DetectPlayer(Vector3 intersection){
        Collider[] colliders;
        colliders = Physics.OverlapSphere(intersection,radius);

        foreach (Collider col in colliders){
            if (col.gameObject.CompareTag("Player")){
                col.GetComponent<Health>().Damage(damage);
            }

			if (col.gameObject.CompareTag("Touch")){
				numberCount++;
				// numberCount persists across calls, so the sprite appears on every second Touch
				// hit overall.
				if(numberCount == 2){
					Ez.Pooly.Pooly.Spawn("SpriteVomiting", intersection, Quaternion.Euler(90,0,0));
					numberCount = 0;
				}
			}
        }
    }
}
