/*
 * Checks the buy scene: bar texts, locks that follow the best kills, buying with coins, level-ups,
 * equipping, the store purchase flow through OpenIAB and the box that gives coins for an ad. Shop
 * fills coins and best kills through the backdoor and then enters the shop. Paid records a goldkey
 * purchase around an action and consumes it afterwards, even if an assertion fails. Unlocked also
 * restarts the host inside Paid, so the game starts with the purchase recorded.
 */
using System;
using System.Linq;
using OnePF;
using UnityEngine;
using Xunit;

public class ShopTests : SceneTest
{
    // Coins and best kills from the backdoor (100 and 10 a press); 50 kills lift every bar's lock.
    static void Shop(int coins = 1, int kills = 5)
    {
        Run("tap Title", "wait 1", "tap BackDoorButton", "wait 1");
        for (int i = 0; i < coins; i++) Run("gui GetCoin");
        for (int i = 0; i < kills; i++) Run("gui GetKill");
        Run("gui back", "wait 1", "tap Buy", "wait 1");
    }
    /// <summary>
    /// Texts are read from Unity's TextMesh, not from tk2dTextMesh.
    /// </summary>
    static string T(string name) { return Obj(name).GetComponent<TextMesh>().text; }
    static bool On(string name) { return Obj(name) != null; }
    static int Coins { get { return Data.gameSaveData.CoinCount; } }
    static void Paid(Action a, string payload = null)
    {
        OpenIAB.RecordPurchase("goldkey", payload);
        // Consuming in finally clears the recorded purchase even when the action throws, so the
        // next test starts without it.
        try { a(); } finally { OpenIAB.consumeProduct(new Purchase("goldkey", null)); }
    }
    /// <summary>
    /// Host.Start and one frame restart the game while the purchase is recorded, which is what
    /// makes the shield's level-up button available.
    /// </summary>
    static void Unlocked(Action a) { Paid(() => { Host.Start(); Host.Frames(1); Shop(); a(); }); }

    [Fact]
    public void BarsShowTheirValuesAndTheLocksFollowTheBestKills()
    {
        // One press of each gives 100 coins and a best of 10, which meets shield's unlock of 10
        // but not finalline's.
        Shop(1, 1);
        Assert.Equal("100", T("CoinsText"));
        Assert.Equal("10", T("MaxKill"));
        // The shield bar reads name, count *0, cost 20, level 1 and unlock 10; headkill shows MAX
        // as its level and unlocks at 50.
        Assert.Equal(new[] { "Shield", "*0", "20", "1", "10" }, new[] { "name", "count", "cost", "level", "unlockkills" }.Select(s => T("shield." + s)));
        Assert.Equal("MAX", T("headkill.level"));
        Assert.Equal("50", T("headkill.unlockkills"));
        Assert.False(On("shield.lock"));
        Assert.True(On("finalline.lock"));
        // While finalline is locked, its coin button is covered, so the tap buys nothing and none
        // of its buttons are in the tappable list.
        Assert.Contains("covered finalline.coin", Run("tap finalline.coin"));
        Assert.Equal("*0", T("finalline.count"));
        Assert.DoesNotContain("finalline.", Screen().Split('\n').First(l => l.StartsWith("buttons:")));
        // Coins added by AddCoin appear in the text one frame later.
        Data.AddCoin(5);
        Run("wait 1");
        Assert.Equal("105", T("CoinsText"));
    }

    [Fact]
    public void CoinButtonBuysOneAndTooFewCoinsChangeNothing()
    {
        Shop();
        // From 100 coins, shield costs 20 and each headkill 40. The third headkill tap finds 0
        // coins and changes nothing.
        Run("tap shield.coin", "tap headkill.coin", "tap headkill.coin", "tap headkill.coin");
        Assert.Equal("0", T("CoinsText"));
        Assert.Equal("*1", T("shield.count"));
        Assert.Equal("*2", T("headkill.count"));
        // Counts and coins are kept across a restart.
        Restart();
        Assert.Equal(2, Data.GetItemData("headkill").count);
        Assert.Equal(0, Coins);
    }

    [Fact]
    public void LevelUpSpendsLevelTimesCost() => Unlocked(() =>
    {
        Assert.True(On("shield.lvup"));
        // Going up from level 1 costs 10, leaving 90, and the cost shown for level 2 is 20.
        Run("tap shield.lvup");
        Assert.Equal(90, Coins);
        Assert.Equal("2", T("shield.level"));
        Assert.Equal("20", T("shield.lvupcost"));
    });

    [Fact]
    public void LevelUpNeedsTheCoinsAndStopsAtFive() => Unlocked(() =>
    {
        // Levels 1 to 3 cost 10 + 20 + 30, leaving 40. Level 4 needs 40, so 39 is refused, and 40
        // takes the shield to 5, shown as MAX with no button left.
        Run("tap shield.lvup", "tap shield.lvup", "tap shield.lvup");
        Assert.Equal(40, Coins);
        Data.gameSaveData.CoinCount = 39;
        Run("tap shield.lvup");
        Assert.Equal(39, Coins);
        Assert.Equal("4", T("shield.level"));
        Data.gameSaveData.CoinCount = 40;
        Run("tap shield.lvup");
        Assert.Equal(0, Coins);
        Assert.Equal("MAX", T("shield.level"));
        Assert.False(On("shield.lvup"));
        Assert.Equal(5, Data.GetItemData("shield").lv);
    });

    [Fact]
    public void EquipSetsTheFlagAndShowsItOnThePreview()
    {
        Shop();
        // Each equip plays the equip sound once. A second tap on shield unequips it, and equipping
        // spends no count.
        Run("tap shield.equip", "tap doublejump.equip", "tap headkill.equip");
        Assert.True(Data.hasShield && Data.hasDoubleJump && Data.hasHeadKill);
        Assert.True(On("ShieldImage") && On("Wing") && On("HeadKill"));
        Assert.Equal(3, AudioSource.played.Count(c => c == "equip"));
        Run("tap shield.equip");
        Assert.False(Data.hasShield || On("ShieldImage"));
        Assert.Equal(0, Data.GetItemData("shield").count);
    }

    [Fact]
    public void BuyAsksThenTheUnpaidStoreFailsOrThereIsNoNet()
    {
        Shop();
        // Buy asks first. Confirming with no recorded purchase ends in an internet error, while
        // with the net off the tap goes straight to NO Internet; the item stays unbought either
        // way.
        Run("tap shield.buy");
        Assert.Contains("dialog: free items.", Screen());
        Run("tap DialogYes");
        Assert.Contains("dialog: Internet error", Screen());
        Run("tap DialogYes", "net off", "tap shield.buy");
        Assert.Contains("dialog: NO Internet", Screen());
        Assert.True(On("shield.buy"));
        Assert.False(Data.GetItemData("shield").buy);
    }

    [Fact]
    public void ARecordedPurchaseUnlocksAllRefundsAndStaysUnlocked() => Paid(() =>
    {
        Shop();
        // Two coin buys spend 40, yet after the recorded purchase the coins are back at 100 and
        // the count is 0. All four bars turn gold and lose their buy buttons.
        Run("tap shield.coin", "tap shield.coin", "tap shield.buy", "tap DialogYes");
        Assert.Equal(100, Coins);
        Assert.Equal(0, Data.GetItemData("shield").count);
        foreach (var s in new[] { "doublejump", "shield", "finalline", "headkill" })
        {
            Assert.Equal(new Color(0.98f, 0.83f, 0.25f, 1f), Obj(s + ".back").GetComponent<tk2dSprite>().color);
            Assert.False(On(s + ".buy"));
        }
        Assert.True(On("shield.lvup"));
        // Of the bars checked, only shield still offers a level-up, and the IAP buy button is
        // gone.
        Assert.False(On("doublejump.lvup") || On("IAPBuy"));
        Restart();
        // The first six saved items keep their buy flag after a restart.
        Assert.True(Data.gameSaveData.items.Take(6).All(i => i.buy));
    });

    [Fact]
    public void APurchaseWithAnotherPayloadFailsTheCheck() => Paid(() =>
    {
        Shop();
        // A purchase recorded with the payload "other" gives Store fail! and leaves both buy
        // buttons in place.
        Run("tap shield.buy", "tap DialogYes");
        Assert.Contains("dialog: Store fail!", Screen());
        Assert.True(On("shield.buy") && On("IAPBuy"));
        Assert.False(Data.GetItemData("shield").buy);
    }, "other");

    [Fact]
    public void AdBoxShowsAnAdForCoins()
    {
        Shop();
        // This is the tint of the available ad box, and the box turns grey (0.5) without the net.
        // Watching an ad adds 2 coins.
        Assert.Equal(new Color(1f, 1.05f, 1f, 1f), Obj("AdBox").GetComponent<tk2dSprite>().color);
        Run("tap AdBox");
        Assert.Equal(102, Coins);
        Assert.False(On("UIMask"));
        Assert.Contains("log: Ad shown", Screen());
    }

    [Fact]
    public void WithoutNetTheAdBoxIsGreyAndIgnoresTaps()
    {
        Run("net off");
        Shop();
        Run("tap AdBox");
        Assert.Equal(100, Coins);
        Assert.Equal("NO AD", T("AdText"));
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), Obj("AdBox").GetComponent<tk2dSprite>().color);
        Assert.False(Data.IsCanSeeAD());
    }

    [Fact]
    public void NoAdAfterATapCountsDownThenTheCooldownEnds()
    {
        Shop();
        // With ads off, the tap shows a mask and a countdown from 4. After 300 frames the text is
        // empty and the mask is gone. The box then stays disabled for a cooldown that ends between
        // 800 and 1050 frames later.
        Run("ads off", "tap AdBox");
        Assert.True(On("UIMask"));
        Assert.Equal("4", T("AdText"));
        Run("wait 300", "ads on");
        Assert.Equal("", T("AdText"));
        Assert.False(On("UIMask"));
        Run("wait 800");
        Assert.False(Obj("AdBox").GetComponent<tk2dButton>().enabled);
        Run("wait 250");
        Assert.True(Obj("AdBox").GetComponent<tk2dButton>().enabled);
        Run("tap AdBox");
        Assert.Equal(102, Coins);
    }

    [Fact]
    public void TouchingTheAdBoxOrCoinADMakesAPlayerJump()
    {
        Shop();
        // A touch at (100, 400) leaves the preview player on the ground. After a touch at (619,
        // 240) and a tap on CoinAD, both players are in the air.
        Run("wait 30", "touch 100 400", "wait 10");
        Assert.True(Obj("PreviewPlayer").transform.position.y < 0.1f);
        Run("touch 619 240", "tap CoinAD", "wait 10");
        Assert.True(Obj("PreviewPlayer").transform.position.y > 1f);
        Assert.True(Obj("CoinPlayer").transform.position.y > 1f);
    }
}
