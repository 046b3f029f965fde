/// <summary>
/// In MapZone's scale order, TINY to HUGE; OTHER zones are placed by hand and never filled.
/// </summary>
public enum LevelZoneSize
{
    TINY,
    SMALL,
    MEDIUM,
    LARGE,
    HUGE,
    OTHER
}
