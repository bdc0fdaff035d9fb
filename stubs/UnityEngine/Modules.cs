// Stand-in for the Unity engine: time, input, application, logging, preferences, resources,
// scenes, social, screen and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, fixedTime;
        public static float timeScale = 1, fixedDeltaTime = 0.02f;
        internal static void Reset() { time = deltaTime = fixedTime = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
        internal static void BeginFrame()
        {
            // Each frame advances a fixed 1/60 s scaled by timeScale, for example 0.5/60 at half
            // speed, whatever time really passes. Unity measures the real frame duration.
            deltaTime = timeScale / 60f;
            time += deltaTime;
        }
    }

    public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Escape, Space, Return }

    /// <summary>Fed by the host: a "down" lasts one frame.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void Press(string name) { down.Add(name); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButton(string name, bool value) { if (value) held.Add(name); else held.Remove(name); }
        internal static void EndFrame() => down.Clear();
        internal static void Clear() { held.Clear(); down.Clear(); axes.Clear(); }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString()) || down.Contains(key.ToString());
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetButton(string name) => held.Contains(name) || down.Contains(name);
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
    }

    public enum RuntimePlatform { WindowsPlayer, Android, IPhonePlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform;
        public static int targetFrameRate;
        public static int loadedLevel;
        /// <summary>
        /// Always NotReachable here; Unity reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
        public static void LoadLevel(int index) => Engine.RequestScene(index);
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720; Unity gives the real window or screen size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the host may point it elsewhere.</summary>
        public static Action<string> sink = Console.WriteLine;
        public static void Log(object message) => sink(message?.ToString());
        public static void LogError(object message) { Engine.Errors.Add(message?.ToString()); sink("Error: " + message); }
        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only and lost when the process ends; Unity's PlayerPrefs persist between
        /// runs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        /// <summary>A file path.* in the Resources folder beside the program; a .controller file gives a
        /// RuntimeAnimatorController. Loaded once and kept.</summary>
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var o)) return o;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta")) : null;
            // Only a .controller file yields an object. Any other match, or no match, caches and
            // returns null, where Unity would load an existing asset such as a texture or prefab.
            if (file != null && file.EndsWith(".controller")) o = new RuntimeAnimatorController { name = Path.GetFileName(path) };
            return loaded[path] = o;
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public interface ILocalUser { bool authenticated { get; } }

    /// <summary>Nobody is signed in; ReportScore answers false and no leaderboard can be shown.</summary>
    public static class Social
    {
        class LocalUser : ILocalUser { public bool authenticated => false; }
        public static ILocalUser localUser { get; } = new LocalUser();
        public static void ReportScore(long score, string board, Action<bool> callback) => callback(false);
        public static void ShowLeaderboardUI() => Debug.Log("Social: nobody is signed in, so no leaderboard is shown");
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public int order; public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute { public Type type; public RequireComponent(Type type) { this.type = type; } }
    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string menuName; }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(int buildIndex) => Engine.RequestScene(buildIndex);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }
}
