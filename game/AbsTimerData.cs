/*
 * Holds the data for one scheduled timer callback: an id, an interval, the next tick at which it
 * is due, and a delegate with zero to three stored arguments. AbsTimerData exposes the delegate as
 * a plain Delegate, so code holding the base type can store any of the four forms. DoAction then
 * runs it with the arguments saved on the object.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

#region 四种委托类型的类
/// <summary>
///     定时器数据抽象类，为四个数据类提供公共属性与数据
/// </summary>
internal abstract class AbsTimerData
{
    /// <summary>
    /// Lets callers set or read the callback without knowing which subclass they hold; each
    /// subclass keeps its own typed field behind it.
    /// </summary>
    public abstract Delegate Action { get; set; }
    private uint m_nTimerId;
    private int m_nInterval;
    private ulong m_unNextTick;
    public uint NTimerId { get { return m_nTimerId; } set { m_nTimerId = value; } }
    public int NInterval { get { return m_nInterval; } set { m_nInterval = value; } }
    public ulong UnNextTick { get { return m_unNextTick; } set { m_unNextTick = value; } }
    public abstract void DoAction();
}

/// <summary>
///     无参数定时器数据类
/// </summary>
internal class TimerData : AbsTimerData
{
    private Action m_action;
    /// <summary>
    /// The value must be an Action; the 'as' cast turns any other delegate type into null, and
    /// DoAction then throws NullReferenceException.
    /// </summary>
    public override Delegate Action { get { return m_action; } set { m_action = value as Action; } }
    public override void DoAction() { m_action.Invoke(); }
}

/// <summary>
///     定时器数据类
/// </summary>
internal class TimerData<T> : AbsTimerData
{
    private Action<T> m_action;
    private T m_arg1;
    public override Delegate Action { get { return m_action; } set { m_action = value as Action<T>; } }
    public T Arg1 { get { return m_arg1; } set { m_arg1 = value; } }
    /// <summary>
    /// Arg1 is read when DoAction runs, so changing Arg1 after scheduling changes what the callback
    /// receives.
    /// </summary>
    public override void DoAction() { m_action.Invoke(m_arg1); }
    
}
/// <summary>
///     定时器数据类
/// </summary>
internal class TimerData<T, U> : AbsTimerData
{
    private Action<T, U> m_action;
    private T m_arg1;
    private U m_arg2;
    public override Delegate Action { get { return m_action; } set { m_action = value as Action<T, U>; } }
    public T Arg1 { get { return m_arg1; } set { m_arg1 = value; } }
    public U Arg2 { get { return m_arg2; } set { m_arg2 = value; } }
    public override void DoAction() { m_action.Invoke(m_arg1, m_arg2); }
}
/// <summary>
///     定时器数据类
/// </summary>
internal class TimerData<T, U, V> : AbsTimerData
{
    private Action<T, U, V> m_action;
    private T m_arg1;
    private U m_arg2;
    private V m_arg3;
    public override Delegate Action { get { return m_action; } set { m_action = value as Action<T, U, V>; } }
    public T Arg1 { get { return m_arg1; } set { m_arg1 = value; } }
    public U Arg2 { get { return m_arg2; } set { m_arg2 = value; } }
    public V Arg3 { get { return m_arg3; } set { m_arg3 = value; } }
    public override void DoAction() { m_action.Invoke(m_arg1, m_arg2, m_arg3); }
}

//--------------------------- 4 种委托定时器 数据类 结束---------------------------------------
#endregion
