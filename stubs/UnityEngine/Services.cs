// Stand-in for the Unity engine: saved settings, typed input, layer names and quitting.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Kept in a plain text file of key=value lines, so values survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// The file's path: the current folder by default.
        /// </summary>
        public static string path = "PlayerPrefs.txt";

        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            var values = Read();
            values[key] = value;
            File.WriteAllLines(path, values.Select(v => v.Key + "=" + v.Value));
        }

        private static Dictionary<string, int> Read()
        {
            if(!File.Exists(path))
            {
                return new Dictionary<string, int>();
            }
            return File.ReadAllLines(path).Select(l => l.Split('=')).Where(p => p.Length == 2)
                .ToDictionary(p => p[0], p => int.Parse(p[1]));
        }
    }

    public enum KeyCode
    {
        A,
        D,
        S,
        W,
        Space
    }

    /// <summary>
    /// The host presses keys and buttons for the next frame and holds the mouse button.
    /// </summary>
    public static class Input
    {
        public static bool mouseHeld;
        private static readonly HashSet<string> pressed = new HashSet<string>();

        /// <summary>
        /// Presses a key (a KeyCode name) or a button (Fire1) for the next frame.
        /// </summary>
        public static void Press(string name) => pressed.Add(name);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());

        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);

        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        internal static void Clear() => pressed.Clear();
    }

    public static class LayerMask
    {
        /// <summary>
        /// Layer names by number: Default, then those the scene adds.
        /// </summary>
        public static readonly List<string> layers = new List<string> { "Default" };

        public static int NameToLayer(string layerName) => layers.IndexOf(layerName);
    }

    public static class Application
    {
        /// <summary>
        /// Set by Quit; the host reads it to stop.
        /// </summary>
        public static bool quitCalled;

        public static void Quit() => quitCalled = true;
    }
}
