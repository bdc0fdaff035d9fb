// The host: does the engine's part of starting the game. It registers the menu and game scenes,
// loads the menu and runs frames, taking typed commands from standard input.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        Start();
        Console.WriteLine("Commands: press NAME | hold NAME VALUE | click NAME | wait SECONDS | show | inspect NAME | quit");
        string line;
        while ((line = Console.ReadLine()) != null && !Engine.QuitRequested)
        {
            line = line.Trim();
            if (line == "quit") break;
            if (line.Length > 0) Console.WriteLine(Command(line));
        }
    }

    /// <summary>Registers the scenes, sets the platform to Android and loads the menu.</summary>
    public static void Start()
    {
        Engine.Reset();
        Engine.RegisterScene(1, Scenes.Menu);
        Engine.RegisterScene(2, Scenes.Game);
        Application.platform = RuntimePlatform.Android;
        Engine.LoadNow(1);
        Engine.Frame();
    }

    /// <summary>Runs one typed command and returns what it shows.</summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "press":
                Input.Press(arg);
                Frame();
                return "ok";
            case "hold":
                int cut = arg.LastIndexOf(' ');
                if (cut < 0 || !float.TryParse(arg.Substring(cut + 1), out float value)) return "usage: hold NAME VALUE";
                string name = arg.Substring(0, cut).Trim('"');
                Input.SetAxis(name, value);
                Input.SetButton(name, value != 0);
                return "ok";
            case "click":
                var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == arg && b.enabled && UnderCanvas(b.transform));
                if (button == null) return "no active button " + arg;
                button.onClick.Invoke();
                Frame();
                return "ok";
            case "wait":
                if (!float.TryParse(arg, out float seconds)) return "usage: wait SECONDS";
                Engine.Run(seconds);
                return "ok";
            case "show":
                return Show();
            case "inspect":
                return Inspect(arg);
            default:
                return "unknown command: " + words[0];
        }
    }

    /// <summary>One frame, and one more after a scene load so that the new scene has started.</summary>
    static void Frame()
    {
        int loads = Engine.SceneLoads;
        Engine.Frame();
        if (Engine.SceneLoads != loads) Engine.Frame();
    }

    static bool UnderCanvas(Transform t)
    {
        for (; t != null; t = t.parent)
            if (t.GetComponent<Canvas>() is Canvas c && c.enabled) return true;
        return false;
    }

    /// <summary>Every active object under the enabled canvases, then the scene and time scale.</summary>
    public static string Show()
    {
        var text = new System.Text.StringBuilder();
        foreach (var canvas in Object.FindObjectsOfType<Canvas>().Where(c => c.enabled))
            if (canvas.transform.parent == null || !UnderCanvas(canvas.transform.parent)) Draw(canvas.transform, 0, text);
        text.Append($"scene {Application.loadedLevel}, time scale {Time.timeScale}");
        return text.ToString();
    }

    static void Draw(Transform t, int depth, System.Text.StringBuilder text)
    {
        string line = t.name;
        if (t.GetComponent<Text>() is Text label) line += ": " + label.text.Replace("\n", " ") + (label.color == Color.red ? " (red)" : "");
        if (t.GetComponent<Slider>() is Slider slider) line += ": " + slider.value;
        if (t.GetComponent<Button>() != null) line = "[" + t.name + "]";
        text.Append(new string(' ', depth * 2)).AppendLine(line);
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) Draw(t.GetChild(i), depth + 1, text);
    }

    /// <summary>The object's active state, pose, and each component's fields and values.</summary>
    public static string Inspect(string name)
    {
        var g = Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? Engine.Objects.FirstOrDefault(o => o.name == name);
        if (g == null) return "no object " + name;
        var text = new System.Text.StringBuilder();
        text.AppendLine($"{g.name}: {(g.activeInHierarchy ? "active" : "inactive")}, position {g.transform.position}, rotation {g.transform.eulerAngles}");
        foreach (var c in g.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            text.AppendLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.Name.Contains('<')))
                    text.AppendLine($"    {f.Name} = {Format(f.GetValue(c))}");
                foreach (var p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.PropertyType.IsValueType))
                    text.AppendLine($"    {p.Name} = {Format(p.GetValue(c))}");
            }
        }
        return text.ToString().TrimEnd();
    }

    static string Format(object v)
    {
        if (v is Object o) return o ? o.name : "null";
        if (v == null) return "null";
        if (v is IEnumerable list && !(v is string)) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
        return v.ToString();
    }
}
