/*
 * Drives a DragonBones armature through one animation per action state. DragonAniController builds
 * one DragonAniBase subclass per DragonAniState, and each resolves its clip name from the model's
 * action config or falls back to a DragonAniName constant. The controller starts in IDLE. Callers
 * queue a state with Change, and OnTick makes the switch only once the current state's Leave
 * allows it, then calls Enter on the new state to play its clip. States reach the armature back
 * through the controller, and UnPause replays each state's clip.
 */
using System;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// IDLE state that loops its clip and measures, through Timer, how long it has been active.
/// </summary>
public class IDleAni : DragonAniBase
{
    /// <summary>
    /// Time.fixedTime when the state was entered or last reset; 0 means not running, which Timer
    /// reads as no elapsed time.
    /// </summary>
    private float m_Timer = 0;
    public IDleAni(DragonAniController dragonAniController) : base(dragonAniController)
    {
        m_State = DragonAniState.IDLE;

        // With no config for this model the shared constant name is used; every state class below
        // follows the same fallback.
        if(dragonAniController.ModelActionConfig != null)
        {
            m_AniName = dragonAniController.ModelActionConfig.Idle;
        }
        else
        {
            m_AniName = DragonAniName.IDLE;
        }
           
    }

    public override void Enter()
    {
        // A zero fade time with playTimes 0 loops the idle clip at once, fading out other
        // animations on the same layer and group.
        m_Contorller.Armature.animation.FadeIn(m_AniName, 0f, 0, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        m_Timer = Time.fixedTime;
    }

    public override bool Leave()
    {
        // OnTick calls Leave on every tick while a switch is pending, so Timer reads 0 from the
        // first request even if base.Leave holds the switch back.
        m_Timer = 0;//重置timer
        return base.Leave();
    }

    /// <summary>
    /// Restarts the elapsed count without replaying the clip.
    /// </summary>
    public void ResetTimer()
    {
        m_Timer = UnityEngine.Time.fixedTime;
    }

    public override void UnPause()
    {
        m_Contorller.Armature.animation.FadeIn(m_AniName, 0f, 0, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
    }

    /// <summary>
    /// Seconds since Enter or ResetTimer: entered at fixedTime 3.0 and read at 5.5 gives 2.5; reads
    /// 0 after Leave.
    /// </summary>
    public float Timer { 
        get {
            if(m_Timer > 0)
            {
                return Time.fixedTime - m_Timer;
            }

            return 0;
        }
    }
}

/// <summary>
/// ATTACK state that plays once, choosing between two clips when the config provides a second one.
/// </summary>
public class AttackAni : DragonAniBase
{
    string m_ActtackName2;
    public AttackAni(DragonAniController dragonAniController) : base(dragonAniController)
    {
        m_State = DragonAniState.ATTACK;
        m_CompleteChangeIdle = true;
        m_ActtackName2 = null;
        if (dragonAniController.ModelActionConfig != null)
        {
            m_AniName = dragonAniController.ModelActionConfig.Attack;
            m_ActtackName2 = dragonAniController.ModelActionConfig.Attack2;
        }
        else
        {
            m_AniName = DragonAniName.ATTACK;
        }
    }

    public override bool Leave()
    {
        // Holds the pending switch until the armature reports its animation completed, so a later
        // request cannot cut an attack short; only a switch to DEAD skips this check in OnTick.
        return m_Contorller.Armature.animation.isCompleted;
    }

    public override void Enter()
    {
        if (m_ActtackName2 != null)
        {
            // The int overload of Range excludes its upper bound, so roll is 1..99: values 1..69
            // play the first attack and 70..99 the second, roughly 70/30.
            int roll = UnityEngine.Random.Range(1, 100);
            if (roll < 70)
            {
                m_Contorller.Armature.animation.Play(m_AniName, 1);
            }
            else
            {
                m_Contorller.Armature.animation.Play(m_ActtackName2, 1);
            }
         
        } else
        {
            m_Contorller.Armature.animation.Play(m_AniName, 1);
        }

    }

    public override void UnPause()
    {
        m_Contorller.Armature.animation.Play(m_AniName, 1);
    }
}

/// <summary>
/// WALK state: playTimes 0 loops the clip until another state replaces it, and leaving defers to
/// the base rule.
/// </summary>
public class WalkAni : DragonAniBase
{
    public WalkAni(DragonAniController dragonAniController) : base(dragonAniController)
    {
        m_State = DragonAniState.WALK;

        if (dragonAniController.ModelActionConfig != null)
        {
            m_AniName = dragonAniController.ModelActionConfig.Walk;
        }
        else
        {
            m_AniName = DragonAniName.WALK;
        }
        
    }

    public override void Enter()
    {
        m_Contorller.Armature.animation.Play(m_AniName, 0);
    }

    public override bool Leave()
    {
        return base.Leave();
    }

    public override void UnPause()
    {
        m_Contorller.Armature.animation.Play(m_AniName, 0);
    }
}

/// <summary>
/// RUN state, built the same way as WALK: a looping clip and the base leave rule.
/// </summary>
public class RunAni : DragonAniBase
{
    public RunAni(DragonAniController dragonAniController) : base(dragonAniController)
    {
        m_State = DragonAniState.RUN;

        if (dragonAniController.ModelActionConfig != null)
        {
            m_AniName = dragonAniController.ModelActionConfig.Run;
        }
        else
        {
            m_AniName = DragonAniName.RUN;
        }
        
    }

    public override void Enter()
    {
        m_Contorller.Armature.animation.Play(m_AniName, 0);
    }

    public override bool Leave()
    {
        return base.Leave();
    }

    public override void UnPause()
    {
        m_Contorller.Armature.animation.Play(m_AniName, 0);
    }
}

/// <summary>
/// FLY state, also a looping clip with the base leave rule.
/// </summary>
public class FlyAni : DragonAniBase
{
    public FlyAni(DragonAniController dragonAniController) : base(dragonAniController)
    {
        m_State = DragonAniState.FLY;

        if (dragonAniController.ModelActionConfig != null)
        {
            m_AniName = dragonAniController.ModelActionConfig.Fly;
        }
        else
        {
            m_AniName = DragonAniName.FLY;
        }
        
    }

    public override void Enter()
    {
        m_Contorller.Armature.animation.Play(m_AniName, 0);
    }

    public override bool Leave()
    {
        return base.Leave();
    }

    public override void UnPause()
    {
        m_Contorller.Armature.animation.Play(m_AniName, 0);
    }
}

/// <summary>
/// JUMP state that fades in a single play and holds any switch until that play finishes.
/// </summary>
public class JumpAni : DragonAniBase
{
    public JumpAni(DragonAniController dragonAniController) : base(dragonAniController)
    {
        m_State = DragonAniState.JUMP;

        if (dragonAniController.ModelActionConfig != null)
        {
            m_AniName = dragonAniController.ModelActionConfig.Jump;
        }
        else
        {
            m_AniName = DragonAniName.JUMP;
        }
    }

    public override void Enter()
    {
        m_Contorller.Armature.animation.FadeIn(m_AniName, 0f, 1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
    }

    public override bool Leave()
    {
        return m_Contorller.Armature.animation.isCompleted;
    }

    public override void UnPause()
    {
        m_Contorller.Armature.animation.FadeIn(m_AniName, 0f, 1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
    }
}

/// <summary>
/// DEAD state that plays once; OnTick enters it without waiting for the current state's Leave.
/// </summary>
public class DieAni : DragonAniBase
{
    public DieAni(DragonAniController dragonAniController) : base(dragonAniController)
    {
        m_State = DragonAniState.DEAD;

        if (dragonAniController.ModelActionConfig != null)
        {
            m_AniName = dragonAniController.ModelActionConfig.Dead;
        }
        else
        {
            m_AniName = DragonAniName.DEAD;
        }
    }

    public override bool Leave()
    {
        return m_Contorller.Armature.animation.isCompleted;
    }

    public override void Enter()
    {
        m_Contorller.Armature.animation.Play(m_AniName, 1);
    }

    public override void UnPause()
    {
        m_Contorller.Armature.animation.Play(m_AniName, 1);
    }
}

public class ClimbAni : DragonAniBase
{
    public ClimbAni(DragonAniController dragonAniController) : base(dragonAniController)
    {
        m_State = DragonAniState.CLIMB;

        if (dragonAniController.ModelActionConfig != null)
        {
            m_AniName = dragonAniController.ModelActionConfig.Climb;
        }
        else
        {
            m_AniName = DragonAniName.CLIMB;
        }
        
    }

    public override bool Leave()
    {
        return base.Leave();
    }

    public override void Enter()
    {
        // With -1, DragonBones uses the play count stored in the animation data instead of forcing
        // a loop or a single play.
        m_Contorller.Armature.animation.Play(m_AniName, -1);
    }

    public override void UnPause()
    {
        m_Contorller.Armature.animation.Play(m_AniName, -1);
    }
}

/// <summary>
/// SKILL state that plays once and, like ATTACK, holds further switches until its clip completes.
/// </summary>
public class SkillAni : DragonAniBase
{
    public SkillAni(DragonAniController dragonAniController) : base(dragonAniController)
    {
        m_State = DragonAniState.SKILL;

        if (dragonAniController.ModelActionConfig != null)
        {
            m_AniName = dragonAniController.ModelActionConfig.Skill;
        }
        else
        {
            m_AniName = DragonAniName.SKILL;
        }
    }

    public override bool Leave()
    {
        return m_Contorller.Armature.animation.isCompleted;
    }

    public override void Enter()
    {
        m_Contorller.Armature.animation.Play(m_AniName, 1);
    }

    public override void UnPause()
    {
        m_Contorller.Armature.animation.Play(m_AniName, 1);
    }
}


/// <summary>
/// Owns the state objects and a single pending-switch slot; the states read Armature and
/// ModelActionConfig back from it.
/// </summary>
public class DragonAniController
{

    //当前状态
    DragonAniBase m_State;

    //下一个状态
    DragonAniBase m_Next;

    //上一个状态
    DragonAniBase m_Last;

    //每类龙动作状态
    Dictionary<DragonAniState, DragonAniBase> m_AniStates = new Dictionary<DragonAniState, DragonAniBase>();

    //骨骼动画
    UnityArmatureComponent m_Armature;

    /// <summary>
    /// Per-model clip names; null when no config matches the name key, in which case each state
    /// falls back to its DragonAniName constant.
    /// </summary>
    XmlModel.ModelActionConfig m_ModelActionConfig;

    public DragonAniController(UnityArmatureComponent unityArmatureComponent)
    {
        m_Armature = unityArmatureComponent;

        // Cuts the name at the first '(' so an instance named "Dragon(Clone)" looks up its config
        // as "Dragon"; a name without '(' is used whole.
        int idx = m_Armature.name.IndexOf('(');
        string configKey = idx >= 0 ? m_Armature.name.Substring(0, idx) : m_Armature.name;


        PLog.Debug("configKey.....  {0}", configKey);
        m_ModelActionConfig = XmlModel.XmlDataManager.Instance.GetModelActionConfig(configKey);

        // The states are built after the config is loaded because each constructor reads
        // ModelActionConfig.
        m_AniStates[DragonAniState.IDLE] = new IDleAni(this);
        m_AniStates[DragonAniState.ATTACK] = new AttackAni(this);

        m_AniStates[DragonAniState.WALK] = new WalkAni(this);
        m_AniStates[DragonAniState.JUMP] = new JumpAni(this);
        m_AniStates[DragonAniState.DEAD] = new DieAni(this);
        m_AniStates[DragonAniState.RUN] = new RunAni(this);
        m_AniStates[DragonAniState.CLIMB] = new ClimbAni(this);
        m_AniStates[DragonAniState.FLY] = new FlyAni(this);
        m_AniStates[DragonAniState.SKILL] = new SkillAni(this);


        // Starts in IDLE and enters it at once, so the idle clip plays without a Change call;
        // m_Last also starts as IDLE, so it is never null.
        m_State = m_AniStates[DragonAniState.IDLE];
        m_Last = m_AniStates[DragonAniState.IDLE];
        m_State.Enter();
    }

    public UnityArmatureComponent Armature
    {
        get
        {
            return m_Armature;
        }
    }

    public DragonAniBase State
    {
        get
        {
            return m_State;
        }
    }

    public XmlModel.ModelActionConfig ModelActionConfig
    {
        get
        {
            return m_ModelActionConfig;
        }
    }

    /// <summary>
    /// Queues a state for the next OnTick, and a later call before then overwrites the request; a
    /// state not among the nine registered makes the dictionary indexer throw KeyNotFoundException.
    /// </summary>
    public void Change(DragonAniState dragonAniState)
    {
        // Asking for the current state leaves any earlier pending request as it is; ATTACK is the
        // exception and is queued again, so a new attack plays after the current one completes.
        if (dragonAniState == m_State.m_State)
        {
            if (dragonAniState == DragonAniState.ATTACK)
            {
                m_Next = m_AniStates[dragonAniState];
            }
            
            return;
        }

        m_Next = m_AniStates[dragonAniState];
    }

    public void OnTick()
    {
        if(m_Next != null)
        {

            // A switch to DEAD happens at once; any other target waits and polls the current
            // state's Leave on each tick until it returns true.
            if(m_Next.m_State == DragonAniState.DEAD || m_State.Leave())
            {
                m_Last = m_State;
                m_State = m_Next;
                m_State.Enter();
                m_Next = null;
            }
        }
    }

    /// <summary>
    /// Throws for a state without an entry, the same as Change.
    /// </summary>
    public DragonAniBase GetState(DragonAniState dragonAniState)
    {
        return m_AniStates[dragonAniState];
    }

}
