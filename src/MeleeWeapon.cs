/*
 * Applies melee damage and tracks a timed hit window for one attacker. Awake fixes power, Attack
 * deals impact times power to a Health, and MeleeStart opens the window that LateUpdate closes
 * once attackDelay has elapsed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeleeWeapon : MonoBehaviour
{
    public CharModel attackerModel;
    public MeleeData weaponData;
    public bool hiting;

    Health target;
    float shootCooldown;
    public System.Action onMeleeStarted;
    public System.Action onMeleeEnded;

    private void Awake()
    {
        if (!attackerModel.isBot)
        {
            // Players take power from the metadata "damage" value for this weapon id, while bots
            // use a flat 10.
            weaponData.power = Singleton<MetaData>.Instance.weapons[weaponData.id].GetInt("damage").Value;
        }
        else
        {
            weaponData.power = 10;
        }
    }
    public void Attack(Health targetHealth)
    {
        target = targetHealth;

        if (target != null)
        {
            // For example, impact 2 and power 10 deal 20.
            target.Damage(weaponData.impact * weaponData.power, false,attackerModel);
        }
    }
    public void MeleeStart()
    {
        hiting = true;
        shootCooldown = weaponData.attackDelay;
    }
    public void StopHiting()
    {
        hiting = false;
    }
    void LateUpdate()
    {
        if (shootCooldown > 0)
        {
            shootCooldown -= Time.deltaTime;
        }
        else
        {
            StopHiting();
        }
    }

    IEnumerator AttackRoutine()
    {
        while (true)
        {
            StopAllCoroutines();
            yield return new WaitForSeconds(0);
        }
    }
}
