/*
 * Handles hits on characters, zombies and interactive objects. Hit passes the damage to the
 * attached Health, then either spawns pooled blood at the object's position, with colors chosen by
 * the WichZombie flags, or plays a random hit animation on the interactive item. Start caches
 * Health and, for interactive objects, AnimaItens, and works out isMine. ExplosionManager reads
 * teamImmunity and myTeam from here before it calls Hit.
 */
using Ez.Pooly;
using UnityEngine;

[System.Serializable]
public class WichZombie
{
    public bool zombie;
    public bool zombieNormal;
    public bool zombieFast;
    public bool zombieFastHard;
    public bool zombieThrow;
    public bool zombieFat;
    public bool zombieFatExplode;
    public bool zombieFatVomiting;
    public bool zombieBodyBuilder;
}

public class BulletDetect : MonoBehaviour
{
    // <summary>
    // This script applies damage on hit and spawns blood at the hit object.
    // Works with zombies, bandits and interactive objects
    // </summary>

    // Public Variables
    public AnimaItens interactiveItems;

    // Private Variables 
    private Health health;
    private int whichBlood;
    /// <summary>
    /// ExplosionManager skips this target when the explosion's team appears in this array.
    /// </summary>
    public int[] teamImmunity;
    /// <summary>
    /// ExplosionManager compares this with the explosion's team to apply its same-team ownership
    /// rules.
    /// </summary>
    public int myTeam;
    public bool isMine;

    public bool objInteractive;
    /// <summary>
    /// Holds the shooter of the last hit that passed the ownership check in Hit, and keeps it after
    /// the hit.
    /// </summary>
    public CharModel shooter;
    public WichZombie zombies;

    private void Start()
    {
        health = GetComponent<Health>();
        if (objInteractive)
        {
            interactiveItems = GetComponent<AnimaItens>();
        }
        if (GetComponent<CharModel>() != null)
        {
            // A bot starts as not mine; a player-driven model starts as mine, before the network
            // check below.
            isMine = !GetComponent<CharModel>().isBot;
        }

        // Only a value that is already true is narrowed to the Photon view's ownership; with no
        // view it stays as set above.
        if (isMine && gameObject.GetPhotonView() != null)
        {
            isMine = gameObject.GetPhotonView().isMine;
        }
    }

    /// <summary>
    /// Only the client owning the shooter applies its hit; the new shooter is recorded before the
    /// damage, so a death it causes reads it.
    /// </summary>
    public void Hit(int damage, bool isCritical, CharModel _shooter)
    {
        // A null shooter passes this check, so such a hit is applied on every client that calls
        // Hit.
        if (_shooter != null && !_shooter.photonView.isMine)
        {
            return;
        }

        shooter = _shooter;
        if (health != null)
        {
            health.Damage(damage, isCritical, _shooter);
        }

        if (!objInteractive)
        {
            // Blood is spawned even when the object has no Health component.
            BloodColor();
        }
        else
        {
            if (interactiveItems != null)
            {
                interactiveItems.RandomAnimationHit();
            }
        }
    }

    private void BloodColor()
    {
        // Each check is independent: a zombie with several flags set spawns one puff per matching
        // check, and one with no flags set spawns nothing.
        if (zombies.zombieNormal)
            Pooly.Spawn("Blood_Blue", transform.position, Quaternion.Euler(0, 0, 0));

        if (zombies.zombie)
            Pooly.Spawn("Blood_Purple", transform.position, Quaternion.Euler(0, 0, 0));

        if (zombies.zombieFast)
            Pooly.Spawn("Blood_Yellow", transform.position, Quaternion.Euler(0, 0, 0));

        if (zombies.zombieFastHard || zombies.zombieFatExplode)
            Pooly.Spawn("Blood_Red", transform.position, Quaternion.Euler(0, 0, 0));

        if (zombies.zombieBodyBuilder)
            Pooly.Spawn("Blood_Pink", transform.position, Quaternion.Euler(0, 0, 0));

        if (zombies.zombieFat || zombies.zombieFatVomiting)
            Pooly.Spawn("Blood_Green", transform.position, Quaternion.Euler(0, 0, 0));
    }
}
