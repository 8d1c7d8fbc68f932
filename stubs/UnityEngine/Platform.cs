// Part of the stand-in for the Unity engine: the player platform (Application, PlayerPrefs, WWW and the
// Java bridge). The platform is always the Linux player, never an editor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        private static readonly string s_root = Path.Combine(Path.GetTempPath(), "UnityStandIn");

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        // Set by the host; reachable by default and after a reset.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // Folders chosen by the host.
        public static string persistentDataPath { get; set; } = Path.Combine(s_root, "persistent");
        public static string streamingAssetsPath { get; set; } = Path.Combine(s_root, "StreamingAssets");

        public static int targetFrameRate { get; set; } = -1;

        static Application()
        {
            Host.Resetting += () =>
            {
                internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                targetFrameRate = -1;
            };
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine(url);
            Host.Urls.Add(url);
        }

        // The player does not stop: the call is printed.
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
        }
    }

    // Kept in memory (cleared by a reset); Save writes them to a file in persistentDataPath.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        static PlayerPrefs()
        {
            Host.Resetting += () => s_values.Clear();
        }

        public static int GetInt(string key, int defaultValue = 0) => s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static void SetInt(string key, int value) => s_values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"),
                s_values.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    // Only file:// addresses load, synchronously; anything else ends with an error.
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : null;
            if (path != null && File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
            }
            else
            {
                error = path != null ? "Couldn't open file " + path : "Cannot resolve destination host";
            }
        }

        public bool isDone => true;
        public byte[] bytes { get; } = new byte[0];
        public string error { get; }

        // The size comes from a PNG header; other data gives Unity's 8x8 error texture.
        public Texture2D texture
        {
            get
            {
                bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                return png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
            }
        }

        public Texture2D textureNonReadable => texture;

        private int BigEndian(int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];

        public void Dispose()
        {
        }
    }

    // The Java side: members answer what the host set in AndroidJavaClass.Statics["class.member"],
    // or the default value of their type.
    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        public T GetStatic<T>(string fieldName) => Lookup<T>(fieldName);

        public void Call(string methodName, params object[] args)
        {
        }

        private T Lookup<T>(string member)
        {
            object v;
            return AndroidJavaClass.Statics.TryGetValue(m_className + "." + member, out v) ? (T)v : default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public static readonly Dictionary<string, object> Statics = new Dictionary<string, object>();

        static AndroidJavaClass()
        {
            Host.Resetting += () => Statics.Clear();
        }

        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
