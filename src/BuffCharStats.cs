using System;
using UnityEngine;

[Serializable]
public class CharStatsModifiers
{
    public enum CharStatsType
    {
        HEALTH,
        MOVESPEED,
        RESISTENCE,
        MAX_HEALTH
    };

    /// <summary>
    /// One change to a character stat, used by CharModel.AddStatsModifier.
    /// </summary>
    public CharStatsType charStat;
    public float valueIncrease;
}

public class BuffCharStats : Buff
{
    public CharStatsModifiers[] statsModifiers;
    public CharModel target;

    /// <summary>
    /// The same modifier array is added now and removed when the buff ends. An inactive character
    /// gets nothing: base.DoBuff then leaves controller unset.
    /// </summary>
    public override void DoBuff(BuffControl _controller)
    {
        target = _controller.GetComponent<CharModel>();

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
