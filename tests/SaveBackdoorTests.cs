/*
 * Drives the save file cache.tmp through the backdoor scene's GUI buttons and through GameData's
 * Save and Load. Progress must outlive a host restart while the file shows no readable type or
 * item names. A save from another device id, foreign bytes, another version name or number, a cut
 * file or a subclass type all load as defaults. A bad file is left untouched on disk until the
 * next Save.
 */
using System;
using System.IO;
using System.Text;
using OnePF;
using UnityEngine;
using Xunit;

/// <summary>
/// Being a subclass of GameSaveData, it gives a save a different type, which Load must refuse.
/// </summary>
[Serializable]
public class OtherSave : GameSaveData { }

public class SaveBackdoorTests : SceneTest
{
    string SaveFile => Path.Combine(dataPath, "cache.tmp");
    static GameSaveData S => Data.gameSaveData;
    static void ToBackDoor() => Run("tap Title", "wait 1", "tap BackDoorButton", "wait 1");

    [Fact]
    public void ProgressSurvivesARestartInACipheredFile()
    {
        ToBackDoor();
        Run("gui GetCoin", "gui GetKill");
        Data.GetItemData("shield").count = 7;
        Data.GetItemData("shield").lv = 3;
        // QueryInv turns the recorded goldkey purchase into bought items before Save writes them.
        OpenIAB.RecordPurchase("goldkey");
        Run("gui QueryInv", "gui Save");
        Restart();
        Assert.Equal(100, S.CoinCount);
        Assert.Equal(10, S.MaxCkillCount);
        Assert.Equal(7, Data.GetItemData("shield").count);
        Assert.Equal(3, Data.GetItemData("shield").lv);
        Assert.True(Data.GetItemData("headkill").buy);
        OpenIAB.consumeProduct(new Purchase("goldkey", null));
        var text = Encoding.ASCII.GetString(File.ReadAllBytes(SaveFile));
        // Neither the type name nor an item name appears in the raw bytes, so the save is not
        // plain serialized text.
        Assert.DoesNotContain("GameSaveData", text);
        Assert.DoesNotContain("shield", text);
    }

    [Fact]
    public void SaveOfAnotherDeviceOrBytesGivesDefaultsUntilTheNextSave()
    {
        S.CoinCount = 50;
        Data.Save();
        var id = SystemInfo.deviceUniqueIdentifier;
        try
        {
            // Under another device id, the earlier save loads as defaults and the coins read 0;
            // the finally block restores the real id for the rest of the test.
            SystemInfo.deviceUniqueIdentifier = "another-device-0123456789abcdef";
            Restart();
            Assert.Equal(0, S.CoinCount);
        }
        finally { SystemInfo.deviceUniqueIdentifier = id; }
        ToBackDoor();
        var junk = Encoding.ASCII.GetBytes("not a save file at all, only other bytes");
        File.WriteAllBytes(SaveFile, junk);
        S.CoinCount = 9;
        Run("gui Load");
        Assert.Equal(0, S.CoinCount);
        // Load leaves the junk bytes as they were, and only the next Save replaces them.
        Assert.Equal(junk, File.ReadAllBytes(SaveFile));
        Run("gui Save");
        Assert.NotEqual(junk, File.ReadAllBytes(SaveFile));
    }

    [Fact]
    public void BackDoorPanelButtons()
    {
        ToBackDoor();
        Assert.Contains("gui: 854 480 [back]", Screen());
        // lv+ raises every item by one level, even past GameCommon.maxLevel, so the shield ends up
        // one above the maximum.
        Data.GetItemData("shield").lv = GameCommon.maxLevel;
        Run("gui GetCoin", "gui GetKill", "gui lv+");
        Assert.Equal(100, S.CoinCount);
        Assert.Equal(10, S.MaxCkillCount);
        Assert.Equal(GameCommon.maxLevel + 1, Data.GetItemData("shield").lv);
        Assert.All(S.items, i => Assert.True(i.lv >= 2));
        Run("gui Save");
        S.CoinCount = 1;
        Run("gui Load");
        Assert.Equal(100, S.CoinCount);
        // After Delete, the data is back to defaults and a later Load also gives defaults, so none
        // of the earlier save remains.
        Run("gui Delete");
        Assert.Equal(0, S.CoinCount);
        S.CoinCount = 1;
        Run("gui Load");
        Assert.Equal(0, S.CoinCount);
        Assert.Equal(1, Data.GetItemData("shield").lv);

        // Purchaset without any recorded purchase ends in the dialog with the storeerr text.
        Run("gui Purchaset");
        Assert.Contains("dialog: " + GameTextData.Instance.GetText("storeerr"), Screen());
        Run("tap DialogYes");
        OpenIAB.RecordPurchase("goldkey");
        Run("gui QueryInv");
        var all = S.items;
        Assert.All(all, i => Assert.True(i.buy));
        // Consume clears the buy flag on every item.
        Run("gui Consume");
        Assert.All(all, i => Assert.False(i.buy));
        Run("gui back", "wait 1");
        Assert.Equal("title", Application.loadedLevelName);
    }

    [Fact]
    public void LoadRefusesOtherVersionsCutFilesAndForeignTypes()
    {
        // Each case puts 5 coins in memory and spoils the save; Load must then give the default of
        // 0.
        Action<Action> check = spoil =>
        {
            S.CoinCount = 5;
            spoil();
            Data.Load();
            Assert.Equal(0, S.CoinCount);
        };
        check(() => { S.vername = "other"; Data.Save(); });
        check(() => { S.ver = 2; Data.Save(); });
        // Only the first half of the bytes is kept.
        check(() => { Data.Save(); var b = File.ReadAllBytes(SaveFile); File.WriteAllBytes(SaveFile, b[..(b.Length / 2)]); });
        check(() => { Data.gameSaveData = new OtherSave { CoinCount = 5 }; Data.Save(); });
    }
}
