/*
 * Turns a pooled projectile into an explosion. On each enable it resets physics, material and the
 * exploded flag, copies damage, team and shooter from the BulletManager on the same object, and
 * starts a flashing fuse if startExplode is set. Explode spawns a random explosion effect from the
 * pool, hands it those values and despawns the projectile, once per enable. Grenade-launcher
 * projectiles read BulletManager a tenth of a second late and start the fuse on contact; others
 * explode at once on listed tags.
 */
using System.Collections;
using Ez.Pooly;
using UnityEngine;

public class StartExplode : MonoBehaviour
{
    public bool startExplode;
    public bool musgo;
    public bool grenadeLauncher;
    public float timeDelay;
    private float timeDelay1;
    private float timeDelay2;
    private int numberExplode1;
    private int numberExplode2;
    public int damageExplosion;

    [Header("Name Particle Explode")] public string[] namePart;
    private int myTeam;

    [Header("Mesh")] public Rigidbody rigidBody;
    public Renderer meshRender;
    public Material matSkin;
    public Material matDamage;
    public Material matBroken;

    private CharModel shooterModel;
    private bool exploded;

    private void Awake()
    {
        if (meshRender != null)
        {
            // The shared material captured here becomes the skin that each enable and each flash
            // restores, replacing any inspector value.
            matSkin = meshRender.sharedMaterial;
        }
    }

    /// <summary>
    /// This runs on every enable, including reuse from the pool, so all per-shot state is reset
    /// here rather than in Awake.
    /// </summary>
    void OnEnable()
    {
        if (grenadeLauncher)
        {
            StartCoroutine(IESetup());
        }
        else
        {
            Setup();
        }
    }

    void Setup()
    {
        rigidBody.isKinematic = false;
        exploded = false;

        if (meshRender != null)
        {
            meshRender.material = matSkin;
        }

        if (startExplode)
        {
            StartCoroutine(IEExplode());
        }

        shooterModel = GetComponent<BulletManager>().shooterModel;

        damageExplosion = GetComponent<BulletManager>().damage;
        myTeam = GetComponent<BulletManager>().team;
    }

    private IEnumerator IESetup()
    {
        rigidBody.isKinematic = false;
        exploded = false;
        // The shooter is cleared first so a value from an earlier use is not kept if BulletManager
        // has none after the wait.
        shooterModel = null;

        if (meshRender != null)
        {
            meshRender.material = matSkin;
        }

        if (startExplode)
        {
            StartCoroutine(IEExplode());
        }

        yield return new WaitForSeconds(0.1f);

        if (GetComponent<BulletManager>().shooterModel != null)
        {
            shooterModel = GetComponent<BulletManager>().shooterModel;
        }

        damageExplosion = GetComponent<BulletManager>().damage;
        myTeam = GetComponent<BulletManager>().team;
    }

    private IEnumerator IEExplode()
    {
        // With timeDelay 3, the fuse gives three blinks of 0.15 s on and off, then three of 0.075
        // s, plus two 0.1 s waits: 1.55 s in all. The cast truncates, so a timeDelay under 1 gives
        // no blinks and explodes after 0.2 s.
        timeDelay1 = timeDelay / 20;
        numberExplode1 = (int)timeDelay;
        timeDelay2 = timeDelay / 40;
        numberExplode2 = (int)timeDelay;

        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < numberExplode1; i++)
        {
            if (meshRender != null)
            {
                meshRender.material = matDamage;
            }

            yield return new WaitForSeconds(timeDelay1);

            if (meshRender != null)
            {
                meshRender.material = matSkin;
            }

            yield return new WaitForSeconds(timeDelay1);
        }

        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < numberExplode2; i++)
        {
            if (meshRender != null)
            {
                meshRender.material = matDamage;
            }

            yield return new WaitForSeconds(timeDelay2);

            if (meshRender != null)
            {
                meshRender.material = matSkin;
            }

            yield return new WaitForSeconds(timeDelay2);
        }

        Explode();
    }

    public void Explode()
    {
        // The guard keeps a fuse and a contact from both exploding; Setup and IESetup clear it on
        // each enable.
        if (exploded)
        {
            return;
        }

        exploded = true;

        RPCExplode();
    }

    public void RPCExplode()
    {
        // Integer Random.Range excludes the upper bound, so every name in the array can be picked.
        var namePartRandom = Random.Range(0, namePart.Length);
        Transform newExplode = Pooly.Spawn(namePart[namePartRandom], transform.position, Quaternion.identity);
        ExplosionManager exp = newExplode.GetComponent<ExplosionManager>();
        exp.damageBullet = damageExplosion;
        exp.shooterModel = shooterModel;
        exp.myTeam = myTeam;

        // The explosion effect now carries the damage, team and shooter, and the projectile goes
        // back to the pool.
        Pooly.Despawn(transform);
    }

    void OnTriggerEnter(Collider collision)
    {
        // Each Touch or Houses contact starts another fuse and freezes the grenade, but the
        // exploded guard allows only one explosion.
        if (grenadeLauncher)
        {
            if (collision.tag == "Touch" || collision.tag == "Houses")
            {
                StartCoroutine(IEExplode());
                rigidBody.isKinematic = true;
            }
        }

        // Projectiles other than grenades explode at once on these four tags, but only while
        // active and enabled.
        if (collision.tag == "Houses" && grenadeLauncher == false && isActiveAndEnabled ||
            collision.tag == "Itens" && grenadeLauncher == false && isActiveAndEnabled ||
            collision.tag == "Player" && grenadeLauncher == false && isActiveAndEnabled ||
            collision.tag == "Zombie" && grenadeLauncher == false && isActiveAndEnabled)
        {
            Explode();
        }

        // Contact with a BulletDetect object freezes the projectile; it explodes here only when
        // startExplode is set.
        if (collision.gameObject.GetComponent<BulletDetect>() != null && grenadeLauncher == false && isActiveAndEnabled)
        {
            rigidBody.isKinematic = true;

            if (startExplode)
            {
                Explode();
            }
        }
    }
}
