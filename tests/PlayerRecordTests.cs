/*
 * Covers PlayerRecordManager's save slots and PlayerRecord's contents. Records are created, looked
 * up, deleted and reloaded from user/playerRecord.xml. PassLevel stores stars per level, and
 * BombCompare sorts bombs.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PlayerRecordTests
{
    [Fact]
    public void RecordsAreCreatedUsedDeletedAndLoadedBackFromTheFile()
    {
        PlayerRecord used = TestGame.UseNewRecord();
        PlayerRecordManager records = PlayerRecordManager.Instance;
        int other = records.CreateRecord();
        // UseNewRecord already took one slot and other took a second, so a third CreateRecord
        // returns -1.
        Assert.Equal(-1, records.CreateRecord());
        Assert.Same(records.PlayerRecords[other], records.GetRecordByID(other));
        Assert.Null(records.GetRecordByID(0));
        used.Xunzhang = 7;

        records.DelRecord(other);
        // Init reloads from the file, so the checks below read what was saved, not the objects in
        // memory.
        records.Init();

        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "user", "playerRecord.xml")));
        Assert.Equal(new[] { used.ID }, records.PlayerRecords.Keys);
        PlayerRecord loaded = records.GetCurrentRecord();
        Assert.NotSame(used, loaded);
        Assert.Equal(7, loaded.Xunzhang);
        // A new record starts with tower 1 open, five properties and one bomb.
        Assert.Equal(new[] { 1 }, loaded.TowerOpenList);
        Assert.Equal(5, loaded.PropertyList.Count);
        Assert.Single(loaded.BombList);

        records.DelRecord(used.ID);
        // Deleting the record in use leaves no current record, and the next Init shows the
        // deletion was saved.
        Assert.Null(records.GetCurrentRecord());
        records.Init();
        Assert.False(records.PlayerRecords.ContainsKey(used.ID));
    }

    [Fact]
    public void PassingALevelStoresItsStarsAndOpensTheNextLevel()
    {
        PlayerRecord record = TestGame.UseNewRecord();

        PlayerRecordManager.Instance.PassLevel(1, 2);

        Assert.Equal(new[] { 2 }, record.GetLevel(1).RewardStar);
        Assert.Empty(record.GetLevel(2).RewardStar);
        Assert.Equal(2, record.GetTopLevel());

        // A second pass of level 1 appends its stars to RewardStar instead of replacing them.
        PlayerRecordManager.Instance.PassLevel(1, 3);
        PlayerRecordManager.Instance.PassLevel(2, 1);

        Assert.Equal(new[] { 2, 3 }, record.GetLevel(1).RewardStar);
        Assert.Equal(new[] { 1 }, record.GetLevel(2).RewardStar);
        Assert.Null(record.GetLevel(3));
    }

    [Fact]
    public void BombsWithTheSameCureTimeSortAndLeaveASortedSet()
    {
        PlayerRecord record = TestGame.UseNewRecord();
        for (int i = 0; i < 3; i++)
        {
            record.AddWebBomb();
        }
        foreach (Bomb bomb in record.BombList)
        {
            // Equal cure times make BombCompare fall back past the time to tell the bombs apart.
            bomb.SunCureTime = 100;
        }
        var sorted = new System.Collections.Generic.SortedSet<Bomb>(record.BombList, new BombCompare());

        // The new record's own bomb plus the three added make four, so removing one leaves 3 only
        // if none collapsed as equal.
        Assert.True(sorted.Remove(record.BombList[0]));
        Assert.Equal(3, sorted.Count);
    }
}
