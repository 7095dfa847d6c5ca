using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene; the stand-in's state is static.</summary>
public abstract class EngineTest
{
    protected EngineTest() => Engine.Clear();

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    /// <summary>Runs frames until the condition holds, failing after a bound.</summary>
    protected static void FramesUntil(Func<bool> condition)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < 1000, "condition never held");
            Engine.Frame();
        }
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

    /// <summary>What the action writes to standard output and standard error (Debug.Log and Debug.LogError).</summary>
    protected static string Logged(Action action)
    {
        TextWriter output = Console.Out, error = Console.Error;
        var log = new StringWriter();
        Console.SetOut(log);
        Console.SetError(log);
        try { action(); }
        finally
        {
            Console.SetOut(output);
            Console.SetError(error);
        }
        return log.ToString();
    }

    protected static RaceScene Started(Func<NetworkManagerUI, UnityEngine.UI.Button> button)
    {
        RaceScene s = Scenes.Race();
        Engine.Frame();
        button(s.Menu).onClick.Invoke();
        Engine.Frame();
        return s;
    }
}
