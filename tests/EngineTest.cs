using System;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine.</summary>
public abstract class EngineTest
{
    protected EngineTest()
    {
        EngineLoop.Reset();
        GameSparks.Server.GameServer.Reset();
    }
}

/// <summary>Builds scene objects the way a scene file would: fields are set before the object wakes.</summary>
public static class Scene
{
    public static GameObject Object(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static T Ui<T>(string name, GameObject parent) where T : Component
    {
        return Object(name, parent).AddComponent<T>();
    }

    /// <summary>Wakes an object built inactive.</summary>
    public static GameObject Activate(GameObject go) { go.SetActive(true); return go; }

    public static T Also<T>(this T value, Action<T> action) { action(value); return value; }
}
