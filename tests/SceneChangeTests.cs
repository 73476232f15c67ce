/*
 * Drives ScenesManager through a level and back. ChangeScene runs its callback once entered and
 * switches to battle music, Next moves on to level 2, and GoHome returns to scene 0 with home
 * music. A scene whose load throws is never entered, and the callback does not run.
 */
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

        // Both calls return level 2 and the current scene ends at 2, so the second Next does not
        // move further here.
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

    [Fact]
    public void AFailedSceneLoadIsNotEntered()
    {
        TestGame.UseNewRecord();
        ScenesManager scenes = GameRoot.Instance.ScenesManager;
        string scene = XmlDataManager.Instance.GetLevelConfig(2).Scene;
        // Loading level 2's scene now throws FileNotFoundException.
        StandInContent.RegisterScene(scene, () => throw new System.IO.FileNotFoundException(scene));
        bool entered = false;
        try
        {
            scenes.ChangeScene(2, () => entered = true);
            TestGame.Frames(0.5f);
        }
        finally
        {
            // The scene body is reset and the game goes home so later tests start from scene 0.
            StandInContent.RegisterScene(scene, () => { });
            scenes.GoHome();
            TestGame.Frames(0.5f);
        }

        // entered is asserted after cleanup, so a failure still leaves the game at home.
        Assert.False(entered);
    }
}
