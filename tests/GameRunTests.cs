/*
 * Plays whole runs of the game scene through the host's script commands (wait, key, hold, release,
 * tap, send, screen) and checks the results in GameData, pooled enemies and the screen text. Emy
 * turns off spawning and frees every pooled object before it places one Bat, so the test decides
 * which enemy exists and where it is. Items equips items and adds their counts before RestartGame,
 * so the run starts with them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameRunTests : SceneTest
{
    /// <summary>
    /// These are looked up again on every access rather than cached, so they follow whichever
    /// Player object the current scene holds.
    /// </summary>
    static GamePlayer P { get { return Obj("Player").GetComponent<GamePlayer>(); } }
    static CharachterController2D CC { get { return Obj("Player").GetComponent<CharachterController2D>(); } }
    static GameObject[] Emys { get { return Engine.Objects.Where(o => o.tag == "Emy").ToArray(); } }
    static GameObject Emy(float x, float y = 0)
    {
        // Spawning is switched off and the pool emptied first, so the returned Bat is the only
        // enemy, and its starting x sets when it meets the player.
        Data.gameSwaner.EnableSwan(false);
        GamePool<GamePuPool>.Instance.DisableAll();
        var e = GamePool<GamePuPool>.Instance.GetObj("Bat");
        e.transform.position = new Vector3(x, y, 0);
        return e;
    }
    static void Items(string[] skus, int count = 1)
    {
        foreach (var s in skus) { Data.EqItme(s, true); Data.AddItem(s, count); }
        // Equipment and counts have to be in place before RestartGame, and the two frames let the
        // new run start before the test checks it.
        Data.RestartGame();
        Run("wait 2");
    }
    static bool Shown(string name) { return Obj(name) != null; }

    [Fact]
    public void EnemiesComeFromTheRightAtSpawnDistancesAndKillCountHeights()
    {
        // With 50 kills, some enemies spawn above the ground. After Restart every enemy is at
        // height 0, so the heights depend on the kill count.
        Data.killcount = 50;
        Run("wait 200");
        var xs = Emys.Select(e => e.transform.position.x).OrderBy(x => x).ToArray();
        Assert.True(xs.Length >= 3);
        Assert.All(xs, x => Assert.True(x <= 9));
        // Once sorted, neighbouring enemies are at least 2.5 apart and none is beyond x 9, so
        // spawns are spread out rather than piled up.
        for (int i = 1; i < xs.Length; i++) Assert.True(xs[i] - xs[i - 1] >= 2.5f);
        // "(Clone)" is stripped so the names can be matched against the scene's enemy list;
        // heights may be no more than 3.5.
        Assert.All(Emys, e => Assert.True(Scenes.Enemies.Contains(e.name.Replace("(Clone)", "")) && e.transform.position.y <= 3.5f));
        Assert.Contains(Emys, e => e.transform.position.y > 1);
        Restart();
        Run("wait 200");
        Assert.All(Emys, e => Assert.Equal(0, e.transform.position.y));
    }

    [Fact]
    public void StompKillsBouncesAndShowsAStar()
    {
        // The bat starts at x 0.9, and the jump made after five frames comes down on it within the
        // next 56 frames, which counts as one kill.
        Emy(0.9f);
        Run("wait 5", "key Space", "wait 56");
        var s = Screen();
        Assert.Equal(1, Data.killcount);
        Assert.Contains("clip bjump", s);
        Assert.Contains("tread", s);
        Assert.True(Shown("stareff(Clone)"));
        // While the Scene channel is off, the star effect must not age, so it is still there after
        // 30 frames; it goes within 20 frames once the channel runs again.
        arcGamePlayTimeMgr.SetEnable("Scene", false);
        Run("wait 30");
        Assert.True(Shown("stareff(Clone)"));
        arcGamePlayTimeMgr.SetEnable("Scene", true);
        Run("wait 20");
        Assert.False(Shown("stareff(Clone)"));
    }

    [Fact]
    public void JumpBeginAndJumpEndMessagedBetweenFramesJumpAndCutTheJump()
    {
        Data.gameSwaner.EnableSwan(false);
        GamePool<GamePuPool>.Instance.DisableAll();
        var y = new float[2];
        for (int i = 0; i < 2; i++)
        {
            // The first pass keeps the full jump. The second allows release, so JumpEnd two frames
            // in cuts the rise, and the height seven frames later must be at least 0.2 lower.
            P.CanReleaseJump = i == 1;
            Run("wait 60", "send Player JumpBegin", "wait 2", "send Player JumpEnd", "wait 7");
            y[i] = P.transform.position.y;
        }
        Assert.True(y[0] > 1);
        Assert.True(y[1] < y[0] - 0.2f);
    }

    [Fact]
    public void AnEnemyRunningIntoThePlayerKillsIt()
    {
        // A bat at x 0 reaches the player within 40 frames without any jump, which kills the
        // player and brings up the game-over panel.
        Emy(0);
        var s = Run("wait 40", "screen");
        Assert.Contains("clip dead", s);
        Assert.Contains("sounds: dead", s);
        Assert.True(Shown("GameOverPanel"));
    }

    [Fact]
    public void EquippedItemsAreSpentAndWork()
    {
        // Each item gets a count of one, and every count reads zero once the run has started, so a
        // run spends one of each equipped item.
        Items(new[] { "doublejump", "shield", "finalline", "headkill" });
        Assert.All(Data.gameSaveData.items, i => Assert.Equal(0, i.count));
        Assert.True(Shown("Wing") && Shown("KillLine") && Shown("HeadKill") && Shown("ShieldImage"));
        // With finalline equipped, a bat at x -8.5 counts as a kill within 20 frames instead of
        // ending the run, as it does in AnEnemyPastThePlayerBlowsUpTheEndPoint.
        Emy(-8.5f);
        Run("wait 20");
        Assert.Equal(1, Data.killcount);
        // A jump into a bat at height 1.4 kills it while headkill is equipped.
        Emy(-2, 1.4f);
        Run("key Space", "wait 5");
        Assert.Equal(2, Data.killcount);
        // Two jumps ten frames apart use the doublejump item: the jump count reaches 2 and the
        // wing animation shows wingon.
        Run("wait 60", "key Space", "wait 10", "key Space", "wait 2");
        Assert.Equal(2, CC.NowJumpCount);
        Assert.Equal("wingon", P.wingAnim.state);
    }

    [Fact]
    public void AnEnemyPastThePlayerBlowsUpTheEndPoint()
    {
        // At x -9 the bat passes the player and explodes at the end point; it is freed, the kill
        // count stays 0 and the run ends.
        var bat = Emy(-9);
        Run("wait 60");
        Assert.True(Shown("Explosion"));
        Assert.False(bat.activeSelf);
        Assert.Equal(0, Data.killcount);
        Assert.True(Shown("GameOverPanel"));
    }

    [Fact]
    public void GameOverPanelContinuesOnceAndRestarts()
    {
        // 45 kills become the best count, are shown on the Share line and earn 2 coins on the
        // panel.
        Data.killcount = 45;
        var bat = Emy(0);
        var s = Run("wait 40", "screen");
        Assert.Equal(45, Data.gameSaveData.MaxCkillCount);
        Assert.Contains("Share kill :45", s);
        Assert.Contains("Get coin :2", s);
        Assert.Contains("Continue", s);
        Run("tap Continue");
        Assert.False(Shown("GameOverPanel"));
        Assert.False(bat.activeSelf);
        // After Continue the run goes on: enemies spawn again and the player can jump.
        Run("wait 70", "key Space", "wait 10");
        Assert.True(P.transform.position.y > 1);
        Assert.NotEmpty(Emys);
        Run("wait 60");
        // The second death offers only Restart, because this run's one continue has been used.
        Emy(0);
        s = Run("wait 40", "screen");
        Assert.Contains("Restart", s);
        Assert.DoesNotContain("Continue", s);
        // The 7 set here survives both the Restart button and the host restart at the end, so it
        // reaches the save on the way.
        Data.gameSaveData.CoinCount = 7;
        Run("tap Restart", "wait 60");
        Assert.Equal(0, Data.killcount);
        // After Restart, enemies come in again from the right, and the first is already inside x 8
        // after 60 frames.
        Assert.True(Emys.Length > 0 && Emys[0].transform.position.x < 8);
        Run("key Space", "wait 10");
        Assert.True(P.transform.position.y > 1);
        Restart();
        Assert.Equal(7, Data.gameSaveData.CoinCount);
    }

    [Fact]
    public void ARunFromTheTitleStartsAtNoKillsWithItsContinue()
    {
        // This run uses its continue. Going to Title and then Play starts a new run with no kills,
        // and that run offers Continue again.
        Data.killcount = 5;
        Emy(0);
        Run("wait 40", "tap Continue", "wait 70");
        Emy(0);
        Run("wait 40", "tap Title", "wait 2", "tap Play", "wait 2");
        Assert.Equal(0, Data.killcount);
        Emy(0);
        Run("wait 40");
        Assert.True(Shown("Continue"));
    }

    [Fact]
    public void EnemiesKeepComingAfterAKillNearTheSpawner()
    {
        // The next spawn waits until the last enemy is 8 from the spawner; this one dies nearer.
        Data.gameSwaner.swantiggerMinDist = Data.gameSwaner.swantiggerMaxDist = 8;
        Data.gameSwaner.closeRate = -1;
        GamePool<GamePuPool>.Instance.DisableAll();
        Data.gameSwaner.EnableSwan(true);
        // Walking right for 40 frames before jumping moves the player toward the spawner, so the
        // kill happens before the enemy is 8 away from it; even so, another enemy must appear.
        Run("hold RightArrow", "wait 40", "release RightArrow", "key Space", "wait 60");
        Assert.Equal(1, Data.killcount);
        Assert.NotEmpty(Emys);
    }

    [Fact]
    public void EscapeStopsTheRunAndNoBringsItBack()
    {
        // Escape opens the exit menu and stops the run: the enemy's x is frozen, and the player
        // stays at x -2 in spite of the held keys and the jump.
        Run("wait 30", "key Escape");
        var x = Emys[0].transform.position.x;
        Run("hold RightArrow", "key Space", "wait 30", "release RightArrow");
        Assert.True(Shown("ExitMenu"));
        Assert.Equal(x, Emys[0].transform.position.x);
        Assert.Equal(-2, P.transform.position.x, 2);
        // ExitNo resumes the run, and the enemy moves left again.
        Run("tap ExitNo", "wait 10");
        Assert.True(Emys[0].transform.position.x < x);
        Emy(0);
        // Once the run is over, pressing Escape twice leaves the menu closed, and the Emy channel
        // still gives zero delta time.
        Run("wait 40", "key Escape", "key Escape", "wait 10");
        Assert.False(Shown("ExitMenu"));
        Assert.Equal(0, arcGamePlayTimeMgr.GetDeltaTime("Emy"));
        Run("key Escape", "tap ExitYes");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void CameraFollowsThePlayerAndKeeps16To9()
    {
        Run("hold RightArrow", "wait 60", "release RightArrow", "wait 2");
        // The camera's x matches the player's to two decimals.
        Assert.Equal(P.transform.position.x, Camera.main.transform.position.x, 2);
        // A width of 640 against a height of 480 is 4:3. Keeping 16:9 takes a viewport 0.75 high
        // (1.333 / 1.778) with 0.125 of bars above and below. The finally block puts the width
        // back to 854 for later tests.
        UnityEngine.Screen.width = 640;
        try
        {
            Restart();
            Assert.Equal(0.75f, Camera.main.rect.height, 3);
            Assert.Equal(0.125f, Camera.main.rect.y, 3);
        }
        finally { UnityEngine.Screen.width = 854; }
    }

    [Fact]
    public void ShieldLivesFollowTheItemLevel()
    {
        foreach (var lv in new[] { 1, 3 })
        {
            // Level 1 blocks one hit and level 3 blocks three. From the next-to-last hit on, the
            // shield sprite's green drops below 1 (only when lv > 1), the image goes after the
            // last blocked hit, and the hit after that kills the player.
            Data.GetItemData("shield").lv = lv;
            Items(new[] { "shield" });
            var shield = Find<GameShield>();
            for (int i = 1; i <= lv; i++)
            {
                var bat = Emy(5);
                // Hurt is called directly instead of moving the bat, and each blocked hit frees
                // the bat and counts it as a kill.
                P.Hurt(bat);
                Assert.False(bat.activeSelf);
                Assert.Equal(i, Data.killcount);
                Assert.Equal(lv > 1 && i >= lv - 1, shield.shieldsprite.color.g < 1);
                Assert.Equal(i < lv, Shown("ShieldImage"));
            }
            Assert.DoesNotContain("clip dead", Screen());
            P.Hurt(Emy(5));
            Assert.Contains("clip dead", Screen());
        }
    }

    [Fact]
    public void ItemsAreOnWhenBoughtOrCountedAndSpentOnlyInTheGame()
    {
        // A bought item is on without spending a count. Doublejump spends one of its two. Headkill
        // is equipped but has no count, so it stays off. Finalline has a count but is not
        // equipped, so it stays off and keeps its count.
        Data.GetItemData("shield").buy = true;
        Data.EqItme("shield", true);
        Data.EqItme("doublejump", true);
        Data.AddItem("doublejump", 2);
        Data.EqItme("headkill", true);
        Data.AddItem("finalline", 1);
        Data.RestartGame();
        Run("wait 2");
        Assert.True(Shown("ShieldImage"));
        Assert.Equal(0, Data.GetItemData("shield").count);
        Assert.Equal(1, Data.GetItemData("doublejump").count);
        Assert.Equal(2, CC.Parameters.MaxJumpCount);
        Assert.False(P.CanHeadKill || Shown("HeadKill") || Shown("KillLine"));
        Assert.Equal(1, Data.GetItemData("finalline").count);
        // Going through Title to the shop spends nothing, and the doublejump count stays at 1.
        Run("tap Title", "wait 2", "tap Buy", "wait 2");
        Assert.Equal(1, Data.GetItemData("doublejump").count);
    }

    [Fact]
    public void ContinueIsLimitedAndTheBestOnlyGoesUp()
    {
        // With a limit of 2, the third game-over hides Continue. The best of 50 is not lowered by
        // runs with only 10 kills.
        Data.maxContinue = 2;
        Data.gameSaveData.MaxCkillCount = 50;
        Data.killcount = 10;
        for (int i = 0; i < 3; i++)
        {
            Emy(0);
            Run("wait 40");
            Assert.True(Shown("GameOverPanel"));
            Assert.Equal(i < 2, Shown("Continue"));
            Run("tap Continue", "wait 70");
        }
        Assert.Equal(50, Data.gameSaveData.MaxCkillCount);
    }
}
