/*
 * Checks game helpers inside a loaded scene: that Unshuffle undoes Shuffle, that a disabled time
 * channel gives zero delta time until its saved flags are restored, that the pool reuses inactive
 * objects by name, and that the 2D controller lands and limits jumps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameClassesTests : SceneTest
{
    [Fact]
    public void ShuffleGivesBackEveryValueAndKeepsZeroAndOne()
    {
        Assert.Equal(0, GameUtility.Shuffle(0));
        Assert.Equal(1, GameUtility.Shuffle(1));
        // The values cover both signs, byte borders and the int extremes, so Unshuffle must undo
        // Shuffle over the whole int range and not only for small positives.
        foreach (int v in new[] { 0, 1, 2, 255, 256, 70000, -1, -256, int.MaxValue, int.MinValue })
            Assert.Equal(v, GameUtility.Unshuffle(GameUtility.Shuffle(v)));
        // 0 and 1 map to themselves, so 70000 is the value that shows Shuffle actually changes its
        // input.
        Assert.NotEqual(70000, GameUtility.Shuffle(70000));
    }

    [Fact]
    public void ADisabledChannelStopsAndBackupRestoresTheStates()
    {
        var states = new Dictionary<string, bool>();
        arcGamePlayTimeMgr.SetEnable("Emy", false);
        Assert.Equal(0f, arcGamePlayTimeMgr.GetDeltaTime("Emy"));
        Assert.Equal(Time.deltaTime, arcGamePlayTimeMgr.GetDeltaTime("Player"));
        // The snapshot holds Emy off and Player on, so RestoreEnable must undo both of the changes
        // that follow.
        arcGamePlayTimeMgr.BackupEnable(ref states);
        arcGamePlayTimeMgr.SetEnable("Player", false);
        arcGamePlayTimeMgr.SetEnable("Emy", true);
        arcGamePlayTimeMgr.RestoreEnable(ref states);
        Assert.Equal(0f, arcGamePlayTimeMgr.GetDeltaTime("Emy"));
        Assert.Equal(Time.deltaTime, arcGamePlayTimeMgr.GetDeltaTime("Player"));
    }

    [Fact]
    public void PoolHandsAFreedObjectOutAgain()
    {
        var pool = GamePool<GamePuPool>.Instance;
        var bat = pool.GetObj("Bat");
        Assert.True(bat.activeSelf);
        bat.SetActive(false);
        // Once deactivated, the bat is free and comes back for the same name; the request after
        // that gets a new object because the bat is active again.
        Assert.Same(bat, pool.GetObj("Bat"));
        Assert.NotSame(bat, pool.GetObj("Bat"));
        // A name the pool does not know gives null instead of throwing.
        Assert.Null(pool.GetObj("Dragon"));
    }

    [Fact]
    public void ControllerLandsAndJumpsAtMostMaxJumpCountTimes()
    {
        var cc = Obj("Player").GetComponent<CharachterController2D>();
        // Five frames are enough for the player to fall onto the Ground object.
        Host.Frames(5);
        Assert.True(cc.State.IsGroinded);
        Assert.Equal("Ground", cc.StandingOn.name);

        cc.Parameters.MaxJumpCount = 2;
        cc.Jump();
        Host.Frames(5);
        Assert.False(cc.State.IsGroinded);
        Assert.True(cc.CanJump);
        // The second jump, made in the air, uses up a MaxJumpCount of 2, so CanJump turns false at
        // once and only comes back after landing.
        cc.Jump();
        Assert.False(cc.CanJump);
        Host.Frames(200);
        Assert.True(cc.State.IsGroinded);
        Assert.True(cc.CanJump);
    }
}
