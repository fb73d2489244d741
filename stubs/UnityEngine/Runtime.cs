// Stand-in for Unity's small runtime classes: Debug, Application, SystemInfo, Random, Mathf, vectors,
// colours, and the Android bridge that exists only so the Android branch compiles.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);

        public static void LogException(Exception exception) => Console.Error.WriteLine("exception: " + exception);
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        /// <summary>The game's version string: the informational version of the assembly that registered the scenes.</summary>
        public static string version => Host.GameAssembly?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? "0";

        /// <summary>
        /// Always LinuxPlayer here, so a check for Android or WindowsEditor is always false.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>Playing as the Unity editor, the developer's test device: setting GAME_EDITOR=1.</summary>
        public static bool isEditor => Environment.GetEnvironmentVariable("GAME_EDITOR") == "1";

        /// <summary>
        /// Only sets the flag that Host.Run and Host.Wait check, so unlike Unity the process keeps
        /// running.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;

        /// <summary>
        /// Writes the address to the host's output instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Host.Output.WriteLine("OpenURL " + url);
    }

    public static class SystemInfo
    {
        private static string id;

        /// <summary>A stable id of this machine.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id != null) return id;
                string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
            }
        }
    }

    public static class GUIUtility
    {
        private static string copied = string.Empty;

        /// <summary>The clipboard; what is copied is shown on the host's output.</summary>
        public static string systemCopyBuffer
        {
            get => copied;
            set => Host.Output.WriteLine("copied " + (copied = value));
        }
    }

    public static class Input
    {
        /// <summary>
        /// Always zero here, while Unity reports the pointer's screen position.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);

        /// <summary>
        /// NextDouble stays below 1, so maxInclusive itself is never returned, unlike Unity's
        /// inclusive float range.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        public static float Pow(float f, float p) => (float)Math.Pow(f, p);

        public static float Ceil(float f) => (float)Math.Ceiling(f);

        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 one => new Vector3(1f, 1f, 1f);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);

        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) => throw new PlatformNotSupportedException("Android only");

        public void Call(string methodName, params object[] args) => throw new PlatformNotSupportedException("Android only");

        public T GetStatic<T>(string fieldName) => throw new PlatformNotSupportedException("Android only");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
