// Stand-in for the Unity engine, not Unity itself: time, input that the host feeds, settings,
// PlayerPrefs, scenes and resources, with only the members that the game's scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, LeftShift, LeftControl, LeftAlt, Mouse0, Mouse1,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        /// <summary>Takes the keys held now and those pressed and let go since the last frame.</summary>
        internal static void Next()
        {
            held = new HashSet<KeyCode>(Engine.keys);
            down = new HashSet<KeyCode>(Engine.downs);
            up = new HashSet<KeyCode>(Engine.ups);
            Engine.downs.Clear();
            Engine.ups.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(Enum.Parse<KeyCode>(name, true));
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>
        /// Horizontal and Vertical read only W, A, S and D and jump straight between -1, 0 and 1,
        /// while Unity's default axes also take the arrow keys and ease toward the target value.
        /// </summary>
        public static float GetAxis(string axisName) => axisName switch
        {
            "Horizontal" => Pair(KeyCode.D, KeyCode.A),
            "Vertical" => Pair(KeyCode.W, KeyCode.S),
            "Mouse X" => Engine.mouseX,
            "Mouse Y" => Engine.mouseY,
            _ => 0
        };

        static float Pair(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);

        /// <summary>
        /// Always the screen centre, while Unity reports where the pointer really is.
        /// </summary>
        public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 whatever the window.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Gives the working directory, while Unity gives a per-user application data folder.
        /// </summary>
        public static string persistentDataPath => Directory.GetCurrentDirectory();
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Player" };
        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
    }

    /// <summary>Kept in memory; Save writes them to a file, read at the first use.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Prefs[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void Save() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance) => Engine.prefabs.TryGetValue(path, out Object o) ? o : null;
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone => progress >= 1;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are the builders that the host registers in Engine.scenes; a load comes at the next frame's start.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            return Engine.loading = new AsyncOperation();
        }
    }
}

namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T> { }
}
