using System;
using UnityEngine;

[Serializable]
public class WeaponStatsModifiers
{
    public enum WeaponStats
    {
        DAMAGE,
        CRITICAL,
        FIRERATE,
        RELOADSPEED,
    };

    public WeaponStats weaponStat;
    /// <summary>
    /// Each entry changes one weapon stat; the weapon decides how multiplier and valueIncrease are
    /// used.
    /// </summary>
    public float multiplier;
    public int valueIncrease;
}

public class BuffChangeWeaponStats : Buff
{
    public WeaponStatsModifiers[] statsModifiers;
    public Weapon target;

    /// <summary>
    /// target is set before base.DoBuff, so EndStats later undoes the change on the same weapon.
    /// An inactive character gets nothing: base.DoBuff then leaves controller unset.
    /// </summary>
    public override void DoBuff(BuffControl _controller)
    {
        target = _controller.GetComponent<CharModel>().weapon;

        base.DoBuff(_controller);
        if (controller == null) return;
        target.AddStatsModifier(statsModifiers);
        onBuffEnded += EndStats;
    }

    private void EndStats()
    {
        target.RemoveStatsModifier(statsModifiers);
    }
}
