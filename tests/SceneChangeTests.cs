using UnityEngine;
using XmlModel;
using Xunit;

public class SceneChangeTests
{
    [Fact]
    public void ChangeSceneEntersALevelAndGoHomeReturnsToTheHomeScene()
    {
        TestGame.UseNewRecord();
        ScenesManager scenes = GameRoot.Instance.ScenesManager;
        bool entered = false;

        scenes.ChangeScene(1, () => entered = true);
        TestGame.Frames(0.5f);

        Assert.True(entered);
        Assert.Equal(1, scenes.CurrentSceneID());
        Assert.Equal("BattleMusic", GameRoot.Instance.GetComponent<AudioSource>().clip.name);

        Assert.Equal(2, scenes.Next().ID);
        Assert.Equal(2, scenes.Next().ID);
        Assert.Equal(2, scenes.CurrentSceneID());

        bool home = false;
        scenes.GoHome(() => home = true);
        TestGame.Frames(0.5f);

        Assert.True(home);
        Assert.Equal(0, scenes.CurrentSceneID());
        Assert.Equal("HomeMusic", GameRoot.Instance.GetComponent<AudioSource>().clip.name);
    }
}
