using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, from empty PlayerPrefs, and feeds it command lines.</summary>
static class Play
{
    static StringWriter output;

    public static string Output => output.ToString();

    /// <summary>A first launch with the given saved values; keeps what was printed from here on.</summary>
    public static void Launch(params (string key, int value)[] saved)
    {
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        Relaunch();
    }

    /// <summary>Starts the player again on the PlayerPrefs it has, and runs until the game scene is up.</summary>
    public static void Relaunch()
    {
        PluginsManager.instance = null;
        UnityEngine.Random.InitState(7);
        output = new StringWriter();
        Console.SetOut(output);
        Scenes.Launch();
    }

    public static void Run(params string[] lines)
    {
        foreach (var line in lines) Program.Execute(line);
    }

    public static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);
    public static T Get<T>(string name) => Find(name).GetComponent<T>();
    public static bool Shown(string name) => Find(name).activeInHierarchy;
    public static string Text(string name) => Get<UILabel>(name)?.text ?? Get<TextMesh>(name).text;

    /// <summary>What was printed since the last call.</summary>
    public static string Printed()
    {
        string text = Output;
        output.GetStringBuilder().Clear();
        return text;
    }
}
