// Stand-in for Unity's runtime services: Debug (one line each on standard error), Time (a frame is
// 1/30 s), Input (set by the host for one frame), Screen (1080 x 1920), Application, and the
// attributes that the scripts carry.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write("Log", message);

        public static void LogWarning(object message) => Write("Warning", message);

        public static void LogError(object message) => Write("Error", message);

        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));

        static void Write(string kind, object message) => Console.Error.WriteLine("[" + kind + "] " + message);
    }

    public static class Time
    {
        public static float deltaTime => 1 / 30f;

        public static float time { get; internal set; }

        internal static int frameCount;
    }

    public struct Touch
    {
        public Vector2 deltaPosition { get; internal set; }
    }

    public static class Input
    {
        internal static bool tapped;
        internal static Touch? touch;

        public static Vector3 mousePosition { get; internal set; }

        public static int touchCount => touch.HasValue ? 1 : 0;

        public static bool GetMouseButtonDown(int button) => button == 0 && tapped;

        /// <summary>
        /// The index is ignored, so every index gives the one touch the host set, and with none set
        /// this throws. Unity's GetTouch rejects any index at or above touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => touch.Value;

        internal static void Clear()
        {
            tapped = false;
            touch = null;
        }
    }

    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;
    }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    }

    public sealed class SerializeField : Attribute { }

    public sealed class HideInInspector : Attribute { }

    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }
}
