/// <summary>
/// Two values a spawner's type can take: PROGRESSIVE or REPEATED.
/// </summary>
public enum SpawnerType
{
    PROGRESSIVE,
    REPEATED
}
