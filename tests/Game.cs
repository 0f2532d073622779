using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the scenes through the host's commands and returns what the game printed.</summary>
static class Game
{
    public static string Play(params string[] commands)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Engine.Build = Scenes.Build;
        foreach (var command in commands)
            Host.Command(command);
        return output.ToString();
    }

    public static string Load(int scene, params string[] commands)
    {
        SceneManager.LoadScene(scene);
        return Play(commands);
    }

    /// <summary>Loads a level without cut scenes and closes its tutorial panel, so that time runs.</summary>
    public static string Level(int scene, params string[] commands)
    {
        Load(scene, "wait 0.1", "click Start");
        return Play(commands);
    }

    public static int Count(string output, string line) => output.Split(line).Length - 1;

    public static void Before(string output, string first, string then)
    {
        Assert.Contains(first, output);
        Assert.Contains(then, output);
        Assert.True(output.IndexOf(first) < output.IndexOf(then), first + " comes before " + then);
    }
}
