// The host's part: starts the engine stand-in with the scenes of Scenes.cs, loads the first scene and runs
// frames, taking the player's actions from standard input, one a line:
//   frames N | tap | click NAME | slide NAME VALUE | back | show
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>Starts a new run of the game with its saved preferences in prefsFolder.</summary>
    public static void Start(string prefsFolder)
    {
        Engine.Reset();
        Application.persistentDataPath = prefsFolder;
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(Global.SCENE_SEQUENCE[0]);
    }

    /// <summary>Carries out one action line; what the game shows is written to output.</summary>
    public static void Act(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        string argument = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "frames":
                for (int i = int.Parse(argument); i > 0 && !Application.quitRequested; i--)
                {
                    Engine.Frame();
                }
                break;
            case "tap":
                Input.AddTouch(false);
                Engine.Frame();
                break;
            case "click":
                Button button = Find(argument)?.GetComponent<Button>();
                if (button == null || !button.enabled)
                {
                    output.WriteLine("no active button " + argument);
                    break;
                }
                button.onClick.Invoke();
                Engine.Frame();
                break;
            case "slide":
                int space = argument.LastIndexOf(' ');
                Slider slider = space < 0 ? null : Find(argument.Substring(0, space))?.GetComponentInChildren<Slider>();
                if (slider == null)
                {
                    output.WriteLine("no active slider " + argument);
                    break;
                }
                slider.value = float.Parse(argument.Substring(space + 1), CultureInfo.InvariantCulture);
                Engine.Frame();
                break;
            case "back":
                Input.HoldKey(KeyCode.Escape);
                Engine.Frame();
                break;
            case "show":
                foreach (Text text in Engine.ActiveObjects().Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled))
                {
                    output.WriteLine("{0}: {1}", text.name, text.text.Replace("\r", string.Empty).Replace("\n", "\\n"));
                }
                output.WriteLine("--");
                break;
            default:
                output.WriteLine("unknown action " + line);
                break;
        }
    }

    private static GameObject Find(string nameOrTag)
    {
        return GameObject.Find(nameOrTag) ?? GameObject.FindGameObjectWithTag(nameOrTag);
    }

    public static void Main()
    {
        Start(Environment.GetEnvironmentVariable("CLIMBER_PREFS") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "climber"));
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Act(line, Console.Out);
        }
    }
}
