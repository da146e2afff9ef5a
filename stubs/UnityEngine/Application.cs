// Stand-in for the Unity engine (UnityEngine): Debug, Application, PlayerPrefs (a file in the data
// folder), SystemInfo, Screen, RuntimePlatform and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }


        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }


        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20
    }

    public static class Application
    {
        // The folder named by SAILING_DATA_DIR (read at each access), else "data" under the current directory.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("SAILING_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
                dir = Path.GetFullPath(dir).TrimEnd('/', '\\');
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Fixed at LinuxPlayer whatever the host is; Unity reports the platform the player is
        /// actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static void OpenURL(string url)
        {
            // Only prints the address to the console; Unity hands it to the system, which opens
            // it, for example in a browser.
            Console.WriteLine("OpenURL: " + url);
        }
    }

    // Kept in playerprefs.txt in the data folder, one "type<TAB>key<TAB>value" a line (key and value
    // %-escaped), written on every change and read again when the folder changes or after a Reset.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                string dir = Application.persistentDataPath;
                if (values != null && loadedFrom == dir) return values;
                values = new Dictionary<string, object>();
                loadedFrom = dir;
                string file = Path.Combine(dir, "playerprefs.txt");
                if (!File.Exists(file)) return values;
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Uri.UnescapeDataString(parts[1]), text = Uri.UnescapeDataString(parts[2]);
                    values[key] = parts[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture) : (object)text;
                }
                return values;
            }
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> p in Values)
            {
                string type = p.Value is int ? "i" : "s";
                string text = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                lines.Add(type + "\t" + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(text));
            }
            File.WriteAllLines(Path.Combine(loadedFrom, "playerprefs.txt"), lines);
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string t ? t : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        internal static void Forget() => values = null;
    }

    public static class SystemInfo
    {
        // A stable id for this device (a data folder on this machine): the SHA-1 of both.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Application.persistentDataPath));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Only stores the value and has no effect on the display; in Unity, setting it decides
        /// whether a handheld device's screen dims and turns off when idle.
        /// </summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
