/*
 * Applies one of three difficulty profiles to the sibling BotControl and makes its random
 * shot-burst and dash decisions. One second after Start it hooks BotControl.BackToPatrol onto the
 * weapon's shot event, copies the chosen StatusBot's aim limit, follow chance and delay range, and
 * rolls the first burst length. BotControl then calls ShuffleShotAmout after each burst and
 * ShuffleDash on each detected shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BotLVL : MonoBehaviour
{
    BotControl botControl;
    public BotDifficult botLevel;
    public StatusBot statusEasy, statusNormal, statusHard;

    /// <summary>
    /// Burst lengths indexed 0 to 2; every shuffle can read all three, so the array needs at least
    /// three entries.
    /// </summary>
    [Header("Stats All Bot")] public int[] shotAmouts;

    /// <summary>
    /// Read by BotControl.RandomChangeTurret when it decides whether to fire the special.
    /// </summary>
    [Range(0, 100)] public int chanceTurretEasyShot, chanceTurretNormalShot, chanceTurretHardShot;

    // Use this for initialization
    void Start()
    {
        botControl = GetComponent<BotControl>();
        StartCoroutine(IESetupAction());
    }

    /// <summary>
    /// When the wait ends BotControl.Start has run; bursts only begin counting after this
    /// subscription, and a botLevel outside the three values leaves BotControl untouched.
    /// </summary>
    IEnumerator IESetupAction()
    {
        yield return new WaitForSeconds(1);

        if (botLevel == BotDifficult.EASY)
        {
            botControl.charModel.weapon.onShootFired += botControl.BackToPatrol;
            botControl.angleLimit = statusEasy.angleLimit;
            botControl.chanceToFollow = statusEasy.chanceToFollow;
            botControl.maxDelayAction = statusEasy.maxDelay;
            botControl.minDelayAction = statusEasy.minDelay;
            ShuffleShotAmoutEasy();
        }

        if (botLevel == BotDifficult.MEDIUM)
        {
            botControl.charModel.weapon.onShootFired += botControl.BackToPatrol;

            botControl.angleLimit = statusNormal.angleLimit;
            botControl.chanceToFollow = statusNormal.chanceToFollow;
            botControl.maxDelayAction = statusNormal.maxDelay;
            botControl.minDelayAction = statusNormal.minDelay;
            ShuffleShotAmoutNormal();
        }

        if (botLevel == BotDifficult.HARD)
        {
            botControl.charModel.weapon.onShootFired += botControl.BackToPatrol;

            botControl.angleLimit = statusHard.angleLimit;
            botControl.chanceToFollow = statusHard.chanceToFollow;
            botControl.maxDelayAction = statusHard.maxDelay;
            botControl.minDelayAction = statusHard.minDelay;
            ShuffleShotAmoutHard();
        }
    }
    
    
    
    
    public void ShuffleShotAmout()
    {
        if (botLevel == BotDifficult.EASY)
        {
            ShuffleShotAmoutEasy();
        }
        if (botLevel == BotDifficult.MEDIUM)
        {
            ShuffleShotAmoutNormal();
        }
        if (botLevel == BotDifficult.HARD)
        {
            ShuffleShotAmoutHard();
        }
    }
    
    /// <summary>
    /// Thresholds are cumulative: a 0–99 roll at or below chanceHardShot picks shotAmouts[2], else
    /// at or below chanceNormalShot picks [1], else [0]. Hard 20 and normal 60 give 21, 40 and 39
    /// chances in 100.
    /// </summary>
    private void ShuffleShotAmoutEasy()
    {
        int random;
        random = Random.Range(0, 100);
        if (random <= statusEasy.chanceHardShot)
        {
            botControl.shotAmount = shotAmouts[2];
        }
        else if (random <= statusEasy.chanceNormalShot)
        {
            botControl.shotAmount = shotAmouts[1];
        }
        else
        {
            botControl.shotAmount = shotAmouts[0];
        }
    }
    
    /// <summary>
    /// Same cumulative roll, using the normal profile's thresholds.
    /// </summary>
    private void ShuffleShotAmoutNormal()
    {
        int random;
        random = Random.Range(0, 100);
        if (random <= statusNormal.chanceHardShot)
        {
            botControl.shotAmount = shotAmouts[2];
        }
        else if (random <= statusNormal.chanceNormalShot)
        {
            botControl.shotAmount = shotAmouts[1];
        }
        else
        {
            botControl.shotAmount = shotAmouts[0];
        }
    }
    
    /// <summary>
    /// Same cumulative roll, using the hard profile's thresholds.
    /// </summary>
    private void ShuffleShotAmoutHard()
    {
        int random;
        random = Random.Range(0, 100);
        if (random <= statusHard.chanceHardShot)
        {
            botControl.shotAmount = shotAmouts[2];
        }
        else if (random <= statusHard.chanceNormalShot)
        {
            botControl.shotAmount = shotAmouts[1];
        }
        else
        {
            botControl.shotAmount = shotAmouts[0];
        }
    }
    
    /// <summary>
    /// One 0–99 roll per call. Above a quarter of max HP the bot dashes when the roll is at most
    /// chanceToDash; at or below it the roll is doubled first, so with chanceToDash 40 the odds
    /// fall from 41 to 21 in 100.
    /// </summary>
    public void ShuffleDash()
    {
        int random;
        random = Random.Range(0, 100);
        if(botLevel == BotDifficult.EASY)
        {
            if (botControl.charModel.health.hp > botControl.charModel.health.maxHP / 4)
            {
                if (random <= statusEasy.chanceToDash)
                {
                    botControl.DoDash();
                }
            }
            else
            {
                random = random * 2;

                if (random <= statusEasy.chanceToDash)
                {
                    botControl.DoDash();
                }
            }
        }
        if (botLevel == BotDifficult.MEDIUM)
        {
            if (botControl.charModel.health.hp > botControl.charModel.health.maxHP / 4)
            {
                if (random <= statusNormal.chanceToDash)
                {
                    botControl.DoDash();
                }
            }
            else
            {
                random = random * 2;

                if (random <= statusNormal.chanceToDash)
                {
                    botControl.DoDash();
                }
            }
        }
        if (botLevel == BotDifficult.HARD)
        {
            if (botControl.charModel.health.hp > botControl.charModel.health.maxHP / 4)
            {
                if (random <= statusHard.chanceToDash)
                {
                    botControl.DoDash();
                }
            }
            else
            {
                random = random * 2;

                if (random <= statusHard.chanceToDash)
                {
                    botControl.DoDash();
                }
            }
        }
    }
}
