/*
 * Builds the row PropertyUpgradeItemPanel reads, selects it for BUILDING_DEF and sends the upgrade
 * message. The test then checks that one medal is spent, the level rises to 2, the row's texts
 * move on, and the new level survives a reload. At level 3, the top level, the same message
 * changes nothing.
 */
using UIFrame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PropertyUpgradeTests
{
    [Fact]
    public void BuyingAnUpgradeSpendsTheLevelCostAndRaisesThePropertyLevel()
    {
        PlayerRecord record = TestGame.UseNewRecord();
        // Five medals cover the level 1 cost, as the drop to 4 shows.
        record.Xunzhang = 5;
        GameObject row = new GameObject("PropertyUpgradeItemPanel");
        row.AddComponent<Toggle>();
        new GameObject("Btn").AddComponent<Button>().transform.SetParent(row.transform);
        foreach (string name in new[] { "Name", "CurValue", "NextValue", "Cost" })
        {
            new GameObject(name).AddComponent<Text>().transform.SetParent(row.transform);
        }
        PropertyUpgradeItemPanel item = row.AddComponent<PropertyUpgradeItemPanel>();
        ToggleGroup list = new GameObject("ItemListPanel").AddComponent<ToggleGroup>();
        item.Init(list);
        item.UpdateData(PropertyType.BUILDING_DEF);
        // The Upgrade message sent next acts on the selected row.
        item.Select();

        MessageCenter.SendMessage(UIMsg.PropertyUpgrade.Cmd, UIMsg.PropertyUpgrade.Upgrade);

        Assert.Equal(4, record.Xunzhang);
        Assert.Equal(2, record.GetPropery(PropertyType.BUILDING_DEF).Level);
        Assert.Equal("150", UnityHelper.GetComponent<Text>(row, "CurValue").text);
        Assert.Equal("200", UnityHelper.GetComponent<Text>(row, "NextValue").text);
        Assert.Equal("2", UnityHelper.GetComponent<Text>(row, "Cost").text);
        // Init reloads from the file, so reading level 2 here shows the upgrade was saved.
        PlayerRecordManager.Instance.Init();
        Assert.Equal(2, PlayerRecordManager.Instance.GetCurrentRecord().GetPropery(PropertyType.BUILDING_DEF).Level);

        // At the top configured level there is nothing left to buy.
        record = PlayerRecordManager.Instance.GetCurrentRecord();
        record.GetPropery(PropertyType.BUILDING_DEF).Level = 3;
        MessageCenter.SendMessage(UIMsg.PropertyUpgrade.Cmd, UIMsg.PropertyUpgrade.Upgrade);
        // Neither medals nor level change, so no upgrade was bought.
        Assert.Equal(4, record.Xunzhang);
        Assert.Equal(3, record.GetPropery(PropertyType.BUILDING_DEF).Level);
        Object.DestroyImmediate(row);
        Object.DestroyImmediate(list.gameObject);
    }
}
