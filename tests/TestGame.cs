using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the tests run it: a temporary persistentDataPath, the stats uploads pointed at a
/// stand-in server on 127.0.0.1, and one boot through Initializer shared by every test.
/// </summary>
static class TestGame
{
    public static StatsServer Stats;

    [ModuleInitializer]
    internal static void Settings()
    {
        string dir = Path.Combine(Path.GetTempPath(), "td-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Stats = new StatsServer(port);
        Environment.SetEnvironmentVariable("STATS_SERVER_URL", Stats.Url);
    }

    private static bool s_Booted;

    /// <summary>Runs the first scene's bootstrap once and the frames it needs to reach scene 0.</summary>
    public static void Boot()
    {
        if (s_Booted)
        {
            return;
        }
        s_Booted = true;
        new GameObject("Initializer").AddComponent<Initializer>();
        StandIn.Run(2f);
    }

    /// <summary>Advances the stand-in engine by that much game time.</summary>
    public static void Frames(float seconds)
    {
        StandIn.Run(seconds);
    }
}
