// Stand-in for the Unity engine's Time, Input (the touches the host delivers for the current frame), Debug (console output, with the last messages kept) and Application.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeAsDouble;
        internal static double unscaledTimeAsDouble;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)timeAsDouble;
        public static float timeScale { get; set; } = 1f;
        internal static int frameCount { get; private set; }

        internal static void Advance(float frameTime)
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * timeScale;
            timeAsDouble += deltaTime;
            unscaledTimeAsDouble += frameTime;
        }

        internal static void Reset()
        {
            timeAsDouble = unscaledTimeAsDouble = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly List<Touch> delivered = new List<Touch>();
        private static Touch[] current = Array.Empty<Touch>();

        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];

        internal static void Deliver(Vector2 position, TouchPhase phase) => delivered.Add(new Touch { position = position, phase = phase });

        internal static void BeginFrame()
        {
            current = delivered.ToArray();
            delivered.Clear();
        }

        internal static void EndFrame() => current = Array.Empty<Touch>();

        internal static void Reset()
        {
            delivered.Clear();
            current = Array.Empty<Touch>();
        }
    }

    public static class Debug
    {
        private const int Kept = 1000;
        private static readonly List<string> logged = new List<string>();
        private static readonly List<string> loggedErrors = new List<string>();

        public static IReadOnlyList<string> Logged => logged;
        public static IReadOnlyList<string> LoggedErrors => loggedErrors;

        public static void Log(object message) => Write(message, false);
        public static void Log(object message, Object context) => Write(message, false);
        public static void LogWarning(object message) => Write(message, false);
        public static void LogWarning(object message, Object context) => Write(message, false);
        public static void LogError(object message) => Write(message, true);
        public static void LogError(object message, Object context) => Write(message, true);
        public static void LogException(Exception exception) => Write(exception, true);
        public static void LogException(Exception exception, Object context) => Write(exception, true);

        /// <summary>
        /// Empty body: nothing is drawn, while Unity draws the line in the Scene view for the given
        /// duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        private static void Write(object message, bool error)
        {
            string text = message?.ToString() ?? "Null";
            Keep(logged, text);
            if (error)
            {
                Keep(loggedErrors, text);
                Console.Error.WriteLine(text);
            }
            else
            {
                Console.Out.WriteLine(text);
            }
        }

        private static void Keep(List<string> list, string text)
        {
            if (list.Count == Kept) list.RemoveAt(0);
            list.Add(text);
        }

        internal static void Reset()
        {
            logged.Clear();
            loggedErrors.Clear();
        }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at 1.0 here, while Unity reads this value from the project's player settings.
        /// </summary>
        public static string version { get; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static string lastOpenedURL { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                // Unity picks a platform-specific folder; here the UNITY_PERSISTENT_DATA
                // environment variable is used, or else a folder under the temp path, and the
                // folder is created on each read.
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only records the URL in lastOpenedURL, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => lastOpenedURL = url;

        internal static void Reset()
        {
            targetFrameRate = -1;
            lastOpenedURL = null;
        }
    }
}
