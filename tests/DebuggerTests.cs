/*
 * Drives Debugger end to end through its log file and its OnLog event. One LogFolder, shared by
 * the whole collection, sets the Application paths and platform before Debugger's first use, and
 * the collection runs serially because Debugger's settings are static. Each test hears OnLog for
 * its own lifetime, tags messages with a fresh id to find its own lines in the shared file, and
 * polls with WaitFor until they are flushed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs as an Android player, whose streaming assets lie inside the read-only package, and points the log at a
/// fresh folder before Debugger is first used; stops its writer thread at the end.
/// </summary>
public class LogFolder : IDisposable {
    public LogFolder() {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Application.platform = RuntimePlatform.Android;
        // Path.GetTempFileName creates a file, so no folder can exist beneath it.
        Application.streamingAssetsPath = Path.GetTempFileName() + "/assets";
    }

    public void Dispose() {
        Debugger.SaveLog = false;
    }
}

[CollectionDefinition("Debugger", DisableParallelization = true)]
public class DebuggerCollection : ICollectionFixture<LogFolder> {
}

[Collection("Debugger")]
public class DebuggerTests : IDisposable {
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own id.
    /// </summary>
    readonly string id = Guid.NewGuid().ToString("N");
    readonly List<(LogLevel, string)> heard = new List<(LogLevel, string)>();

    public DebuggerTests() {
        Debugger.OnLog += Hear;
    }

    public void Dispose() {
        Debugger.OnLog -= Hear;
    }

    void Hear(LogLevel level, string message) {
        heard.Add((level, message));
    }

    /// <summary>
    /// Polls up to 100 times, 100 ms apart (about 10 s), and returns the whole log once the text
    /// appears.
    /// </summary>
    static string WaitFor(string text) {
        for (int i = 0; i < 100; i++) {
            using (var reader = new StreamReader(new FileStream(Debugger.LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) {
                string log = reader.ReadToEnd();
                if (log.Contains(text)) return log;
            }
            Thread.Sleep(100);
        }
        throw new TimeoutException(text + " never reached " + Debugger.LogPath);
    }

    [Fact]
    public void LinesCarryLevelAndCaller() {
        Debugger.Log("info " + id);
        Debugger.LogWarning("warning " + id);
        Debugger.LogError("error " + id);
        string log = WaitFor("error " + id);
        Assert.Equal(Application.persistentDataPath + "/debug.log", Debugger.LogPath);
        foreach (var level in new[] { "Info", "Warning", "Error" }) {
            // Each line carries a six-digit stamp, a time with milliseconds, the level, the
            // message and the caller as -Class.Method()-.
            Assert.Matches($@"\[\d{{6}} \d\d:\d\d:\d\d,\d{{3}}-{level}\]: {level.ToLower()} {id} -DebuggerTests.LinesCarryLevelAndCaller\(\)-", log);
        }
    }

    [Fact]
    public void MessageBelowLogLevelIsNotWrittenButHeard() {
        Debugger.LogLevel = LogLevel.Warning;
        try {
            Debugger.Log("hidden " + id);
        } finally {
            // Restored in finally because LogLevel is static and would otherwise hide Info lines
            // in later tests.
            Debugger.LogLevel = LogLevel.Info;
        }
        Debugger.LogWarning("shown " + id);
        Assert.DoesNotContain("hidden " + id, WaitFor("shown " + id));
        // OnLog still gets the filtered message, with the caller suffix appended.
        Assert.Contains((LogLevel.Info, $"hidden {id} -DebuggerTests.{nameof(MessageBelowLogLevelIsNotWrittenButHeard)}()-"), heard);
    }

    [Fact]
    public void ExceptionWritesInnermostMessageAndIsHeardAsError() {
        Debugger.LogException(new Exception("outer " + id, new InvalidOperationException("inner " + id)));
        string log = WaitFor("inner " + id);
        // Only the innermost exception's message is written, under the Exception level, while
        // OnLog reports it as Error.
        Assert.Contains($"-Exception]: inner {id} ", log);
        Assert.DoesNotContain("outer " + id, log);
        Assert.Contains(heard, h => h.Item1 == LogLevel.Error && h.Item2.StartsWith("inner " + id));
    }

    [Fact]
    public void EngineMessagesAreWrittenOnceWithTheirStackTrace() {
        Debugger.ToEditor = true;
        try {
            UnityEngine.Debug.LogError("engine " + id);
            Debugger.LogWarning("echo " + id);
        } finally {
            Debugger.ToEditor = false;
        }
        string log = WaitFor("echo " + id);
        // Debug.LogError here passes Environment.StackTrace, so indented "at" lines naming this
        // test follow the message.
        Assert.Matches(new Regex($@"-Error\]: engine {id}\n\s+at .*{nameof(EngineMessagesAreWrittenOnceWithTheirStackTrace)}", RegexOptions.Singleline), log);
        // With ToEditor on, the warning also goes to the engine; a single match shows it is not
        // written a second time.
        Assert.Single(Regex.Matches(log, "echo " + id));
    }

    [Fact]
    public void FailedAssertsThrowWhileEnabled() {
        Assert.Throws<AssertException>(() => Debugger.Assert(false));
        Assert.Throws<AssertException>(() => Debugger.AssertNotNull(null, "value", new UnityEngine.Object { name = "owner" }));
        // With Enabled off, a failed Assert returns without throwing; finally restores it for
        // other tests.
        Debugger.Enabled = false;
        try {
            Debugger.Assert(false);
        } finally {
            Debugger.Enabled = true;
        }
    }

    [Fact]
    public void UpLoadPutsTheLog() {
        // Binding port 0 picks a free port, and the probe stops so that HttpListener can bind that
        // port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        var received = Task.Run(() => {
            var context = server.GetContext();
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            context.Response.Close();
            return (context.Request.HttpMethod, body);
        });
        Debugger.LogError("upload " + id);
        WaitFor("upload " + id);
        Debugger.UpLoad($"http://127.0.0.1:{port}/debug.log");
        Assert.Equal("PUT", received.Result.HttpMethod);
        Assert.Contains("upload " + id, received.Result.body);
    }
}
