using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game-server stand-in on a free port of 127.0.0.1 and points GAME_SERVER at it; keeps what it prints.
/// </summary>
public sealed class GameServerFixture : IDisposable
{
    private readonly Process server;
    private readonly List<string> lines = new List<string>();

    public GameServerFixture()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
        server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port) { RedirectStandardOutput = true, UseShellExecute = false });
        var ready = new ManualResetEventSlim();
        server.OutputDataReceived += (s, e) => { if (e.Data == null) return; lock (lines) lines.Add(e.Data); ready.Set(); };
        server.BeginOutputReadLine();
        if (!ready.Wait(TimeSpan.FromSeconds(30))) throw new InvalidOperationException("the game server did not start");
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
    }

    /// <summary>The requests the server printed so far (its first line, the banner, left out).</summary>
    public List<string> Requests
    {
        get { Thread.Sleep(100); lock (lines) return lines.Skip(1).ToList(); }
    }

    /// <summary>Runs <paramref name="run"/> with GAME_SERVER pointed at a free port where nothing answers.</summary>
    public static void Unreachable(Action run)
    {
        string gameserver = Environment.GetEnvironmentVariable("GAME_SERVER");
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port);
        probe.Stop();
        try
        {
            run();
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", gameserver);
        }
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        try { server.Kill(); } catch (InvalidOperationException) { }
    }
}
