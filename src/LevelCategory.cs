/// <summary>
/// A level's theme; its name is a folder in the zone resource paths.
/// </summary>
public enum LevelCategory
{
    CITY
}
