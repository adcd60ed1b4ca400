// Stand-in for Unity's keyboard input, GUI key events, PlayerPrefs and JsonUtility.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Space, Return, Escape, Backspace, UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum EventType
    {
        KeyDown,
        Repaint
    }

    public static class Input
    {
        static readonly List<KeyCode> down = new List<KeyCode>(), next = new List<KeyCode>();

        public static void PressKey(KeyCode key) => next.Add(key);

        public static bool anyKeyDown => down.Count > 0;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void BeginFrame()
        {
            down.Clear();
            down.AddRange(next);
            next.Clear();
            Event.current = new Event { type = down.Count > 0 ? EventType.KeyDown : EventType.Repaint, keyCode = down.FirstOrDefault() };
        }

        internal static void Reset()
        {
            next.Clear();
            BeginFrame();
        }
    }

    public class Event
    {
        public static Event current { get; internal set; } = new Event { type = EventType.Repaint };
        public EventType type { get; internal set; }
        public KeyCode keyCode { get; internal set; }
        public bool isKey => type == EventType.KeyDown;
    }

    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.json";
        static Dictionary<string, int> ints;

        static Dictionary<string, int> Ints => ints ??= File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(file))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Ints[key] = value;
        public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(Ints));
        internal static void Reset() => ints = null;
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// Public properties are written here as well, and private [SerializeField] fields are left
        /// out, unlike Unity's JsonUtility, which writes only public and [SerializeField] fields.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
