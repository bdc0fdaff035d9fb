// Test helpers: start the example, run its typed commands, find scene objects, and collect log lines.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    public static readonly List<string> Log = new List<string>();

    /// <summary>Starts the example at the main menu, collecting the log.</summary>
    public static void Menu()
    {
        Log.Clear();
        Debug.sink = Log.Add;
        Program.Start();
    }

    /// <summary>From the menu into the given level, past the intro and its instruction.</summary>
    public static void Play(int level = 1)
    {
        Menu();
        if (level > 1)
        {
            GameManager.Instance.CurrentLevel = level;
            GameManager.Instance.SessionStatus = 1;
        }
        Do("click Play");
        Do("click Skip");
        Do("click OK");
    }

    public static string Do(string command)
    {
        string result = Program.Command(command);
        if (!command.StartsWith("show") && !command.StartsWith("inspect")) Assert.Equal("ok", result);
        return result;
    }

    public static GameObject Find(string name) =>
        Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? Engine.Objects.First(o => o.name == name);
    public static T Get<T>(string name) => Find(name).GetComponent<T>();
    public static bool Active(string name) => Find(name).activeInHierarchy;
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
}
