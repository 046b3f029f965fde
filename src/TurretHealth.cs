/*
 * Heals every Transform in targePlayer by healValor once each delayHeal seconds, through its
 * Health component; the list is filled from outside this code.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurretHealth : MonoBehaviour
{
    public ZoneDetect turretDetect;
    public int healValor;

    [Header("Heal Time")]
    public float delayHeal;
    private float currentTimeHeal;

    [Header("Explosion")]
    public int delayExplode;
    private float currentTimeExplode;
    public MeshRenderer[] mesh;
    public Material normal;
    public Material red;

    [Header("Detect Players")]
    public List<Transform> targePlayer;
    Collider[] playersDetect;
    LayerMask mask;

    private void LateUpdate()
    {
        currentTimeHeal += Time.deltaTime;
        // The check is strict and the timer restarts from zero, which drops any overshoot. With
        // delayHeal 2 and 0.5 s frames, the sums go 0.5, 1, 1.5, 2 and 2.5, so healing happens on
        // the fifth frame.
        if (currentTimeHeal > delayHeal)
        {
            HealPlayer();
        }
    }

    void HealPlayer()
    {
        currentTimeHeal = 0f;

        if(targePlayer != null && targePlayer.Count > 0)
        {
            for (int i = 0; i < targePlayer.Count; i++)
            {
                // Every entry must carry a Health component, or this call throws.
                targePlayer[i].GetComponent<Health>().Heal(healValor);
            }
        }
    }
}
