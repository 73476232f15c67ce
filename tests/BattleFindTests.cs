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
}
