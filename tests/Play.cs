using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game in this process as the example does: the example's scenes, the player's actions, and
/// what shows or gets printed. Each start is a new run of the program over the same saved preferences.
/// </summary>
public sealed unsafe class Play
{
    public readonly string prefs;
    private readonly StringWriter log = new StringWriter();
    public string startLog;

    public Play(string prefs = null)
    {
        this.prefs = prefs ?? Path.Combine(Path.GetTempPath(), "climber-test-" + Guid.NewGuid().ToString("N"));
        Restart();
    }

    /// <summary>A new run: the game's statics as a fresh process has them, then the title loads.
    /// Returns what the start printed.</summary>
    public string Restart()
    {
        foreach (Type type in typeof(Global).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, null);
                }
            }
            // The static initializers run again, as in a new process.
            if (type.TypeInitializer != null)
            {
                ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
            }
        }
        Console.SetOut(log);
        Host.Start(prefs);
        return startLog = Do("frames 90");
    }

    /// <summary>Carries out action lines; returns what they printed, the game's log included.</summary>
    public string Do(string actions)
    {
        log.GetStringBuilder().Clear();
        foreach (string line in actions.Split('\n'))
        {
            Host.Act(line, log);
        }
        return log.ToString();
    }

    /// <summary>Saved progress as GPGSActivation keeps it, then a new run over it.</summary>
    public void Saved(string key, object value)
    {
        if (value is string text)
        {
            PlayerPrefs.SetString(key, text);
        }
        else
        {
            PlayerPrefs.SetInt(key, (int)value);
        }
        PlayerPrefs.Save();
        Restart();
    }

    /// <summary>Runs frames until the condition holds; fails after limit frames.</summary>
    public void Until(Func<bool> condition, int limit = 3000)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < limit, "the condition did not come within " + limit + " frames");
            Do("frames 1");
        }
    }

    /// <summary>From the title: Start, a tap, and no other touch until a bar ends the run.</summary>
    public void PlayUntilGameOver()
    {
        Do("click Start\nframes 60\ntap");
        Until(() => LocalManager.isGameOver, 5000);
        Do("frames 1");
    }

    public static GameObject Player { get { return GameObject.Find("Player"); } }

    /// <summary>The text of the active Text named name, or null when none shows.</summary>
    public string Text(string name)
    {
        string prefix = name + ": ";
        return Do("show").Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length)).FirstOrDefault();
    }
}
