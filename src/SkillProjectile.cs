/*
 * A pooled skill projectile explodes once, either when it falls to explosionHeight or when its
 * trigger touches a "Touch" or "Houses" collider. The pooled explosion it spawns is given the team
 * and shooter, and the projectile then returns itself to the pool.
 */
using UnityEngine;
using Ez.Pooly;

public class SkillProjectile : MonoBehaviour
{
    public Transform explosionPrefab;
    public bool OnCollision;
    public int teamID;
    public CharModel shooterModel;
    public bool hasExploded;
    public float explosionHeight;

    private void OnEnable()
    {
        // Pooled objects are reused, so the flag is cleared on each spawn; otherwise a reused
        // projectile would never explode.
        hasExploded = false;
    }

    public void StartImpact()
    {
        // Update and OnTriggerEnter can both call in before the despawn takes effect, and this
        // guard keeps a second explosion from spawning.
        if (hasExploded)
            return;

        Transform spawn = Pooly.Spawn(explosionPrefab, transform.position, Quaternion.identity);
        var explosionmanager = spawn.GetComponent<ExplosionManager>();
        explosionmanager.myTeam = teamID;
        explosionmanager.shooterModel = shooterModel;

        Pooly.Despawn(this.transform);

        hasExploded = true;
    }

    private void Update()
    {
        if(this.transform.position.y <= explosionHeight)
        {
            StartImpact();
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if(collision.gameObject.CompareTag("Touch") || collision.gameObject.CompareTag("Houses"))
        {
            StartImpact();
        }
    }
}
