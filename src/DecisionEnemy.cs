/*
 * Base for enemy decisions; Decide reads one controller and returns a bool.
 */
using UnityEngine;

public abstract class DecisionEnemy : ScriptableObject
{
    public abstract bool Decide(StateControlEnemy controller);
}
