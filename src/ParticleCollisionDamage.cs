/*
 * Turns particle hits into damage. For each collision event, a random roll against ratio decides
 * whether it counts. A counted event casts a ray from the hit point against the surface normal,
 * limited to the Player layer, and damages any Health component on the object hit.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleCollisionDamage : MonoBehaviour
{
    [Header("Status Damage")]
    public int damage;

    ParticleSystem partSystem;
    float maxparticleCollisionSize;
    List<ParticleCollisionEvent> collisionEvents;

    [Header("Status Particle")]
    public float ratio = 1;

    void Start()
    {
        partSystem = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    void OnParticleCollision(GameObject other)
    {
        // The events are filled into the reused list, and the returned count bounds the loop.
        int numCollisionEvents = partSystem.GetCollisionEvents(other, collisionEvents);

        for (int i = 0; i < numCollisionEvents; i++)
        {
            // A ratio of 1 always passes. A ratio of 0.25 passes only when the random roll falls
            // below 0.25, about a quarter of events.
            if (ratio == 1 || ratio > Random.Range(0.0f, 1.0f))
            {
                Vector3 pos = collisionEvents[i].intersection;
                Vector3 dir = collisionEvents[i].normal;

                // The layer index is turned into a bit mask so the raycast considers only that
                // layer.
                LayerMask mask = 1 << LayerMask.NameToLayer("Player");

                RaycastHit hit;

                // Casting along the inverted normal points the ray back into the surface that was
                // hit.
                if (Physics.Raycast(pos, -dir, out hit, Mathf.Infinity, mask))
                {
                    if (hit.transform.GetComponent<Health>() != null)
                    {
                        hit.transform.GetComponent<Health>().Damage(damage, false, null);
                    }
                }

            }
        }
    }
}
