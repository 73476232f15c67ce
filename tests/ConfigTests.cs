/*
 * Boots the game once and walks the loaded XML configuration, checking that an entry in one table
 * resolves in the others. For each level it checks the scene, the wiki pass entry and the role,
 * character and model action chain of its monsters. It also checks the soldier role, five tower
 * types and the tip text naming their cost, level 1 upgrades for every property type, and a
 * positive bomb kill counter.
 */
using System.Collections.Generic;
using XmlModel;
using Xunit;

public class ConfigTests
{
    [Fact]
    public void ShippedConfigFilesLoadAndReferToEachOther()
    {
        TestGame.Boot();
        XmlDataManager data = XmlDataManager.Instance;

        Assert.True(data.LoadFinish);
        foreach (int levelID in data.GetLevelConfigList())
        {
            LevelConfig level = data.GetLevelConfig(levelID);
            Assert.False(string.IsNullOrEmpty(level.Scene));
            Assert.NotNull(data.GetGameWikiPassConfig(levelID));
            // Level 0 is the scene GoHome returns to, so it is checked only for a scene and a wiki
            // pass entry, and its monster data is skipped.
            if (levelID == 0)
            {
                continue;
            }
            LevelDataConfig pass = data.GetLevelDataConfig(levelID);
            List<int> roleIDs = new List<int>();
            foreach (LevelMonsterConfig monster in pass.MonsterConfigList)
            {
                roleIDs.Add(monster.ID);
                // Each monster also needs its enhanced role, whose ID is the monster's ID plus
                // MonsterEnhanceRoleIDAdd; for example, ID 101 with an offset of 100 gives 201.
                roleIDs.Add(monster.ID + pass.MonsterEnhanceRoleIDAdd);
            }
            // A LastMonster of 0 is treated as no final monster, so it is not looked up.
            if (pass.LastMonster != 0)
            {
                roleIDs.Add(pass.LastMonster);
            }
            foreach (int roleID in roleIDs)
            {
                // The chain runs from role ID to the character's Resource ID, then to its
                // ResourcName, which must have a model action entry.
                CharConfig character = data.GetCharConfig(data.GetRoleDataConfig(roleID).Resource);
                Assert.NotNull(data.GetModelActionConfig(character.ResourcName));
            }
        }

        CharConfig soldier = data.GetCharConfig(data.GetRoleDataConfig((int)RoleConfigBaseID.SOLDIER_ID).Resource);
        Assert.NotNull(data.GetModelActionConfig(soldier.ResourcName));

        foreach (TowerType type in new[] { TowerType.TOWER_SOLDIER, TowerType.TOWER_SPRING, TowerType.TOWER_ARROW, TowerType.TOWER_CLOUD, TowerType.TOWER_TURRET })
        {
            TowerDataConfig tower = data.GetTowerDataConfig(TowerBase.GetTowerIDByType(type));
            Assert.Equal((int)type, tower.Type);
            // The cost goes in as the tip's parameter, so the text must contain the number and no
            // {0} left unfilled.
            string tip = LanguageMgr.Instance.Get(DefineParam.E_LANGUAGE_CSV.tip, (int)DefineParam.E_TIP_LANGUAGE.建筑不足, tower.Cost.ToString());
            Assert.Contains(tower.Cost.ToString(), tip);
            Assert.DoesNotContain("{0}", tip);
        }

        // Property types run from 1 up to but not including MAX.
        for (int prop = 1; prop < (int)PropertyType.MAX; prop++)
        {
            Assert.NotNull(data.GetPropertyUpgradeConfig(prop, 1));
        }
        Assert.True(data.GetCommonValueConfig().KillForBombCounter > 0);
    }
}
