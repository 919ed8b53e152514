// Stand-in for the rest of the Unity engine that the scripts call: values (Color, Vector2, Rect),
// Mathf, Random, Debug, Application, Screen, Handheld, assets and Resources, audio, Animator,
// JsonUtility and PlayerPrefs. Sound and vibration print what they would do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color green { get { return new Color(0, 1, 0, 1); } }

        public static implicit operator Color(Vector4 v)
        {
            return new Color(v.x, v.y, v.z, v.w);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x; this.y = y;
        }
    }

    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x; this.y = y; this.z = z; this.w = w;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static int RoundToInt(float f) { return (int)Round(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>The int form excludes max.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Fixed at false here, whereas Unity gives true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// Always Android here; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>Sends OnApplicationQuit, disables every object, then the player ends.</summary>
        public static void Quit()
        {
            Player.Quit();
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("open url: " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed, writable 160 here; Unity's is read-only and comes from the device.
        /// </summary>
        public static float dpi = 160;
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("vibrate");
        }
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>Reads path.* from the Resources folder beside the program; null when missing.</summary>
        public static Object Load(string path)
        {
            // Every file found comes back as a TextAsset holding its text, whatever its kind,
            // where Unity returns the asset as its own type, such as a Sprite or an AudioClip.
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true here until Stop is called, while in Unity it turns false once a
        /// clip that does not loop has ended.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("play: " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Console.WriteLine("play: " + oneShot.name);
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;

        /// <summary>Nothing is drawn, so playing a state does nothing.</summary>
        public void Play(int stateNameHash) { }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json also writes public properties here, which Unity's JsonUtility never
        /// serializes.
        /// </summary>
        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        /// <summary>Sets the public fields that the JSON names and leaves the others.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    // Only public fields are looked up, so private [SerializeField] fields, which
                    // Unity fills, are left as they are.
                    FieldInfo field = objectToOverwrite.GetType().GetField(property.Name);
                    if (field != null) field.SetValue(objectToOverwrite, property.Value.Deserialize(field.FieldType, options));
                }
            }
        }
    }

    /// <summary>Kept in the JSON file that PLAYERPREFS names (playerprefs.json by default), written on each change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string path;

        internal static void Reload()
        {
            path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json";
            values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public static string GetString(string key, string defaultValue)
        {
            if (values == null) Reload();
            return values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            if (values == null) Reload();
            values[key] = value;
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string value = GetString(key, null);
            return value == null ? defaultValue : float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            SetString(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Only here so that the namespace that AudioManager names exists.</summary>
    public class AudioMixer : Object { }
}
