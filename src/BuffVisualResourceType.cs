/// <summary>
/// Mirrors ConditionFXData.ResourceType member for member: the two are compared as ints.
/// </summary>
public enum BuffVisualResourceType
{
    None,
    Serialized
}
