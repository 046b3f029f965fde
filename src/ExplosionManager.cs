/*
 * Deals area damage once each time the object is enabled. OnEnable starts a coroutine that waits
 * 0.1 seconds, then collects colliders on the chosen layers within the sphere collider's radius.
 * Each one carrying a BulletDetect passes through ownership, team and immunity checks before Hit
 * is called on it. As in BulletDetect.Hit, only the client owning shooterModel applies damage. The
 * explosion sound plays on enable when both the source and the clip are set.
 */
using UnityEngine;

public class ExplosionManager : MonoBehaviour
{
    // <summary>
    // This script controll the explosion gameobject for example: rpg, granade.
    // </summary>

    // Public Variables
    public int publicDamage, damageBullet, myTeam;

    public CharModel shooterModel;

    public bool isNeutral;
    public LayerMask layer;
    public SphereCollider sphereCollider;
    public AudioSource aSource;
    public AudioClip audioClip;

    // Uses the sphere collider radius to check who is inside the explosion
    private void OnEnable()
    {
        if (sphereCollider == null)
        {
            // Falls back to a sphere collider on this object; its radius is read when the damage
            // is applied.
            sphereCollider = GetComponent<SphereCollider>();
        }

        StartCoroutine(StartExplosion());

        if (aSource != null && audioClip != null)
        {
            AudioManager.PlaySFXSource(aSource, audioClip);
        }
    }

    // Sollution to some raycast collider bugs by collider based.
    private System.Collections.IEnumerator StartExplosion()
    {
        // The radius check waits 0.1 seconds after enabling instead of running in the same frame.
        yield return new WaitForSeconds(0.1f);
        ExplosionDamage(transform.position, sphereCollider.radius);
    }

    // If the collider sphere triggered some player or animal will cause damage
    private void ExplosionDamage(Vector3 center, float radius)
    {
        Collider[] hitColliders = Physics.OverlapSphere(center, radius, layer);

        for (int i = 0; i < hitColliders.Length; i++)
        {
            CheckCollision(hitColliders[i]);
        }
    }

    // Check who collided and apply the damage.
    private void CheckCollision(Collider collision)
    {
        // Caso detecte algum jogador
        if (collision.gameObject.GetComponent<BulletDetect>() != null)
        {
            BulletDetect bulletDetect = collision.gameObject.GetComponent<BulletDetect>();
            CharModel charModel = bulletDetect.GetComponent<CharModel>();
            int[] teamImmunity = bulletDetect.teamImmunity;
            int myTeamCollider = bulletDetect.myTeam;

            // A null shooter passes this check, so such an explosion deals damage on every client.
            if (shooterModel != null && !shooterModel.photonView.isMine)
            {
                return;
            }

            // Same-team rule: when a shooter is set, a remote non-bot player and a locally owned
            // bot are skipped, while the local player and bots owned elsewhere still take damage.
            if (myTeam == myTeamCollider)
            {
                if (shooterModel != null)
                {
                    if (charModel != null)
                    {
                        if (!charModel.photonView.isMine && !charModel.isBot)
                        {
                            return;
                        }

                        if (charModel.photonView.isMine && charModel.isBot)
                        {
                            return;
                        }
                    }
                }
            }

            bool isImmune = false;

            for (int i = 0; i < teamImmunity.Length; i++)
            {
                // Immunity is keyed on the explosion's team: a target whose teamImmunity lists 2
                // ignores explosions with myTeam 2.
                if (teamImmunity[i] == myTeam)
                {
                    isImmune = true;
                }
            }

            if (isImmune)
            {
                return;
            }

            // With damageBullet 40, other targets take 40 and the shooter takes 20 (integer half,
            // so 41 also gives 20). With damageBullet at 0 or less, every target, the shooter
            // included, takes publicDamage.
            if (damageBullet > 0 && shooterModel != charModel)
            {
                bulletDetect.Hit(damageBullet, false, shooterModel);
            }
            else
            if (damageBullet <= 0)
            {
                bulletDetect.Hit(publicDamage, false, shooterModel);
            }
            else
            if (shooterModel == charModel)
            {
                bulletDetect.Hit(damageBullet / 2, false, shooterModel);
            }
        }
    }
}
