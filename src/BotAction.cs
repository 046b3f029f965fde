/*
 * Bot behaviour asset; each subclass implements Act for the given BotControl.
 */
using UnityEngine;

public abstract class BotAction : ScriptableObject
{
    public abstract void Act(BotControl controller);
}
