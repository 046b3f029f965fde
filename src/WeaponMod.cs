/*
 * Component with Apply(Weapon) and Remove() entry points, neither of which changes any state.
 */
using UnityEngine;

public class WeaponMod : MonoBehaviour
{
    public void Apply(Weapon weapon)
    {
    }

    public void Remove()
    {

    }
}
