using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in keeps one scene in static state: tests run one at a time, each on a cleared scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    protected SceneTest() => Host.Reset();

    // What action prints.
    protected static string Capture(Action action)
    {
        TextWriter old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try { action(); }
        finally { Console.SetOut(old); }
        return sw.ToString();
    }
}
