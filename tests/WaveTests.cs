/*
 * Builds two EnemySpawners from the level 2 configs, one for the first monster in the pass data
 * and one for its last monster. It then resets both for each wave and records SpwanNum.
 */
using System.Collections.Generic;
using UnityEngine;
using XmlModel;
using Xunit;

public class WaveTests
{
    [Fact]
    public void EachWaveSpawnsTheNextFibonacciNumberAndTheLastMonsterStaysSingle()
    {
        TestGame.Boot();
        XmlDataManager data = XmlDataManager.Instance;
        LevelConfig level = data.GetLevelConfig(2);
        LevelDataConfig pass = data.GetLevelDataConfig(2);
        LevelMonsterConfig monster = pass.MonsterConfigList[0];
        EnemySpawner growing = new GameObject("growing").AddComponent<EnemySpawner>();
        growing.Init(level.SpwanerConfigList[0], data.GetRoleDataConfig(monster.ID), monster.Num, true, monster.IsCountTimer);
        EnemySpawner last = new GameObject("last").AddComponent<EnemySpawner>();
        last.Init(level.SpwanerConfigList[1], data.GetRoleDataConfig(pass.LastMonster), 1, false, true);

        List<int> growingSizes = new List<int>();
        List<int> lastSizes = new List<int>();
        for (int wave = 0; wave < pass.BoCi; wave++)
        {
            growing.ResetWaveSpawnerNum(wave);
            last.ResetWaveSpawnerNum(wave);
            growingSizes.Add(growing.SpwanNum);
            lastSizes.Add(last.SpwanNum);
        }
        Object.Destroy(growing.gameObject);
        Object.Destroy(last.gameObject);

        // After waves of 1 and 2, each size is the sum of the two before it: 3 = 1 + 2, 5 = 2 + 3,
        // 8 = 3 + 5. Five entries also mean the level 2 data has a BoCi of 5.
        Assert.Equal(new[] { 1, 2, 3, 5, 8 }, growingSizes);
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, lastSizes);
    }
}
