// Stand-in for the Unity engine's services: Time, Debug, PlayerPrefs, Input, KeyCode and Screen.
// PlayerPrefs keep their values in a text file outside the repository.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Game time, which stops while timeScale is 0.</summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        static string s_Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-stand-in", "PlayerPrefs.txt");
        static Dictionary<string, string> s_Values;

        /// <summary>Where the values are kept; the tests point it at a file of their own.</summary>
        public static string FilePath
        {
            get { return s_Path; }
            set
            {
                s_Path = value;
                s_Values = null;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    if (File.Exists(s_Path))
                    {
                        foreach (string line in File.ReadAllLines(s_Path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) s_Values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return s_Values;
            }
        }

        public static int GetInt(string key)
        {
            string value;
            return Values.TryGetValue("int " + key, out value) ? int.Parse(value) : 0;
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue("string " + key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set("int " + key, value.ToString());
        }

        public static void SetString(string key, string value)
        {
            Set("string " + key, value);
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in s_Values) lines.Add(kv.Key + "\t" + kv.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_Path)));
            // The whole file is rewritten on every set, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or quitting.
            File.WriteAllLines(s_Path, lines);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        static List<KeyCode> s_Pressed = new List<KeyCode>();
        static List<KeyCode> s_Down = new List<KeyCode>();

        /// <summary>The host's key press; GetKeyDown sees it during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            s_Pressed.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        internal static void NextFrame()
        {
            s_Down = s_Pressed;
            s_Pressed = new List<KeyCode>();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed in this stub, whereas Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }
    }
}
