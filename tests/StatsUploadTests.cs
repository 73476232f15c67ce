/*
 * Checks the stats posts that InfoUpLoadMgr sends to TestGame's server on a free loopback port.
 * IntoLevel posts the device id, the scene and each property's level. LeaveLevel posts the device
 * id, the scene, the stars and the time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StatsUploadTests
{
    [Fact]
    public void IntoLevelAndLeaveLevelPostTheirFieldsToTheStatsServer()
    {
        PlayerRecord record = TestGame.UseNewRecord();
        // SPRING_RANGE is the only property above level 1, so it shows in props as 2:3, with every
        // pair followed by a space.
        record.GetPropery(PropertyType.SPRING_RANGE).Level = 3;
        // Posts of earlier tests may still be on their way (each request may take up to its 1 s timeout).
        while (TestGame.Stats.Posts.TryTake(out _, TimeSpan.FromSeconds(1.5)))
        {
        }

        InfoUpLoadMgr.Instance.IntoLevel(2);
        InfoUpLoadMgr.Instance.LeaveLevel(2, 95, 3);
        TestGame.Frames(0.5f);
        Dictionary<string, Dictionary<string, string>> byAct = new Dictionary<string, Dictionary<string, string>>();
        // Posts are drained until both acts are found or none arrives for 5 s; other acts are
        // skipped, and a later post of the same act overwrites an earlier one.
        while (byAct.Count < 2 && TestGame.Stats.Posts.TryTake(out Dictionary<string, string> post, TimeSpan.FromSeconds(5)))
        {
            if (post["act"] == "intoscene" || post["act"] == "leavescene")
            {
                byAct[post["act"]] = post;
            }
        }

        Dictionary<string, string> into = byAct["intoscene"];
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, into["id"]);
        Assert.Equal("2", into["sceneid"]);
        Assert.Equal("5:1 1:1 2:3 3:1 4:1 ", into["props"]);
        Dictionary<string, string> leave = byAct["leavescene"];
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, leave["id"]);
        Assert.Equal("2", leave["sceneid"]);
        Assert.Equal("3", leave["star"]);
        Assert.Equal("95", leave["time"]);
    }
}
