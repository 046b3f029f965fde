/// <summary>
/// Picks SetText's style: CRITICAL appends "!", HEALING prefixes "+", NORMAL is plain.
/// </summary>
public enum DamageTextType
{
    NORMAL,
    CRITICAL,
    HEALING
}
