/// <summary>
/// The condition effects a character carries; Serialized ones are the objects in CharModel.conditionsFX.
/// </summary>
public class ConditionFXData
{
    public enum ResourceType
    {
        None,
        Serialized
    }
}
