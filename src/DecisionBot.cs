/*
 * Base asset type for bot decisions; each one gives a yes or no answer for a given BotControl.
 */
using UnityEngine;

public abstract class DecisionBot : ScriptableObject
{
    public abstract bool Decide(BotControl controller);
}
