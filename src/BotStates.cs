using UnityEngine;

/// <summary>
/// One state of the bot state machine: runs its actions each tick, then its transitions.
/// </summary>
[CreateAssetMenu(fileName = "BotState", menuName = "ScriptableObject/Bot/State", order = 1)]
public class BotStates : ScriptableObject
{
    public string nameState;
    public BotAction[] actions;
    public TransitionBot[] transitions;

    public void UpdateState(BotControl controller)
    {
        DoActions(controller);
        CheckTransitions(controller);
    }

    private void DoActions(BotControl controller)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].Act(controller);
        }
    }

    private void CheckTransitions(BotControl controller)
    {
        for (int i = 0; i < transitions.Length; i++)
        {
            if (transitions[i].decision.Decide(controller))
            {
                controller.TransitionToState(transitions[i].trueState);
            }
            else
            {
                controller.TransitionToState(transitions[i].falseState);
            }
        }
    }
}
