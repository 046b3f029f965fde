/*
 * Enumerations for objective kinds, mission slots (start, main and two secondaries) and objective
 * trigger states.
 */
using Pathfinding.Ionic.Zlib;
using UnityEngine;


public enum ObjectiveType
{
    KILL_ALL,
    KILL_BOSS,
    WALK_METERS,
    SURVIVE_TIME,
    FINISH_TIME,
    RESCUE_SURVIVOR,
    DESTROY_OBJ,
    COLLECT_OBJ,
    COMPLETED
}

public enum MissionType
{
    START,
    MAIN,
    SECONDARY1,
    SECONDARY2
}

public enum MissionObjectiveType
{
    DISABLED,
    ENABLED,
    PLAYER_COLLISION,
    DEATH
}
