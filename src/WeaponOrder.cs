/*
 * Serializable data pairing a WEAPONCHANGE value with weapon and chance integer arrays.
 */
using UnityEngine;

[System.Serializable]
public class WeaponOrder
{
    public WEAPONCHANGE weaponChange;
    public int[] whichWeapon;
    public int[] chanceWeapon;
}
