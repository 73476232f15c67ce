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

            EventDispatcher.TriggerEvent(SystemEvent.LandGround, role.gameObject.GetHashCode());

            Assert.Equal("Ground False True", role.CurrentGroundObj.name + " " + role.IsRubberSend + " " + (role.CurrentRubberBand == null));
        }
        finally
        {
            TestGame.LeaveLevel();
        }
    }
}
