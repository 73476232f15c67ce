/*
 * Checks that a HourGlassTowerEff cloud seats a grounded soldier on its Position child even though
 * its selection panel, passed as null, never arrives. Level 1 is entered without monsters, its
 * ground is put on the ground layer, and a minimal soldier prefab is registered under the name the
 * soldier pool loads. The finally block destroys the prefab and leaves the level.
 */
using UnityEngine;
using Xunit;

public class EffectTests
{
    [Fact]
    public void ACloudCarriesAGroundedSoldierBeforeItsPanelHasLoaded()
    {
        TestGame.EnterLevel1(false);
        GameObject.Find("Ground").layer = LayerMask.NameToLayer(ProjectDefine.LAYER_GROUND);
        Camera.main.gameObject.AddComponent<Lean.Touch.LeanCameraMove>();
        GameObject prefab = new GameObject("Soldier");
        prefab.AddComponent<DragonBones.UnityArmatureComponent>();
        prefab.AddComponent<CapsuleCollider2D>();
        prefab.AddComponent<Damager>();
        prefab.AddComponent<SoldierRoot>();
        prefab.SetActive(false);
        Object.DontDestroyOnLoad(prefab);
        StandInContent.Register("Soldier", prefab);
        try
        {
            SoldierPool pool = null;
            // The pool only arrives through the callback once loading is done, so frames must run
            // before pool is used.
            SoldierPool.GetObjectPool((int)RoleConfigBaseID.SOLDIER_ID, p => pool = p, 1);
            TestGame.Frames(0.1f);
            Transform soldier = pool.Pop(new Vector2(0, 1)).transform;
            // Half a second of frames lets the popped soldier come down onto the ground before the
            // cloud is made.
            TestGame.Frames(0.5f);

            // Built as TowerHourGlass spawns it; the panel prefab is not shipped, so the panel never arrives.
            GameObject cloud = new GameObject("HourGlassTowerEff");
            cloud.transform.position = soldier.position;
            cloud.AddComponent<SpriteRenderer>();
            cloud.AddComponent<CircleCollider2D>().isTrigger = true;
            Transform seat = new GameObject("Position").transform;
            seat.SetParent(cloud.transform);
            cloud.AddComponent<HourGlassTowerEff>().SetSelectable(cloud.AddComponent<Lean.Touch.LeanSelectable>(), null);
            TestGame.Frames(0.1f);

            // A soldier counts as carried when its transform's parent is the cloud's Position
            // child.
            Assert.Same(seat, soldier.parent);
        }
        finally
        {
            Object.Destroy(prefab);
            TestGame.LeaveLevel();
        }
    }
}
