// Stand-in for Unity's runtime services: Debug, Application, Screen, Resources (with the prefab
// files of src/Resources), PlayerPrefs (one JSON file), the yield instructions and the device
// calls (Handheld, AndroidJavaClass) that only print what they were asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));

        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        /// <summary>
        /// Besides printing, each call adds one to Host.Exceptions, a count Unity's own logging
        /// does not keep.
        /// </summary>
        public static void LogException(Exception exception)
        {
            Host.Exceptions++;
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Driver");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only prints the address, where Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280, unlike Unity, which reports the size of the current screen or
        /// window.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("Handheld.Vibrate");
    }

    /// <summary>The Java plug-in is not here: a call only prints what it was asked.</summary>
    public class AndroidJavaClass
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args) =>
            Console.WriteLine("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>A file under Resources/ beside the build output, of any extension; no file: null.</summary>
        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out var asset))
            {
                return asset;
            }
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var file = Directory.Exists(Path.GetDirectoryName(full))
                ? Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").FirstOrDefault()
                : null;
            if (file == null)
            {
                return null;
            }
            var name = Path.GetFileName(path);
            switch (Path.GetExtension(file))
            {
                case ".prefab":
                    asset = new GameObject(name, File.ReadAllText(file));
                    break;
                case ".wav":
                    asset = new AudioClip(name, File.ReadAllBytes(file));
                    break;
                case ".mat":
                    asset = new Material { name = name };
                    break;
                case ".ttf":
                    asset = new Font { name = name };
                    break;
                default:
                    asset = new Sprite { name = name };
                    break;
            }
            return assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        /// <summary>
        /// Makes a new, empty object named after the path on each call, where Unity hands back its
        /// shared built-in asset.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object, new() => new T { name = path };
    }

    /// <summary>Kept in one plain JSON file in Application.persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Reload() => values = null;

        private static Dictionary<string, JsonElement> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
            : new Dictionary<string, JsonElement>();

        private static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }
    }
}
