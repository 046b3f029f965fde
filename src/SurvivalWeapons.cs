/*
 * Defines a weapon stats asset created from the editor's ScriptableObject menu. The shop, the
 * player's weapon change and the bots read their weapons from these assets.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WeaponSurvivor", menuName = "ScriptableObject/SurvivalMode/Weapon", order = 1)]   
public class SurvivalWeapons : ScriptableObject 
{
    public string weaponID;
    public string WeaponName;
    public string WeaponSkinName;
    public string BulletResourceName;
    public string AnimationName;
    public string SoundName;
    public string poolyName;

    public int Damage;
    [HideInInspector]
    public int SoftPrice;
    /// <summary>
    /// The price the shop charges and shows.
    /// </summary>
    public int HardPrice;
    public int Range;
    public int BulletsPerShot;
    public int MagSize;
    public float RateOfFire;
    public float ReloadSpeed;
    public float BulletSpeed;
    public float Stability;
    public float CriticalChance;
    public float Handling;
    public float DelayBetweenShots;
}
