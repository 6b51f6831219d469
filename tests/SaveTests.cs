/*
 * Writes coins, best kills and the shield's count and level through Save, then has a second
 * GameData on a new object load them from cache.tmp, so what is saved does not depend on the
 * instance that wrote it.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : SceneTest
{
    [Fact]
    public void SaveIsReadBackByANewGameData()
    {
        Data.gameSaveData.CoinCount = 123;
        Data.gameSaveData.MaxCkillCount = 45;
        Data.GetItemData("shield").count = 3;
        Data.GetItemData("shield").lv = 4;
        Data.Save();

        var fresh = new GameObject("Other").AddComponent<GameData>();
        fresh.Load();

        Assert.Equal(123, fresh.gameSaveData.CoinCount);
        Assert.Equal(45, fresh.gameSaveData.MaxCkillCount);
        Assert.Equal(3, fresh.GetItemData("shield").count);
        Assert.Equal(4, fresh.GetItemData("shield").lv);
        Assert.True(File.Exists(Path.Combine(dataPath, "cache.tmp")));
    }
}
