/*
 * A buff that heals or damages the character's Health by amount every timeBetweenRegen seconds.
 * The coroutine keeps running until onBuffEnded stops it, or until the character's buff list is
 * empty.
 */
using System;
using System.Collections;
using UnityEngine;

public class BuffRegeneration : Buff
{
    public enum RegenerationType
    {
        HEALTH,
        DAMAGE
    };

    public RegenerationType regenType;

    public Health health;
    public float timeBetweenRegen;
    public int amount;
    private int _durationStep;

    private CharModel model;
    private Coroutine regenerationRoutine;
    

    public override void DoBuff(BuffControl _controller)
    {
        
        model = _controller.GetComponent<CharModel>();
        // Checked here as well as in base.DoBuff, so for an inactive character neither health nor
        // the coroutine is ever set up.
        if (!model.CharControler.activeChar)
        {
            return;
        }

        health = model.health;
        base.DoBuff(_controller);
        onBuffEnded += EndStats;
        regenerationRoutine = StartCoroutine(RegenerationRoutine());
    }

    private void EndStats()
    {
        if (regenerationRoutine != null)
            StopCoroutine(regenerationRoutine);
    }

    IEnumerator RegenerationRoutine()
    {
        while (true)
        {
            // Each tick waits a full interval first. With timeBetweenRegen 1 and duration 5, the
            // ticks come about once a second until the base timer ends the buff.
            yield return new WaitForSeconds(timeBetweenRegen);

            switch (regenType)
            {
                case RegenerationType.HEALTH:
                    health.Heal(amount);
                    break;
                case RegenerationType.DAMAGE:
                    health.Damage(amount);
                    break;
            }

            // Checked after each tick, so one last heal or damage is applied before the loop
            // notices the list is empty.
            if (model.buffController.buffList.Count < 1)
                break;
        }
    }
}
