// Stand-in for the Unity engine's small types and services: vectors, Rect, Color, Mathf, Random, Debug
// (prints to the console), Time, Application (version, OpenURL, Quit, persistentDataPath), Cursor,
// Camera, CanvasGroup, Canvas, Sprite, WaitUntil, AsyncOperation and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float p_x, float p_y)
        {
            x = p_x;
            y = p_y;
        }
    }

    public struct Vector3
    {
        public float y;
    }

    /// <summary>Holds a rotation as its Euler angles.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles { get; private set; }
        public static Quaternion Euler(Vector3 p_euler) => new Quaternion { eulerAngles = p_euler };
    }

    public struct Rect
    {
        public float height;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float p_r, float p_g, float p_b, float p_a = 1)
        {
            r = p_r;
            g = p_g;
            b = p_b;
            a = p_a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
    }

    public static class Mathf
    {
        public const float PI = (float) Math.PI;
        public static float Abs(float p_value) => Math.Abs(p_value);
        public static float Cos(float p_value) => (float) Math.Cos(p_value);
        public static int RoundToInt(float p_value) => (int) Math.Round(p_value, MidpointRounding.ToEven);
    }

    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        /// <summary>An int from min (inclusive) to max (exclusive); min when they are equal.</summary>
        public static int Range(int p_min, int p_max) => p_max <= p_min ? p_min : s_random.Next(p_min, p_max);
    }

    public static class Debug
    {
        public static void Log(object p_message) => Write("[log] " + p_message);
        public static void LogError(object p_message) => Write("[error] " + p_message);
        public static void LogException(Exception p_exception) => Write("[exception] " + p_exception);

        internal static void Write(string p_line) => Console.WriteLine(p_line);
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime;
        public static float timeScale = 1;
    }

    public static class Application
    {
        public static readonly List<string> OpenedUrls = new List<string>();
        public static string version { get; set; } = "0.1.0";
        public static string persistentDataPath { get; set; } = DefaultDataPath;
        public static bool IsQuitting { get; private set; }

        private static string DefaultDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ElleLia.VF.UI");

        /// <summary>Stands in for the system browser: records and prints the address.</summary>
        public static void OpenURL(string p_url)
        {
            OpenedUrls.Add(p_url);
            Debug.Write("[browser] " + p_url);
        }

        /// <summary>
        /// Unlike Unity, which shuts the player down, this only sets IsQuitting and prints a line.
        /// </summary>
        public static void Quit()
        {
            IsQuitting = true;
            Debug.Write("[application] quit");
        }

        internal static void Reset()
        {
            OpenedUrls.Clear();
            IsQuitting = false;
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    /// <summary>
    /// main here takes any enabled camera, where Unity also requires the MainCamera tag.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object of a loaded scene.</summary>
        public static Camera main => Engine.LiveBehaviours().OfType<Camera>().FirstOrDefault();
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class Canvas : Behaviour
    {
        /// <summary>Text layout is computed when read here, so nothing waits for a rebuild.</summary>
        public static void ForceUpdateCanvases() { }
    }

    public class Sprite : Object { }

    public class WaitUntil
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> p_predicate) => _predicate = p_predicate;
        public bool keepWaiting => !_predicate();
    }

    public class AsyncOperation
    {
        private Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }
        /// <summary>
        /// Setting this false holds nothing back here; Unity keeps a scene load unfinished until it
        /// is true again.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>A handler added after the operation finished is called at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                    value(this);
                else
                    _completed += value;
            }
            remove => _completed -= value;
        }

        internal void Finish()
        {
            isDone = true;
            _completed?.Invoke(this);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float p_min, float p_max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type p_type) { }
    }
}
