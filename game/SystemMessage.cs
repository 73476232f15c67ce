/*
 * Defines named keys for game events and UI messages: string event names grouped by subsystem,
 * plus integer UI command and parameter codes. They are static readonly fields rather than
 * constants, so they are read at run time and cannot serve as switch case labels.
 */
using UnityEngine;
#region  System
public static class SystemEvent
{
    /// <summary>
    /// Event names follow a Category.Name pattern, so Move.LandGround stays distinct from similarly
    /// named events in other groups.
    /// </summary>
    public static readonly string LandGround = "Move.LandGround";
    public static readonly string LandCeiling = "Move.LandCeiling";
    public static readonly string MoveBumpHead = "Move.BumpHead";
    public static readonly string MoveMisstep = "Move.Misstep";
    public static readonly string LandTowerGround = "Move.LandTowerGround";
    public static readonly string EnemyOnSleep = "Enemy.OnSleep";
    public static readonly string EnemyDie = "Enemy.Die";
    public static readonly string RoleMoveDes = "Role.MoveDes";
    public static readonly string RoleDie = "Role.Die";
    public static readonly string RoleJumpDown = "Role.JumpDown";
    /// <summary>
    /// Listeners match on the string value, so subscribers must use the Gamera prefix exactly as
    /// written here.
    /// </summary>
    public static readonly string ZoomCamera = "Gamera.Zoom";
    public static readonly string MoveCamera = "Gamera.Move";
    //引导相关
    public static readonly string GuideTrigger = "Guide.Trigger";
    public static readonly string LeanStepFinish = "Guide.LeanStepFinish";
    
}
#endregion
#region 英雄相关
public static class HeroEvent
{
    public static readonly string HeroDie = "Hero.Die";
    public static readonly string HeroRelive = "Hero.Relive";
    public static readonly string HeroBorn = "Hero.Born";
    public static readonly string HeroActSkill = "Hero.ActSkill";
}
#endregion
#region 怪物相关
public static class MonsterEvent
{
    /// <summary>
    /// Unlike the other groups, these names carry no category prefix and are plain words such as
    /// FallDown.
    /// </summary>
    public static readonly string FallDown = "FallDown";
    public static readonly string GetUp = "GetUp";
    public static readonly string WaveLastMonster = "WaveLastMonster";
}
#endregion
#region 角色事件
public static class RoleEvent
{
    public static readonly string StopMove = "Role.StopMove";
}
#endregion
#region 弹性
public static class RubberEvent
{
    public static readonly string Contact = "Rubber.Contact";
}
#endregion
#region PK
public static class PkEvent
{
    /// <summary>
    /// Damage and targeting events come in pairs, such as Enable/DisableDamage and
    /// Set/UnSetTargetCollider.
    /// </summary>
    public static readonly string SetTargetCollider = "Pk.SetTargetCollider";
    public static readonly string EnableDamage = "Pk.EnableDamage";
    public static readonly string DisableDamage = "Pk.DisableDamage";
    public static readonly string UnSetTargetCollider = "Pk.UnSetTargetCollider";
    public static readonly string SetDamageValue = "Pk.SetDamageValue";
    public static readonly string RangeStartAttack = "Pk.RangeStartAttack";
    public static readonly string ForgetMe = "Pk.ForgetMe";
    public static readonly string FindTargetTower = "Pk.FindTargetTower";
    public static readonly string ClearBomb = "Pk.ClearBomb";
    public static readonly string ReShowBomb = "Pk.ReShowBomb";
}
#endregion
#region 塔
public static class TowerEvent
{
    public static readonly string TowerIceActive = "Tower.Ice";
    public static readonly string TowerDestory = "Tower.Destory";
    public static readonly string TowerEffDestory = "Tower.EffDestory";
}
#endregion
#region 兵
public static class SoldierEvent
{
    public static readonly string SoldierSpawn = "Soldier.SoldierSpawn";
    public static readonly string LeaveScene = "Soldier.LeaveScene";
}
#endregion
#region 资源
public static class ResourceEvent
{
    /// <summary>
    /// Completion events for resource loads, with one name each for asset, XML and UI loads.
    /// </summary>
    public static readonly string LoadAssetFinish = "Resource.LoadAssetFinish";
    public static readonly string LoadXmlFinish = "Resource.LoadXmlFinish";
    public static readonly string LoadUIFinish = "Resource.LoadUIFinish";
}
#endregion 

#region 新UI流程
public static class UICmd
{
    /// <summary>
    /// Command codes 1 to 6 are distinct within this class.
    /// </summary>
    public static readonly int StartGame = 1;
    public static readonly int Skill = 2;
    public static readonly int Game = 3;
    public static readonly int Tower = 4;
    public static readonly int Hero = 5;
    public static readonly int Ad = 6;
}
#endregion
#region UI参数
public static class UIParam
{
    /// <summary>
    /// Values repeat across this class (SkillCD, CampHp, SelectTowerBase, HeroHeadImage and
    /// WatchVideo are all 1), so a code alone does not identify a parameter and must be read in its
    /// context.
    /// </summary>
    public static readonly int UILoadingBarProcess = 1;
    public static readonly int UpdateLoadResourceNum = 2;
    public static readonly int SkillCD = 1;
    public static readonly int CampHp = 1;
    public static readonly int CampGold = 2;
    public static readonly int LevelResult = 3;
    public static readonly int ChangeSceneLoadingProcess = 4;
    public static readonly int MonsterWave = 5;
    public static readonly int WaveCD = 6;
    public static readonly int SelectTowerBase = 1;
    public static readonly int HeroHeadImage = 1;
    public static readonly int HeroSkillImage = 2;
    public static readonly int WatchVideo = 1;
    public static readonly int LoadVideo = 2;
}
#endregion
