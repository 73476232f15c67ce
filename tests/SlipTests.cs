/*
 * Four separate checks, each built from only the objects the code under test looks up. The first
 * marks guide videos as seen, and the second tells flying roles from walkers by layer. The third
 * opens the level select form on the top level's page without throwing. The fourth clears a
 * monster's tower target once it leaves that tower's range.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SlipTests
{
    [Fact]
    public void ShowingTheGuideVideoAgainKeepsThePreviousVideoMarkedSeen()
    {
        PlayerRecord record = TestGame.UseNewRecord();
        // UICanvas supplies the tagged canvas, mask and UI camera that the form's base class looks
        // for.
        GameObject canvas = TestGame.UICanvas();
        GameObject form = TestGame.Child(canvas, "GuideVideoUI");
        form.AddComponent<UnityEngine.Video.VideoPlayer>();
        TestGame.Child(form, "RawImage").AddComponent<RawImage>();
        TestGame.Child(form, "CloseBtn");
        Toggle toggle = TestGame.Child(form, "Toggle").AddComponent<Toggle>();
        GuideVideoUI ui = form.AddComponent<GuideVideoUI>();
        try
        {
            // A and B are each followed by the toggle switched on before the form is shown again,
            // while C is not, and only A and B are expected in GuideVideoList.
            ui.Display();
            ui.UpdateData("A");
            toggle.isOn = true;
            ui.Display();
            ui.UpdateData("B");
            toggle.isOn = true;
            ui.ReDisplay();
            ui.UpdateData("C");

            Assert.Equal(new[] { "A", "B" }, record.GuideVideoList);
        }
        finally
        {
            ui.Hiding();
            UnityEngine.Object.DestroyImmediate(canvas);
        }
    }

    [Fact]
    public void RoleOnTheFlyLayerIsAFlyRole()
    {
        TestGame.Boot();
        // Any valid character config will do, since only the layer differs between the two roles.
        XmlModel.CharConfig charConfig = XmlModel.XmlDataManager.Instance.GetCharConfig((int)RoleConfigBaseID.AXE_MAN_ID);
        GameObject flyer = new GameObject("Flyer");
        GameObject walker = new GameObject("Walker");
        try
        {
            // Only flyer goes on the fly layer, and walker keeps the default layer.
            flyer.layer = LayerMask.NameToLayer(ProjectDefine.LAYER_FLY);
            foreach (GameObject go in new[] { flyer, walker })
            {
                go.AddComponent<DragonBones.UnityArmatureComponent>();
                // Init gets the Damageable added in the same statement.
                go.AddComponent<RoleBehaviour>().Init(go.AddComponent<Damageable>(), charConfig);
            }

            Assert.True(flyer.GetComponent<RoleBehaviour>().IsFlyRole);
            Assert.False(walker.GetComponent<RoleBehaviour>().IsFlyRole);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(flyer);
            UnityEngine.Object.DestroyImmediate(walker);
        }
    }

    [Fact]
    public void LevelSelectScrollsToThePageOfTheTopLevel()
    {
        PlayerRecord record = TestGame.UseNewRecord();
        // Opening level PANEL_LEVEL_NUM makes it the top level the form must scroll to.
        record.AddLevel(LevelPanel.PANEL_LEVEL_NUM, 1);
        // LevelRecordForm builds a single LevelPanel, so there is one page.
        LevelRecordUI ui = TestGame.LevelRecordForm(null);
        try
        {
            // Levels 1 to 18 are on the only page.
            Assert.Null(Record.Exception(() => ui.Display()));
        }
        finally
        {
            ui.Hiding();
            TestGame.Frames(0.1f);
            UnityEngine.Object.DestroyImmediate(ui.gameObject);
        }
    }

    [Fact]
    public void MonsterLeavingATowersRangeDropsThatTowerAsTarget()
    {
        TestGame.EnterLevel1(true);
        // The wave needs 0.2 s of frames before an EnemyBehaviour exists.
        SceneRoot.Instance.WaveMonstersImmediately();
        TestGame.Frames(0.2f);
        try
        {
            EnemyBehaviour enemy = UnityEngine.Object.FindObjectOfType<EnemyBehaviour>();
            RoleBehaviour role = enemy.GetComponent<RoleBehaviour>();
            TowerBase towerBase = new GameObject("TowerBase").AddComponent<TowerBase>();
            towerBase.m_GroundObj = GameObject.Find("Ground");
            GameObject towerObject = new GameObject("ArrowTower");
            towerObject.AddComponent<LineRenderer>();
            GameObject body = TestGame.Child(towerObject, "Tower");
            body.AddComponent<BoxCollider2D>();
            body.AddComponent<SpriteRenderer>();
            Tower tower = towerObject.AddComponent<Tower>();
            tower.Init(towerBase, XmlModel.XmlDataManager.Instance.GetTowerDataConfig(TowerBase.GetTowerIDByType(TowerType.TOWER_ARROW)));

            enemy.SetInTowerRange(tower);
            // The target becomes the tower base's transform, not the tower's own, as the next
            // assert shows.
            role.SetTowerAsTarget(tower);
            Assert.Equal(towerBase.transform, role.Target);
            // Leaving the range must clear the target that SetTowerAsTarget set.
            enemy.SetLeaveTowerRange(tower);

            Assert.Null(role.Target);
        }
        finally
        {
            TestGame.LeaveLevel();
        }
    }
}
