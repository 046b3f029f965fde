public enum LevelZoneSpawnType
{
    ENEMY_SPAWN,
    NEUTRAL,
    REWARDS
}
