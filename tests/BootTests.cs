/*
 * Boots the game and checks the result: singletons exist, level configs 0 to 2 are loaded, records
 * are available, scene 0 is current, and an AudioSource on GameRoot holds level 0's music clip.
 */
using System.Linq;
using UnityEngine;
using XmlModel;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootLoadsConfigsAndEntersTheHomeScene()
    {
        TestGame.Boot();

        Assert.NotNull(GameRoot.Instance);
        Assert.Equal(new[] { 0, 1, 2 }, XmlDataManager.Instance.GetLevelConfigList());
        Assert.NotNull(PlayerRecordManager.Instance.PlayerRecords);
        Assert.Equal(0, GameRoot.Instance.ScenesManager.CurrentSceneID());
        Assert.NotNull(HoterBox.Instance);
        Assert.NotNull(TipsManager.Instance);
        string homeMusic = XmlDataManager.Instance.GetLevelConfig(0).GameMusic;
        Assert.Contains(GameRoot.Instance.GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == homeMusic);
    }
}
