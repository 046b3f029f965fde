/*
 * Plain inspector-set melee stats that MeleeWeapon reads and partly overwrites.
 */
using UnityEngine;

public class MeleeData : MonoBehaviour
{
    public float attackDelay;
    public int power;
    public int impact;
    public int range;
    public float meleeSpeed;
    public int meleeDamage;
    public string id;
}
