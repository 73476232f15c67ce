using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UIFormTests
{
    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    [Fact]
    public void OpeningTheVolumePopupLeavesMutedChannelsMuted()
    {
        TestGame.Boot();
        AudioSource[] channels = BackgroundMusicPlayer.Instance.GetComponents<AudioSource>();
        GameObject form = new GameObject("OptionSetUI");
        Child(form, "BackBtn");
        Child(form, "EnvMusicVolum").AddComponent<Slider>();
        Child(form, "GameMusicVolum").AddComponent<Slider>();
        try
        {
            foreach (AudioSource channel in channels)
            {
                channel.mute = true;
            }
            form.AddComponent<OptionSetUI>();

            Assert.All(channels, channel => Assert.True(channel.mute));
        }
        finally
        {
            BackgroundMusicPlayer.Instance.Unmute();
            Object.DestroyImmediate(form);
        }
    }

    [Fact]
    public void ShowingTheStartMenuAgainKeepsEachSaveInOneSlot()
    {
        PlayerRecord record = TestGame.UseNewRecord();
        GameObject form = new GameObject("StartMenuUI");
        Child(form, "SetBtn");
        Child(form, "CloseButton");
        GameObject[] slots = new GameObject[2];
        for (int i = 0; i < slots.Length; i++)
        {
            GameObject row = Child(form, "Record" + i);
            Child(row, "DelBtn").AddComponent<Button>();
            slots[i] = Child(row, "RecordBtn");
            slots[i].tag = "recordBtn";
            slots[i].AddComponent<Button>();
            Child(slots[i], "Text").AddComponent<Text>();
        }
        StartMenuUI ui = form.AddComponent<StartMenuUI>();
        try
        {
            ui.Display();
            ui.Display();

            Assert.Equal(new[] { 0, record.ID }, slots.Select(s => s.GetComponent<RecordBtn>().RecordID).OrderBy(id => id));
        }
        finally
        {
            Object.DestroyImmediate(form);
        }
    }

    [Fact]
    public void HiddenResultAndLevelSelectFormsNoLongerTakeTheAdResult()
    {
        TestGame.UseNewRecord();
        GameObject canvas = new GameObject("Canvas");
        canvas.tag = "_TagCanvas";
        Child(canvas, "ScriptManager");
        Child(canvas, "UIMask").AddComponent<Image>();
        GameObject camera = Child(canvas, "UICamera");
        camera.AddComponent<Camera>();
        camera.tag = "_TagUICamera";
        GameObject passForm = Child(canvas, "LevelPassUI");
        Child(passForm, "PassLevelTip").AddComponent<Text>();
        Child(passForm, "XunZhangValue").AddComponent<Text>();
        Child(passForm, "CloseBtn");
        Child(passForm, "RewardVideoBtn").AddComponent<Button>();
        for (int i = 0; i < 3; i++)
        {
            GameObject star = Child(passForm, "Star" + i);
            star.AddComponent<Image>();
            star.AddComponent<LevelPassStar>();
        }
        LevelPassUI passUI = passForm.AddComponent<LevelPassUI>();
        GameObject levelForm = Child(canvas, "LevelRecordUI");
        foreach (string name in new[] { "StartButton", "BackBtn", "QianghuaBtn", "BombBtn", "PanelContext", "Mask" })
        {
            Child(levelForm, name);
        }
        Child(levelForm, "PassPreJinbiBtn").AddComponent<Image>();
        Child(levelForm, "XunzhangValue").AddComponent<Text>();
        Child(levelForm, "LevelPanelScrollRect").AddComponent<ScrollRect>();
        GameObject panel = Child(levelForm, "LevelPanel0");
        panel.tag = "LevelPanel";
        panel.AddComponent<LevelPanel>();
        LevelRecordUI levelUI = levelForm.AddComponent<LevelRecordUI>();
        try
        {
            foreach (var asked in new[] { RewardViedoFunction.PASS_LEVEL_XUNZHANG, RewardViedoFunction.PASS_ADD_START_GOLD })
            {
                passUI.Display();
                passUI.Hiding();
                levelUI.Display();
                levelUI.Hiding();
                TestGame.Frames(0.1f);

                // Another screen asks for the ad with the tag the hidden form would take.
                PangleAdManager.Instance.RewardViedoFunction = asked;
                PangleAdManager.Instance.ShowExpressRewardAd();

                Assert.Equal(asked, PangleAdManager.Instance.RewardViedoFunction);
            }
        }
        finally
        {
            PangleAdManager.Instance.RewardViedoFunction = RewardViedoFunction.NONE;
            Object.DestroyImmediate(canvas);
        }
    }
}
