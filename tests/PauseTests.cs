/*
 * Checks that GameRoot.PauseGame sets m_IsPause on a BaseObject and on one nested under it. It
 * also checks that a TimerHeap timer is held while paused and fires once play resumes.
 */
using UnityEngine;
using Xunit;

public class PauseTests
{
    [Fact]
    public void PauseGameReachesEveryBaseObjectAndHoldsTheTimers()
    {
        TestGame.Boot();
        BaseObject parent = new GameObject("parent").AddComponent<BaseObject>();
        BaseObject child = new GameObject("child").AddComponent<BaseObject>();
        child.transform.SetParent(parent.transform);
        bool fired = false;
        // The 0.2 s run after resuming is enough for this timer to fire, so its not firing during
        // the 1 s paused run shows it was held.
        TimerHeap.AddTimer(100, 0, () => fired = true);

        GameRoot.Instance.PauseGame(true);
        TestGame.Frames(1f);
        // States are only sampled here and asserted at the end, so a failing assert cannot leave
        // the game paused for later tests.
        bool pausedBoth = parent.m_IsPause && child.m_IsPause;
        bool firedWhilePaused = fired;
        GameRoot.Instance.PauseGame(false);
        TestGame.Frames(0.2f);
        Object.Destroy(parent.gameObject);

        Assert.True(pausedBoth);
        Assert.False(firedWhilePaused);
        Assert.False(parent.m_IsPause || child.m_IsPause);
        Assert.True(fired);
    }
}
