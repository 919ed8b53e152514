// Loads the scene and plays it by typed commands, one a line, running a frame after each:
// tap NAME, slide NAME VALUE, back, wait SECONDS, screen, pause, quit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scene.Load();
        Player.Frame();
        string line;
        while (!Player.hasQuit && (line = Console.ReadLine()) != null)
        {
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message); }
        }
        if (!Player.hasQuit) Application.Quit();
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "tap": Tap(words[1]); break;
            case "slide": Slide(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
            case "back": Input.Press(KeyCode.Escape); break;
            case "wait": Player.Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); return;
            case "screen": Show(); break;
            case "pause": Player.Pause(true); Player.Pause(false); break;
            case "quit": Application.Quit(); return;
            default: Console.WriteLine("unknown command: " + line); return;
        }
        Player.Frame();
    }

    /// <summary>The active component whose path is NAME or ends with "/NAME".</summary>
    public static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => Path(c.transform) == name || Path(c.transform).EndsWith("/" + name));
    }

    private static string Path(Transform transform)
    {
        return transform.parent == null ? transform.gameObject.name : Path(transform.parent) + "/" + transform.gameObject.name;
    }

    private static void Tap(string name)
    {
        Selectable target = Find<Selectable>(name);
        if (!(target is Button || target is Toggle)) Console.WriteLine("nothing to tap: " + name);
        else if (!target.interactable || !target.enabled) Console.WriteLine("can't tap now: " + name);
        else if (target is Toggle toggle) toggle.isOn = !toggle.isOn;
        else ((Button)target).onClick.Invoke();
    }

    private static void Slide(string name, float value)
    {
        Slider slider = Find<Slider>(name);
        if (slider == null) Console.WriteLine("nothing to slide: " + name);
        else slider.value = value;
    }

    /// <summary>Each active text as path and text, then the buttons that can't be tapped.</summary>
    private static void Show()
    {
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
            Console.WriteLine(Path(text.transform) + ": " + text.text);
        string[] locked = UnityEngine.Object.FindObjectsOfType<Selectable>().Where(s => (s is Button || s is Toggle) && (!s.interactable || !s.enabled))
            .Select(s => s.gameObject.name).ToArray();
        if (locked.Length > 0) Console.WriteLine("can't tap: " + string.Join(", ", locked));
    }
}
