/*
 * A state asset holding action and transition arrays. UpdateState applies them in that order, each
 * against the single StateControlEnemy passed in, so one asset can serve many enemies.
 */
using UnityEngine;

/// <summary>
/// One state of the zombie state machine: runs its actions each tick, then its transitions.
/// </summary>
[CreateAssetMenu(fileName = "State", menuName = "Scriptable Objects/States/New State")]
public class StatesEnemy : ScriptableObject
{
    public string nameState;
    public EnemyAction[] actions;
    public TransitionEnemy[] transitions;
    public Color sceneGizmoColor = Color.gray;

    public void UpdateState(StateControlEnemy controller)
    {
        DoActions(controller);
        CheckTransitions(controller);
    }

    private void DoActions(StateControlEnemy controller)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].Act(controller);
        }
    }

    private void CheckTransitions(StateControlEnemy controller)
    {
        // Every transition requests a state change on either outcome. With several transitions,
        // the controller receives one request per entry, in array order.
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
