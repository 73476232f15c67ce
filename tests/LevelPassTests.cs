/*
 * Plays level 1 to its end and checks the rewards: stars from the city HP left, medals added to
 * the record, stars stored for the level, level 2 opened and the level's tower type unlocked. It
 * then probes the star and medal rules again at other HP values.
 */
using UnityEngine;
using XmlModel;
using Xunit;

public class LevelPassTests
{
    [Fact]
    public void PassingALevelGivesStarsByCityHpAndTwoMedalsPerNewStar()
    {
        DestinationJudgeManager judge = TestGame.EnterLevel1(false);
        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
        LevelConfig level = XmlDataManager.Instance.GetLevelConfig(1);
        try
        {
            // Five HP lost to enemies, then every wave sent with the HUD's wave button and none left alive.
            SceneRoot.Instance.BattleData.HP = BattleData.INIT_CITY_HP - 5;
            // BoCi is used as the level's wave count; EnterLevel1(false) registers no monster
            // prefab.
            for (int wave = 0; wave < XmlDataManager.Instance.GetLevelDataConfig(level.ID).BoCi; wave++)
            {
                SceneRoot.Instance.WaveMonstersImmediately();
            }
            TestGame.Frames(2.5f);

            Assert.True(judge.LevelIsEnd());
            Assert.Equal(2, judge.GetPassStarNum());
            // The record starts with 1 medal, and the 2 new stars bring 2 medals each, giving 1 +
            // 4.
            Assert.Equal(1 + 4, record.Xunzhang);
            Assert.Equal(new[] { 2 }, record.GetLevel(1).RewardStar);
            Assert.NotNull(record.GetLevel(2));
            Assert.Contains(level.OpenTowerType, record.TowerOpenList);

            // These calls only recompute from the current HP with level 1 already holding 2 stars:
            // full HP gives 3 stars, HP 10 is still 2 stars with no medals to add, and HP 9 drops
            // to 1 star.
            SceneRoot.Instance.BattleData.HP = BattleData.INIT_CITY_HP;
            Assert.Equal(3, judge.GetPassStarNum());
            Assert.Equal(6 + 2, judge.GetAddXunZhangValue());
            SceneRoot.Instance.BattleData.HP = 10;
            Assert.Equal(2, judge.GetPassStarNum());
            Assert.Equal(0, judge.GetAddXunZhangValue());
            SceneRoot.Instance.BattleData.HP = 9;
            Assert.Equal(1, judge.GetPassStarNum());
            Assert.Equal(2, judge.GetAddXunZhangValue());
        }
        finally
        {
            TestGame.LeaveLevel();
        }
    }
}
