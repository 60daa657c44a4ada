// Stand-in for the Unity engine, which hosts this code and is not rebuilt here: only the members
// that Debugger and its tests use, so that it builds and runs outside Unity.
using System;

namespace UnityEngine {
    public enum RuntimePlatform {
        LinuxPlayer,
        Android,
    }

    public enum LogType {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    /// <summary>
    /// The running player; the paths and platform can be set before Debugger is first used.
    /// </summary>
    public static class Application {
        public static bool isEditor = false;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string dataPath = Environment.CurrentDirectory;
        public static string streamingAssetsPath = Environment.CurrentDirectory;
        public static string persistentDataPath = Environment.CurrentDirectory;

        public static event Action<string, string, LogType> logMessageReceived;

        internal static void Send(string condition, string stackTrace, LogType type) {
            Console.WriteLine(condition);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    /// <summary>
    /// Engine log: writes to the console and hands each message to Application.logMessageReceived.
    /// </summary>
    public static class Debug {
        public static void Log(object message) {
            Application.Send(message?.ToString(), Environment.StackTrace, LogType.Log);
        }

        public static void LogWarning(object message) {
            Application.Send(message?.ToString(), Environment.StackTrace, LogType.Warning);
        }

        public static void LogError(object message) {
            Application.Send(message?.ToString(), Environment.StackTrace, LogType.Error);
        }

        public static void LogException(Exception exception) {
            Application.Send(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    public class Object {
        public string name { get; set; }
    }
}
