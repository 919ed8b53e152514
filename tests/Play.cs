using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scene afresh with its own stored data and a fixed seed, then
/// plays it by the example's commands.
/// </summary>
public abstract class Play : IDisposable
{
    private readonly string prefs = Path.GetTempFileName();
    protected readonly StringWriter printed = new StringWriter();

    protected Play()
    {
        File.Delete(prefs);
        Console.SetOut(printed);
        Load();
    }

    /// <summary>A later run of the game on the same stored data.</summary>
    protected void Load()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        UnityEngine.Random.InitState(7);
        Scene.Load();
        Player.Frame();
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    protected static GameManager Game { get { return GameManager.Instance; } }
    protected static SaveManager Save { get { return Game.GetComponent<SaveManager>(); } }

    protected static string Text(string name)
    {
        Text text = Program.Find<Text>(name);
        return text == null ? null : text.text;
    }

    protected static bool Shown(string name)
    {
        return Program.Find<Transform>(name) != null;
    }

    protected static bool Tappable(string name)
    {
        Selectable button = Program.Find<Selectable>(name);
        return button.interactable && button.enabled;
    }

    /// <summary>Starts a game in the mode from the start screen, through the prologue on a first play.</summary>
    protected static void NewGame(string mode)
    {
        if (Shown("languageModal")) Run("back");
        Run("tap start", "tap " + mode, "wait 2");
        while (Shown("PROLOGUE")) Run("tap next");
    }

    protected static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }
}
