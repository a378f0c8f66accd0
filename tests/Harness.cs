/*
 * Gives every test a fresh engine and helpers to drive it. The static constructor picks a free
 * loopback port once per run and points HTTP_PROXY at it, so HttpClient requests fail unless
 * StartServer has launched the ApiServer process on that port. Each instance resets EngineHost
 * with its own temporary DataPath, registers the scenes and starts in the main scene; Dispose
 * fails the test if EngineHost recorded an exception, then resets again and deletes the directory.
 * Tests run one at a time, as the assembly attribute sets, since they share static engine state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DorriRo;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: a fresh engine and persistentDataPath, the example's scenes, and no exception left at the end.
public abstract class Harness : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own directory under the
    /// system temp folder.
    /// </summary>
    protected readonly string DataPath = Directory.CreateTempSubdirectory("dorriro").FullName;

    static Harness()
    {
        // The backend stand-in, when a test starts it, listens here; HttpClient reaches it as a proxy.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        // Port 0 lets the system pick a free port; the listener stops at once so the server
        // process can bind the same number later.
        probe.Start();
        ServerPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // Set once for the whole process, so every later test inherits it; with no server running
        // the proxy cannot be reached.
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + ServerPort);
    }

    protected static readonly int ServerPort;

    /// <summary>
    /// Runs before each test; the scene name is set by hand, so tests that never call StartMain
    /// still have the main scene as current.
    /// </summary>
    protected Harness()
    {
        EngineHost.Reset(DataPath);
        Scenes.Register();
        PublicCache._CurrentSceneName = SceneConst.MAIN_SCENE_NAME;
    }

    public void Dispose()
    {
        // Any exception recorded during the test fails it here, including handler exceptions that
        // TrackableBehaviour.SetStatus catches and reports.
        Assert.Empty(EngineHost.Exceptions);
        EngineHost.Reset(DataPath);
        Directory.Delete(DataPath, true);
    }

    /// <summary>
    /// Frames counts engine frames; Run is given seconds of simulated time.
    /// </summary>
    protected static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(); }

    protected static void Run(float seconds) { EngineHost.Run(seconds); }

    // Runs frames in real time until the condition holds (replies from other threads come back this way).
    protected static void Until(Func<bool> done, int seconds = 20)
    {
        // Wall-clock time, not engine time, bounds the wait: the condition is checked before each
        // frame, frames are 5 ms of sleep apart, and the assert fails once seconds (20 by default)
        // have passed.
        var watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
            EngineHost.Frame();
            Thread.Sleep(5);
        }
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    /// <summary>
    /// One frame follows, so anything the click schedules for the next frame has run when this
    /// returns.
    /// </summary>
    protected static void Click(string name) { UICamera.Click(GameObject.Find(name)); EngineHost.Frame(); }

    protected static void Back() { EngineHost.KeyUp(KeyCode.Escape); EngineHost.Frame(); }

    protected void StartMain()
    {
        // Goes through the Loading scene; after one simulated second tests expect UIMainView.
        Application.LoadLevel("Loading");
        Run(1);
    }

    protected void StartCamera()
    {
        StartMain();
        // Two seconds after ARButton the camera scene is up and Vuforia has started; the ARButton
        // test shows init finishes between 0.5 and 1 s.
        Click("ARButton");
        Run(2);
    }

    // Starts the backend stand-in on ServerPort until disposed.
    protected static IDisposable StartServer()
    {
        // BaseDirectory is bin/<config>/net10.0 of the test project, so its parent's name is the
        // build configuration, e.g. Debug, and four levels up is the folder holding both tests and
        // stubs.
        string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
        string dll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/ApiServer/bin", config, "net10.0/ApiServer.dll"));
        var info = new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{ServerPort}") { RedirectStandardOutput = true };
        // The child inherits this process's environment, where HTTP_PROXY points at the child's
        // own port; removing it keeps the server's own outgoing requests off itself.
        info.Environment.Remove("HTTP_PROXY");
        var server = new Server { Process = Process.Start(info) };
        // Redirected output is read asynchronously so the server never blocks on a full pipe.
        server.Process.BeginOutputReadLine();
        var watch = Stopwatch.StartNew();
        while (true)
        {
            // Ready once a TCP connect succeeds; failures retry every 100 ms, and after 30 s the
            // filter no longer matches, so the SocketException reaches the test.
            try { using var c = new TcpClient("127.0.0.1", ServerPort); return server; }
            catch (SocketException) when (watch.Elapsed.TotalSeconds < 30) { Thread.Sleep(100); }
        }
    }

    sealed class Server : IDisposable
    {
        public Process Process;
        /// <summary>
        /// Kills the server and any processes it started, then waits, so the port is free for the
        /// next test.
        /// </summary>
        public void Dispose() { Process.Kill(true); Process.WaitForExit(); }
    }
}
