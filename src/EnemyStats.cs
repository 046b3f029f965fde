/*
 * Holds per-enemy tuning values: health, damage, speed range, priorities, timers and detection
 * ranges. Actions and decisions read them through controller.enemyStats.
 */
using UnityEngine;

public class EnemyStats : ScriptableObject
{
    public int startHP;

    public int hp;

    public float maxSpeed;

    public float minSpeed;

    public int prioridadeMax;

    public int prioridadeMin;

    public int startDamage;

    public int damage;

    public int idleOrPatrol;

    public float attackRate;

    public float serchingTime;

    public float idleTime;

    public float idleSoundTime;

    public float lookEarRange;

    public float lookEyeRange;

    public float lookRange;

    public float deathTime;
}
