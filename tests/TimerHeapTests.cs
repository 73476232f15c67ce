/*
 * Drives the static TimerHeap: it adds timers, steps the game with TestGame.Frames and asserts
 * which callbacks have run. Both tests share that one heap.
 */
using System.Collections.Generic;
using Xunit;

public class TimerHeapTests
{
    [Fact]
    public void TimersFireByDueTimeAndADeletedOneNever()
    {
        TestGame.Boot();
        var fired = new List<int>();
        TimerHeap.AddTimer(300, 0, () => fired.Add(300));
        TimerHeap.AddTimer<int>(100, 0, n => fired.Add(n), 100);
        uint deleted = TimerHeap.AddTimer(150, 0, () => fired.Add(150));
        TimerHeap.AddTimer(200, 0, () => fired.Add(200));
        // DelTimer gets the id that AddTimer returned, so the 150 timer must never fire, even
        // though its due time falls inside the first step.
        TimerHeap.DelTimer(deleted);

        TestGame.Frames(0.25f);
        Assert.Equal(new[] { 100, 200 }, fired);
        // After 0.25 the 100 and 200 timers have fired and 300 has not. This further 0.1 brings
        // the total to 0.35, which is past 300.
        TestGame.Frames(0.1f);
        Assert.Equal(new[] { 100, 200, 300 }, fired);
    }

    [Fact]
    public void APausedHeapHoldsItsTimersAndDoesNotCountThePause()
    {
        TestGame.Boot();
        int fired = 0;
        TimerHeap.AddTimer(100, 0, () => fired++);
        TimerHeap.Pause(true);
        try
        {
            TestGame.Frames(0.3f);
            Assert.Equal(0, fired);
        }
        finally
        {
            TimerHeap.Pause(false);
        }
        // After the pause, 0.04 is short of the 100 due time and a total of 0.14 passes it. The
        // paused 0.3 span must therefore not count.
        TestGame.Frames(0.04f);
        Assert.Equal(0, fired);
        TestGame.Frames(0.1f);
        Assert.Equal(1, fired);
    }
}
