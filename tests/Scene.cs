using System;
using System.Collections.Generic;
using System.IO;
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

    /// <summary>What the stand-in logged as errors (thrown exceptions included) while it ran.</summary>
    protected static string Errors(Action run)
    {
        var errors = new StringWriter();
        var before = Console.Error;
        Console.SetError(errors);
        try { run(); } finally { Console.SetError(before); }
        return errors.ToString();
    }
}

/// <summary>Put on a template, it lists every copy made of it.</summary>
public class Spawned : MonoBehaviour
{
    public static List<GameObject> all = new List<GameObject>();
    public static List<Vector3> at = new List<Vector3>();
    void Awake() { all.Add(gameObject); at.Add(transform.position); }
}
