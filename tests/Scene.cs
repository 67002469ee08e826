using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts from an empty scene at time 0; the engine stand-in is one per process.</summary>
public abstract class Scene
{
    protected Scene()
    {
        Host.Reset();
        Spawned.all.Clear();
        Spawned.at.Clear();
    }

    protected static void Press(KeyCode key)
    {
        Host.SetKey(key, true);
        Host.Step();
        Host.SetKey(key, false);
        Host.Step();
    }
}

/// <summary>Put on a template, it lists every copy made of it.</summary>
public class Spawned : MonoBehaviour
{
    public static List<GameObject> all = new List<GameObject>();
    public static List<Vector3> at = new List<Vector3>();
    void Awake() { all.Add(gameObject); at.Add(transform.position); }
}
