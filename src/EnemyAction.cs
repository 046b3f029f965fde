/*
 * Base for enemy actions; Act applies the action to one controller per call.
 */
using UnityEngine;

public abstract class EnemyAction : ScriptableObject
{
    public abstract void Act(StateControlEnemy controller);
}
