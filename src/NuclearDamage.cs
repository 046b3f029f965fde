/*
 * Every frame, finds colliders in mask within the sphere collider's radius and, whenever
 * currentTime reaches delayDamage, damages each one's Health. SearchHero runs before TimerDelay,
 * so damage lands in the frame the timer is reached, and then the timer resets. With delayDamage
 * 1, that is about once per second.
 */
using UnityEngine;

public class NuclearDamage : MonoBehaviour
{

    private Collider[] playerDetect;
    public LayerMask mask;

    public SphereCollider sphereCollider;
    public int damage;
    public float delayDamage;
    public float currentTime;

    private void Update()
    {
        SearchHero();
        TimerDelay();
    }

    void SearchHero()
    {

        playerDetect = Physics.OverlapSphere(transform.position, sphereCollider.radius, mask);

        foreach (Collider detected in playerDetect)
        {
            CloseDamage(detected.transform.GetComponent<Health>());
            Debug.Log(detected.name);

        }

    }
    void CloseDamage(Health health)
    {
        if (currentTime >= delayDamage)
        {
            health.Damage(damage, false, null);
        }

    }

    void TimerDelay()
    {
        if (currentTime >= delayDamage)
        {
            currentTime = 0;

        }
        currentTime += Time.deltaTime;
    }
}
