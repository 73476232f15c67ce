/*
 * Checks LogTxtManager's file in the persistent data path. Init(true) removes a file left from a
 * previous session, and each AddLog line, prefixed with the bracketed real time, appears once on
 * its own line after Close.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LogFileTests
{
    [Fact]
    public void LoggedLinesReachTheFileOnceEachOnTheirOwnLine()
    {
        TestGame.Boot();
        string path = Path.Combine(Application.persistentDataPath, "climbingpk.txt");
        File.WriteAllText(path, "last session\n");
        LogTxtManager log = LogTxtManager.Instance;

        log.Init(true);
        bool oldFileKept = File.Exists(path);
        log.AddLog("first");
        // The expected line is built right after AddLog, so it matches only while
        // realtimeSinceStartup has not moved between the two calls.
        string first = "[" + Time.realtimeSinceStartup + "]first";
        log.Close();
        log.AddLog("second");
        string second = "[" + Time.realtimeSinceStartup + "]second";
        log.Close();
        string[] lines = File.ReadAllLines(path);
        log.Init(false);

        Assert.False(oldFileKept);
        Assert.Equal(new[] { first, second }, lines.Skip(lines.Length - 2));
        // The second Close must not write the first line again.
        Assert.Single(lines, first);
    }
}
