/*
 * Builds each form by hand from new GameObjects, with children named as the form expects, then
 * adds the form component. The tests assert on shared game state: the music player's mute flags,
 * the record slot IDs and the ad manager's reward tag. Each test undoes its changes to shared
 * instances and destroys its objects in a finally block, so later tests don't inherit them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UIFormTests
{
    [Fact]
    public void OpeningTheVolumePopupLeavesMutedChannelsMuted()
    {
        TestGame.Boot();
        AudioSource[] channels = BackgroundMusicPlayer.Instance.GetComponents<AudioSource>();
        GameObject form = new GameObject("OptionSetUI");
        TestGame.Child(form, "BackBtn");
        TestGame.Child(form, "EnvMusicVolum").AddComponent<Slider>();
        TestGame.Child(form, "GameMusicVolum").AddComponent<Slider>();
        try
        {
            foreach (AudioSource channel in channels)
            {
                channel.mute = true;
            }
            // No frame is stepped after this. The assert therefore sees only what the form did
            // while being added to an active object, where Unity runs Awake and OnEnable, and the
            // channels were already muted by then.
            form.AddComponent<OptionSetUI>();

            Assert.All(channels, channel => Assert.True(channel.mute));
        }
        finally
        {
            // Unmute undoes this test's muting on the shared music player.
            BackgroundMusicPlayer.Instance.Unmute();
            Object.DestroyImmediate(form);
        }
    }

    [Fact]
    public void ShowingTheStartMenuAgainKeepsEachSaveInOneSlot()
    {
        PlayerRecord record = TestGame.UseNewRecord();
        GameObject form = new GameObject("StartMenuUI");
        TestGame.Child(form, "SetBtn");
        TestGame.Child(form, "CloseButton");
        GameObject[] slots = new GameObject[2];
        for (int i = 0; i < slots.Length; i++)
        {
            GameObject row = TestGame.Child(form, "Record" + i);
            TestGame.Child(row, "DelBtn").AddComponent<Button>();
            slots[i] = TestGame.Child(row, "RecordBtn");
            slots[i].tag = "recordBtn";
            slots[i].AddComponent<Button>();
            TestGame.Child(slots[i], "Text").AddComponent<Text>();
        }
        // The test never gives the slots a RecordBtn, so the IDs read below come from components
        // the form attached itself.
        StartMenuUI ui = form.AddComponent<StartMenuUI>();
        try
        {
            ui.Display();
            ui.Display();

            // Sorting makes slot order irrelevant. With one saved record, a second Display must
            // leave one slot with its ID and the other at 0, not the same save in both.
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
        GameObject canvas = TestGame.UICanvas();
        GameObject passForm = TestGame.Child(canvas, "LevelPassUI");
        TestGame.Child(passForm, "PassLevelTip").AddComponent<Text>();
        TestGame.Child(passForm, "XunZhangValue").AddComponent<Text>();
        TestGame.Child(passForm, "CloseBtn");
        TestGame.Child(passForm, "RewardVideoBtn").AddComponent<Button>();
        for (int i = 0; i < 3; i++)
        {
            GameObject star = TestGame.Child(passForm, "Star" + i);
            star.AddComponent<Image>();
            star.AddComponent<LevelPassStar>();
        }
        LevelPassUI passUI = passForm.AddComponent<LevelPassUI>();
        LevelRecordUI levelUI = TestGame.LevelRecordForm(canvas);
        try
        {
            foreach (var asked in new[] { RewardViedoFunction.PASS_LEVEL_XUNZHANG, RewardViedoFunction.PASS_ADD_START_GOLD })
            {
                passUI.Display();
                passUI.Hiding();
                levelUI.Display();
                levelUI.Hiding();
                // Stepping a frame lets any per-frame work the hidden forms still do run before
                // the ad is requested.
                TestGame.Frames(0.1f);

                // Another screen asks for the ad with the tag the hidden form would take.
                PangleAdManager.Instance.RewardViedoFunction = asked;
                PangleAdManager.Instance.ShowExpressRewardAd();

                Assert.Equal(asked, PangleAdManager.Instance.RewardViedoFunction);
            }
        }
        finally
        {
            // The ad manager is a shared instance, so its tag is set back to NONE for later tests.
            PangleAdManager.Instance.RewardViedoFunction = RewardViedoFunction.NONE;
            Object.DestroyImmediate(canvas);
        }
    }
}
