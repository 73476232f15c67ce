using System;
using UnityEngine;

/// <summary>
/// Game timers in milliseconds. Each timer fires from Tick once its time has come on the heap's
/// own clock, which follows Time.realtimeSinceStartup but stands still while paused. Timer ids
/// start at 1, so 0 can mean "no timer". An interval of 0 fires once; an interval above 0
/// repeats until deleted. Timers due at the same time fire in the order they were added.
/// </summary>
internal static class TimerHeap
{
    private static KeyedPriorityQueue<uint, AbsTimerData, ulong> m_Queue = new KeyedPriorityQueue<uint, AbsTimerData, ulong>();
    private static uint m_NextTimerId = 0;
    private static bool m_IsPaused = false;
    private static ulong m_PauseStartMs = 0;
    private static ulong m_PausedMs = 0;

    private static ulong RealMs()
    {
        return (ulong)(Time.realtimeSinceStartup * 1000.0);
    }

    /// <summary>
    /// Milliseconds on the timer clock: real time since startup minus the time spent paused.
    /// </summary>
    private static ulong NowMs()
    {
        if (m_IsPaused)
        {
            return m_PauseStartMs - m_PausedMs;
        }
        return RealMs() - m_PausedMs;
    }

    private static uint AddTimer(uint start, int interval, AbsTimerData timerData)
    {
        m_NextTimerId++;
        if (m_NextTimerId == 0)
        {
            m_NextTimerId = 1;
        }
        timerData.NTimerId = m_NextTimerId;
        timerData.NInterval = interval;
        timerData.UnNextTick = NowMs() + start;
        m_Queue.Enqueue(timerData.NTimerId, timerData, timerData.UnNextTick);
        return timerData.NTimerId;
    }

    /// <summary>
    /// Calls handler start ms from now, then every interval ms if interval is above 0.
    /// </summary>
    public static uint AddTimer(uint start, int interval, Action handler)
    {
        TimerData timerData = new TimerData();
        timerData.Action = handler;
        return AddTimer(start, interval, timerData);
    }

    /// <summary>
    /// Like AddTimer(start, interval, handler), passing arg1 to the handler.
    /// </summary>
    public static uint AddTimer<T>(uint start, int interval, Action<T> handler, T arg1)
    {
        TimerData<T> timerData = new TimerData<T>();
        timerData.Action = handler;
        timerData.Arg1 = arg1;
        return AddTimer(start, interval, timerData);
    }

    /// <summary>
    /// Cancels the timer; ids that are unknown, already fired or 0 are ignored.
    /// </summary>
    public static void DelTimer(uint timerId)
    {
        m_Queue.Remove(timerId);
    }

    /// <summary>
    /// Fires every timer that is due, earliest first. A repeating timer is queued again before its
    /// handler runs, so the handler may delete it.
    /// </summary>
    public static void Tick()
    {
        ulong now = NowMs();
        while (m_Queue.Count > 0 && m_Queue.Peek().UnNextTick <= now)
        {
            AbsTimerData timerData = m_Queue.Dequeue();
            if (timerData.NInterval > 0)
            {
                timerData.UnNextTick += (ulong)timerData.NInterval;
                m_Queue.Enqueue(timerData.NTimerId, timerData, timerData.UnNextTick);
            }
            timerData.DoAction();
        }
    }

    /// <summary>
    /// Stops (true) or restarts (false) the timer clock; repeating the current state does nothing.
    /// </summary>
    public static void Pause(bool pause)
    {
        if (pause && !m_IsPaused)
        {
            m_IsPaused = true;
            m_PauseStartMs = RealMs();
        }
        else if (!pause && m_IsPaused)
        {
            m_IsPaused = false;
            m_PausedMs += RealMs() - m_PauseStartMs;
        }
    }
}
