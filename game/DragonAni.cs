/*
 * Provides the base class for animation states run by a DragonAniController, plus the clip names
 * those states play. By default a state agrees to be left, does nothing on Enter or UnPause, and
 * on Pause stops the controller's Armature animation. Subclasses override these hooks.
 * DragonAniName maps each action to its skeleton clip string.
 */
using Spine.Unity;
using Spine;
using UnityEngine;

public class DragonAniBase
{
    public DragonAniState m_State;
    protected DragonAniController m_Contorller;//动画管理类
    public bool m_CompleteChangeIdle = false; //动画播放结束是否进入idle状态
    protected string m_AniName;

    public DragonAniBase(DragonAniController dragonAniController) 
    {
        m_Contorller = dragonAniController;
    }

    /// <summary>
    /// 离开当前状态返回true 否则返回false
    /// </summary>
    public virtual bool Leave()
    {
        return true;
    }

    /// <summary>
    /// 切换到此状态
    /// </summary>
    public virtual void Enter()
    {
      
    }
    public virtual void Pause()
    {
        // Passing null to Stop targets no named clip.
        m_Contorller.Armature.animation.Stop(null);
    }

    public virtual void UnPause()
    {
    }
}

/// <summary>
/// 骨骼动画名称
/// </summary>
public class DragonAniName
{
    /// <summary>
    /// These are mutable statics, not constants, so any code can reassign a clip name at runtime.
    /// </summary>
    public static string RUN = "run";//跑
    public static string WALK = "walk";//走
    /// <summary>
    /// The idle clip is named "wait", not "idle".
    /// </summary>
    public static string IDLE = "wait";//待机
    public static string ATTACK = "attack";//攻击
    public static string JUMP = "jump";//跳跃
    public static string DEAD = "dead";//死亡
    public static string CLIMB = "climb";//攀爬
    public static string FLY = "fly";//飞行
    public static string SKILL = "skill";//技能
}
