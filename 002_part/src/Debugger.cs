/*
 * Sends game and Unity log messages to a log file, the Unity console and an optional OnLog
 * callback. The static constructor hooks Unity's log event and opens the file. The public Log
 * methods and the Unity hook both format timestamped lines and hand them to _log. _log queues each
 * line under a lock, and a background thread started on first use writes the queue to the file
 * every three seconds. UpLoad sends a copy of that file to a URL.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Reflection;

public enum LogLevel {
    None,
    Exception,
    Error,
    Warning,
    Info,
};



public static class Debugger {
    public static bool OpenLog = true;
    public static bool LogStacks = true;
    public static int LogQueueLen = 100;
    public static bool ToEditor = Application.isEditor;
    public static StreamWriter LogFile;
    public static string LogPath;
    /// <summary>
    /// Pending lines that the writer thread has not yet written; guarded by queueLock and replaced
    /// with a new list on each write pass.
    /// </summary>
    static List<string> queue = new List<string>();
    static object queueLock = new object();
    static Thread wrThread;

    public static bool SaveLog = true;
    public static Action<LogLevel,string> OnLog;

    static Debugger() {
        // Routes Unity's own Debug output, including other scripts' messages, into the same file.
        Application.logMessageReceived += logCallback;

        Enabled = true;
        // Enabled was just set to true, so this always starts at Info, which lets every level
        // through.
        LogLevel = Enabled ? LogLevel.Info : LogLevel.Warning;
        DetailLevel = LogLevel.Error;
        Index = 0;

        if (Application.isEditor) {
            LogPath = Application.dataPath + "/../Temp/debug.log";
        }
        else if (Application.platform == RuntimePlatform.Android) {
            if ( !Directory.Exists(Application.persistentDataPath))
                Directory.CreateDirectory(Application.persistentDataPath);
            LogPath = Application.persistentDataPath + "/debug.log";
        }
        else {
            LogPath = Application.persistentDataPath + "/debug.log";
        }
        // Passing false truncates any previous log on each run, and the UTF8Encoding(false) writes
        // no byte-order mark.
        LogFile = new StreamWriter(LogPath, false, new UTF8Encoding(false));
        LogWarning("debug file:" + LogPath);
    }

    static void logCallback(string condition, string stackTrace, LogType type) {
        // Lines built by this class start with "[" and are already queued. When ToEditor echoes
        // them to Unity they come back here, and skipping them avoids writing them twice.
        if (condition.StartsWith("[")) // GsDebugger会输出
            return;

        LogLevel level = typeToLogLevel(type);
        string all;
        // With DetailLevel at Error, Exception and Error entries carry Unity's stack trace, while
        // Warning and Info entries (higher enum values) carry only the message.
        if (DetailLevel >= level) all = $"{condition}\n{stackTrace}";
        else all = condition;
        all = $"[{DateTime.Now.ToString("yyMMdd HH:mm:ss,fff")}-{level}]: {all}";
        _log(all);
    }

    static string GetStackInfo(int lv) {
        // Frame 0 is this method and frame 1 is Log, LogWarning or the like, so lv = 2 names the
        // code that called the public logging method.
        StackTrace st = new StackTrace();
        StackFrame frame = st.GetFrame(lv);
        MethodBase method = frame.GetMethod();
        return $"-{method.ReflectedType.Name}.{method.Name}()-";
    }

    static string GetStacksInfo() {
        StringBuilder sb = new StringBuilder();
        var stacks = new StackTrace().GetFrames();
        // Starts at 2 to skip this method and its immediate caller.
        for (int i = 2; i < stacks.Length; i++) {
            sb.AppendLine(stacks[i].ToString());
        }

        return sb.ToString();
    }

    public static bool Enabled { get; set; }
    public static LogLevel LogLevel { get; set; }
    public static LogLevel DetailLevel { get; set; }
    public static int Index { get; set; }

    public static void Assert(bool statement, string name = "Statement") {
        if ( Enabled ) {
            if ( !statement ) {
                throw new AssertException(name + " is false!");
            }
        }
    }

    public static void AssertNotNull(object obj, string name, UnityEngine.Object context) {
        if ( Enabled ) {
            // The Equals(null) check also catches destroyed Unity objects, which report equality
            // with null although the reference is non-null.
            if ( obj == null || obj.Equals(null) ) {
                throw new AssertException(name + " in object " + context.name + " ( " + context.GetType() + " ) is null!");
            }
        }
    }

    static void _log(string msg) {
        if (SaveLog) {
            lock (queueLock)
                if (queue.Count < LogQueueLen)
                    queue.Add(msg);

            if (wrThread == null) {
                wrThread = new Thread(writeLogQueue);
                wrThread.Start();
            }
        }
    }


    static void writeLogQueue() {
        while (SaveLog) {
            List<string> w = null;
            lock (queueLock) {
                // Swaps in a fresh list so that file I/O happens outside the lock and callers are
                // not blocked while writing.
                w = queue;
                queue = new List<string>();
            }
            foreach (var item in w) {
                LogFile.WriteLine(item);
                LogFile.Flush();
            }

            // Lines therefore reach the disk up to about three seconds after being logged.
            Thread.Sleep(3000);
        }
        // Clearing this after SaveLog turns false lets a later _log call start a new writer
        // thread.
        wrThread = null;
    }







    public static void Log(string message) {
        if (OpenLog) {
            message  = message + " " + (LogStacks?GetStackInfo(2):"");
            if (LogLevelEnabled(LogLevel.Info)) {
                string line = "[" + DateTime.Now.ToString("yyMMdd HH:mm:ss,fff") + "-" + "Info" + "]: " + message;
                _log(line);
                if (ToEditor) {
                    UnityEngine.Debug.Log(line);
                }
            }
        }
        // OnLog fires even when OpenLog is off or the level is filtered out, and it receives the
        // message with the caller suffix but without the timestamp prefix.
        OnLog?.Invoke(LogLevel.Info, message);
    }

    public static void LogWarning(string message) {
        if ( OpenLog ) {
            message = message + " " + (LogStacks ? GetStackInfo(2) : "");
            if ( LogLevelEnabled(LogLevel.Warning) ) {
                string line = "[" + DateTime.Now.ToString("yyMMdd HH:mm:ss,fff") + "-" + "Warning" + "]: " + message;
                _log(line);
                if ( ToEditor ) {
                    UnityEngine.Debug.LogWarning(line);
                }
            }
        }
        OnLog?.Invoke(LogLevel.Warning, message);
    }

    public static void LogError(string message) {
        if ( OpenLog ) {
            message = message + " " + (LogStacks ? GetStackInfo(2) : "");
            if ( LogLevelEnabled(LogLevel.Error) ) {
                string line = "[" + DateTime.Now.ToString("yyMMdd HH:mm:ss,fff") + "-" + "Error" + "]: " + message;
                _log(line);
                if ( ToEditor ) {
                    UnityEngine.Debug.LogError(line);
                }
            }
        }
        OnLog?.Invoke(LogLevel.Error, message);
    }

    static string getExceptionTraceMessage(Exception ex) {
        Exception baseException = ex;
        // Walks to the innermost exception so that the logged message and trace describe the root
        // cause rather than the wrappers.
        while (baseException.InnerException != null) {
            baseException = baseException.InnerException;
        }
        return baseException.Message + baseException.StackTrace;
    }

    public static void LogException(Exception exception) {
        string message = getExceptionTraceMessage(exception);

        if ( OpenLog ) {
            message = message + " " + (LogStacks ? GetStackInfo(2) : "");
            if ( LogLevelEnabled(LogLevel.Exception) ) {
                string line = "[" + DateTime.Now.ToString("yyMMdd HH:mm:ss,fff") + "-" + "Exception" + "]: " + message;
                _log(line);
                if ( ToEditor ) {
                    UnityEngine.Debug.LogException(exception);
                }
            }
        }
        // Exceptions reach OnLog tagged as LogLevel.Error, not LogLevel.Exception.
        OnLog?.Invoke(LogLevel.Error, message);
    }

    static bool LogLevelEnabled(LogLevel logLevel) {
        // Relies on enum order None < Exception < Error < Warning < Info. For example, LogLevel =
        // Warning passes Exception, Error and Warning but not Info.
        return Enabled && LogLevel >= logLevel;
    }

    static LogLevel typeToLogLevel(LogType type) {
        switch (type) {
            case LogType.Assert:
                return LogLevel.Warning;

            case LogType.Error:
                return LogLevel.Error;

            case LogType.Exception:
                return LogLevel.Exception;

            case LogType.Warning:
                return LogLevel.Warning;

            default:
                return LogLevel.Info;
        }
    }

    public static void UpLoad(string url) {
        // Uploads a copy rather than LogPath itself, because the writer thread keeps LogFile open.
        // The copy is removed in the finally block even if the upload throws.
        string path = LogPath + ".temp";
        File.Copy(LogPath, path, true);
        try {
            using (WebClient web = new WebClient()) {
                web.Credentials = CredentialCache.DefaultNetworkCredentials;
                web.UploadFile(url, "PUT", path);
            }
        } finally {
            File.Delete(path);
        }
    }
}
