// The start. It does the engine's part of the first scene and no more: it creates the bootstrap object
// (a GameObject with Initializer) and then drives the stand-in engine's frames for some seconds of game
// time (first argument, 10 by default), so that everything the game logs is printed.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        // The stats uploads go to the stand-in stats server on this machine unless told otherwise.
        if (Environment.GetEnvironmentVariable("STATS_SERVER_URL") == null)
        {
            Environment.SetEnvironmentVariable("STATS_SERVER_URL", "http://127.0.0.1:8787/record.php");
        }
        new GameObject("Initializer").AddComponent<Initializer>();
        StandIn.Run(seconds);
    }
}
