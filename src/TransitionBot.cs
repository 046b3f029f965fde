/*
 * Pairs a DecisionBot with the BotStates chosen for a true or a false result.
 */
using UnityEngine;
using System;

[Serializable]
public class TransitionBot
{
    public DecisionBot decision;
    public BotStates trueState;
    public BotStates falseState;
}
