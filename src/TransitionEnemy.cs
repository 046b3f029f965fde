/// <summary>
/// Serializable pairing of a DecisionEnemy with two StatesEnemy targets, trueState and falseState.
/// </summary>
[System.Serializable]
public class TransitionEnemy{
    public DecisionEnemy decision;
    public StatesEnemy trueState;
    public StatesEnemy falseState;
}
