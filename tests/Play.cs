// Plays the game as a player would: the host's scenes, frames stepped at once, keys pressed, the printed lines kept.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Play
{
    public static StringWriter Screen;

    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "blacksmith-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Starts the game for the player in the Steam folder and waits until the main menu takes keys (or the seconds given).</summary>
    public static void Start(string user, string folder, float seconds = 8)
    {
        Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", folder);
        Environment.SetEnvironmentVariable("STEAM_STANDIN_USER", user);
        Screen = new StringWriter();
        PlayerLoop.Output = Screen;
        Scenes.Register();
        SceneManager.LoadScene("splash_scene");
        Seconds(seconds);
    }

    public static void Seconds(float seconds)
    {
        for (int i = 0; i < seconds * 60; i++)
            PlayerLoop.Step();
    }

    public static void Key(KeyCode key, float seconds = 0.5f)
    {
        Input.PressKey(key);
        Seconds(seconds);
    }

    /// <summary>The last line printed for the object, without its name, or null.</summary>
    public static string Last(string who)
    {
        string line = Screen.ToString().Split('\n').Select(l => l.TrimEnd('\r')).LastOrDefault(l => l.StartsWith("[" + who + "] "));
        return line == null ? null : line.Substring(who.Length + 3);
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>Plays a single game from the menu's Play: the tutorial skipped, the right tool on the coming boxes every 0.15 s, then the wrong one, and waits for the end panel.</summary>
    public static void SingleGame(int hits)
    {
        Key(KeyCode.Return, 3);
        Key(KeyCode.X, 1);
        MoveBox m = GameManager.Instance.playerManager[0].moveBox;
        for (int i = 0, first = m.indexFirstBox; i <= hits; i++)
            Key((m.lista[(first + i) % m.lista.Count].GetTypeBox() == BoxType.blue) == (i < hits) ? KeyCode.D : KeyCode.A, 0.15f);
        Seconds(3);
    }
}
