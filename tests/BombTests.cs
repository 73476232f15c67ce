/*
 * Checks the bomb lifecycle on a fresh record: earning bombs until the record allows no more (four
 * here), drying them one at a time in the hot box over time that passed while it was shut, and
 * using one.
 */
using System.Linq;
using XmlModel;
using Xunit;

public class BombTests
{
    [Fact]
    public void BombsAreEarnedUpToTheMaxDriedOneByOneInTheHotBoxAndUsed()
    {
        PlayerRecord record = TestGame.UseNewRecord();
        for (int i = 0; i < 4; i++)
        {
            record.AddWebBomb();
        }
        Assert.Equal(4, record.BombList.Count);
        Assert.False(record.CanAddNewBomb());

        // The box was shut with 30 s left on the first bomb, one full drying time and 10 s ago.
        long cureTime = XmlDataManager.Instance.GetCommonValueConfig().BombSunCureTime;
        // With drying time C, the shut time lies 30 + C + 10 s back: 30 s finish bomb 1, C dries
        // bomb 2, and bomb 3 has had 10 s, leaving C - 10 s (the range allows 2 s of clock drift).
        record.HotBoxShutTime = TimeUtil.GetTimeStamp() - (30 + cureTime + 10);
        record.HotBoxLastObjHotTime = 30;
        HoterBox.Instance.Load();

        Assert.Equal(new[] { true, true, false, false }, record.BombList.Select(b => b.IsDry));
        Assert.Same(record.BombList[2], HoterBox.Instance.Bomb);
        Assert.InRange(HoterBox.Instance.GetHotLastTime(), cureTime - 12, cureTime - 10);

        Bomb used = record.BombList[0];
        record.RemoveBomb(used);

        Assert.DoesNotContain(used, record.BombList);
        Assert.True(record.CanAddNewBomb());
        // After the removal, GetWebBomb returns the bomb that is in the hot box.
        Assert.Same(HoterBox.Instance.Bomb, record.GetWebBomb());
    }
}
