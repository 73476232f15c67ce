using System.Collections.Generic;
using UnityEngine;
using XmlModel;
using Xunit;

public class BattleFindTests
{
    [Fact]
    public void ALevelLostWhenTheLastEnemyReachesTheCityStaysLost()
    {
        DestinationJudgeManager judge = TestGame.EnterLevel1(true);
        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
        try
        {
            SceneRoot.Instance.BattleData.HP = 1;
            for (int wave = 0; wave < XmlDataManager.Instance.GetLevelDataConfig(1).BoCi; wave++)
            {
                SceneRoot.Instance.WaveMonstersImmediately();
            }
            TestGame.Frames(3.5f);
            GameObject city = GameObject.Find("MainCity");
            foreach (RoleBehaviour enemy in new List<RoleBehaviour>(SceneRoleManager.Instance.GetEnemyList()))
            {
                enemy.gameObject.tag = ProjectDefine.TAG_NPC;
                city.SendMessage("OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
            }
            TestGame.Frames(2.5f);

            Assert.True(judge.LevelIsEnd());
            Assert.Equal(0, judge.GetPassStarNum());
            Assert.Null(record.GetLevel(2));
        }
        finally
        {
            TestGame.LeaveLevel();
        }
    }

    [Fact]
    public void MonstersAreEnhancedFromTheConfiguredWave()
    {
        TestGame.EnterLevel1(true);
        LevelDataConfig pass = XmlDataManager.Instance.GetLevelDataConfig(1);
        pass.MonsterEnhanceWave = 2;
        pass.MonsterEnhanceRoleIDAdd = 1;
        try
        {
            SceneRoot.Instance.WaveMonstersImmediately();
            TestGame.Frames(0.5f);
            SceneRoot.Instance.WaveMonstersImmediately();
            TestGame.Frames(0.5f);

            Assert.Equal(new[] { 1401, 1402 }, SceneRoleManager.Instance.GetEnemyList().ConvertAll(role => role.ID));
            Assert.Equal(90, SceneRoleManager.Instance.GetEnemyList()[1].GetComponent<Damageable>().CurrentHealth);
        }
        finally
        {
            pass.MonsterEnhanceWave = 0;
            pass.MonsterEnhanceRoleIDAdd = 0;
            TestGame.LeaveLevel();
        }
    }
}
