/*
 * Loads every listed scene in turn and checks that Escape opens its exit menu and ExitNo removes
 * it. Loading level 0 must then give the game scene with no errors logged, and ExitYes quits.
 */
using UnityEngine;
using Xunit;

public class HostTests : SceneTest
{
    [Fact]
    public void EverySceneBuildsAndRunsWithoutAnError()
    {
        foreach (var scene in new[] { "title", "buy", "backdoor", "fbleaderboard", "game" })
        {
            Application.LoadLevel(scene);
            Run("wait 30", "key Escape");
            Assert.Equal(scene, Application.loadedLevelName);
            Assert.True(Obj("ExitMenu").activeSelf);
            Run("tap ExitNo", "wait 30");
            Assert.Null(Obj("ExitMenu"));
        }
        Application.LoadLevel(0);
        Run("wait 30");
        Assert.Equal("game", Application.loadedLevelName);
        Assert.Equal(0, Debug.errors);
        Run("key Escape", "tap ExitYes");
        Assert.True(Engine.quit);
    }
}
