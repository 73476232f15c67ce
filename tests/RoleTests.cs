/*
 * Two role checks in level 1. A monster that touched a rubber band and then lands on plain ground
 * drops its climb state. A tower base whose arrow tower build is refused at 10 gold stays empty,
 * and selling it leaves the gold unchanged.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RoleTests
{
    [Fact]
    public void AMonsterLandingOnAGroundWithoutRubberBandsEndsItsClimb()
    {
        TestGame.EnterLevel1(true);
        try
        {
            GameObject.Find("Ground").layer = LayerMask.NameToLayer(ProjectDefine.LAYER_GROUND);
            SceneRoot.Instance.WaveMonstersImmediately();
            TestGame.Frames(1f);
            var role = Object.FindObjectOfType<EnemyBehaviour>().GetComponent<RoleBehaviour>();
            role.ContactRubber();

            // The event carries the role's GameObject hash code to say which role landed.
            EventDispatcher.TriggerEvent(SystemEvent.LandGround, role.gameObject.GetHashCode());

            // One string holds all three values, so a failure shows the ground, the rubber flag
            // and whether a band is still set.
            Assert.Equal("Ground False True", role.CurrentGroundObj.name + " " + role.IsRubberSend + " " + (role.CurrentRubberBand == null));
        }
        finally
        {
            TestGame.LeaveLevel();
        }
    }

    [Fact]
    public void ARefusedBuildLeavesTheTowerBaseUnpaidAndUnsold()
    {
        TestGame.EnterLevel1(false);
        try
        {
            var baseObj = new GameObject("TowerBase");
            baseObj.AddComponent<Damageable>();
            new GameObject("Front").AddComponent<SpriteRenderer>().transform.SetParent(baseObj.transform);
            var towerBase = baseObj.AddComponent<TowerBase>();
            towerBase.Init();
            TowerManager.Instance.AddTower(towerBase);
            // With only 10 gold, the arrow tower build is refused, which is the case the test name
            // describes.
            SceneRoot.Instance.BattleData.Gold = 10;

            towerBase.ShowTower(TowerType.TOWER_ARROW);
            towerBase.Sell();

            // TowerID 0 means no tower was built, and gold still at 10 means Sell neither charged
            // nor refunded.
            Assert.Equal("0 10", towerBase.TowerID + " " + SceneRoot.Instance.BattleData.Gold);
        }
        finally
        {
            TestGame.LeaveLevel();
        }
    }
}
