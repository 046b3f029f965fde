using System.Linq;
using UnityEngine;
using UnityEngine.AI;

/// <summary>The zombie prefab as its scene joins it, registered in the pool under its name.</summary>
internal static class Zombies
{
    // A basic zombie: the state controller with Patrol and Death states (no actions, so it stands where it spawns),
    // its animator and sounds, health, hit detection and the game-services kill counter.
    internal static GameObject Register(string name, int hp)
    {
        var zombie = Scene.Object(name, null, false);
        zombie.AddComponent<PhotonView>();
        zombie.AddComponent<Health>();
        zombie.AddComponent<SphereCollider>().isTrigger = true;
        zombie.AddComponent<BulletDetect>().Also(d => { d.myTeam = 1; d.zombies = new WichZombie { zombieNormal = true }; });
        zombie.AddComponent<EnemySoundControl>().aSource = zombie.AddComponent<AudioSource>();
        var animator = zombie.AddComponent<EnemyAnimator>();
        animator.animaZombie = zombie.AddComponent<Animator>();
        animator.animationParametersBools = new[] { "Attack", "Grab", "Death" };
        var control = animator.stateControl = zombie.AddComponent<StateControlEnemy>();
        control.zombieName = name;
        control.agent = zombie.AddComponent<NavMeshAgent>();
        control.boxColliderTouch = zombie.AddComponent<BoxCollider>();
        control.wayPointList = new System.Collections.Generic.List<Transform>();
        control.smokeDeathPivot = zombie.transform;
        control.enemyStats = ScriptableObject.CreateInstance<EnemyStats>().Also(s => { s.startHP = s.hp = hp; s.minSpeed = s.maxSpeed = 2f; });
        control.states = new[] { "Patrol", "Death" }.Select(n => State(n, new EnemyAction[0])).ToArray();
        control.startState = control.states[0];
        control.stateNames = new[] { "", "Idle", "Patrol", "Investigate", "Chase", "NotFound", "Listen" };
        zombie.AddComponent<ZombieGameServices>().basic = true;
        Ez.Pooly.Pooly.Register(name, zombie);
        return zombie;
    }

    // An enemy state with its actions and transitions, as a state asset holds them.
    internal static StatesEnemy State(string name, EnemyAction[] actions, params TransitionEnemy[] transitions)
    {
        return ScriptableObject.CreateInstance<StatesEnemy>().Also(s =>
        {
            s.name = s.nameState = name;
            s.actions = actions;
            s.transitions = transitions;
        });
    }
}
