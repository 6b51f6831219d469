/*
 * Tests the title scene's buttons, icons, settings panel and sound options by scripted taps and
 * frame waits. Assertions read the loaded level name, sprite colours, Screen() text, PlayerPrefs
 * and GameSoundMgr state. Restart() checks which settings survive a reload. The R helper returns
 * only the red channel of an icon's tint, which tells dim (0.3) from bright (1).
 */
using UnityEngine;
using Xunit;

public class TitleTests : SceneTest
{
    static string Scene => Application.loadedLevelName;
    static float R(string icon) => Obj(icon).GetComponent<tk2dSprite>().color.r;
    static readonly string NL = System.Environment.NewLine;
    static void ToTitle() => Run("tap Title", "wait 2");

    [Fact]
    public void TitleAndGamePlayTheirMusic()
    {
        // The scene starts in the game, so gamebgm plays before the title is reached.
        Assert.Contains("music: gamebgm", Screen());
        ToTitle();
        Assert.Contains("music: titlebgm", Screen());
        Run("tap Play", "wait 2");
        Assert.Contains("music: gamebgm", Screen());
    }

    [Fact]
    public void ButtonsLoadTheirScenes()
    {
        // Each step is "button expectedScene"; the sequence returns to the title between buttons
        // and ends in the back door.
        foreach (var step in new[] { "Title title", "Play game", "Title title", "Buy buy", "Title title", "FBLeaderBoard fbleaderboard", "Title title", "BackDoorButton backdoor" })
        {
            var w = step.Split(' ');
            Run("tap " + w[0], "wait 1");
            Assert.Equal(w[1], Scene);
        }
        Run("gui back", "wait 1");
        Screen();
        Run("tap GoogleLeaderBoard");
        Assert.Contains("Leaderboard UI shown", Screen());
        // Two taps in one frame: after that frame the scene is "game", so the first tap is the one
        // that takes effect.
        Obj("Play").GetComponent<tk2dButton>().SendTap();
        Obj("Buy").GetComponent<tk2dButton>().SendTap();
        Host.Frames(1);
        Assert.Equal("game", Scene);
    }

    [Fact]
    public void GoogleIconFollowsSignInAndFBIconTheLogin()
    {
        // The sign-in answer is held so the Google icon can be seen dim before Answer(true) and
        // bright after.
        Social.localUser.holdAnswer = true;
        try
        {
            Restart();
            ToTitle();
            Assert.Equal(0.3f, R("GoogleIcon"));
            Social.localUser.Answer(true);
            Assert.Equal(1f, R("GoogleIcon"));
            Assert.Equal(0.3f, R("FacebookIcon"));
            // The FB icon brightens only once the title is rebuilt after the login.
            GameFB.Instance.CallFBLogin();
            Run("tap Play", "wait 1");
            ToTitle();
            Assert.Equal(1f, R("GoogleIcon"));
            Assert.Equal(1f, R("FacebookIcon"));
        }
        finally { Social.localUser.holdAnswer = false; }
    }

    [Fact]
    public void SettingButtonOpensAndClosesThePanel()
    {
        ToTitle();
        var anim = Obj("Settings").GetComponent<Animator>();
        Run("tap SettingButton");
        Assert.Equal("settingon", anim.state);
        Run("tap SettingButton");
        Assert.Equal("settingoff", anim.state);
    }

    [Fact]
    public void MusicOffIsKeptAfterARestartAndOnPlays()
    {
        ToTitle();
        Run("tap MusicToggle");
        Assert.Contains("music: none", Screen());
        // The off state is stored as 0 under "music", with 1 read when the key is absent.
        Assert.Equal(0f, PlayerPrefs.GetFloat("music", 1));
        Restart();
        Assert.Contains("music: none", Screen());
        ToTitle();
        var s = Screen();
        Assert.Contains("music: none", s);
        Assert.Contains("MusicToggle(off)", s);
        Run("tap MusicToggle");
        Assert.Contains("music: titlebgm (volume 1)", Screen());
    }

    [Fact]
    public void FXOffSilencesEffectsAndAtMostMaxSourcesPlay()
    {
        ToTitle();
        // FX are turned off before play, so the jump clip is requested but the sounds list stays
        // empty.
        Run("tap FXToggle", "tap Play", "wait 2");
        Screen();
        Run("key Space", "wait 2");
        var s = Screen();
        Assert.Contains("clip jump", s);
        Assert.Contains("sounds: " + NL, s);
        Assert.Equal(0f, PlayerPrefs.GetFloat("fx", 1));
        ToTitle();
        Run("tap FXToggle");
        Screen();
        var m = GameSoundMgr.Instance;
        // The loop requests one clip more than maxfxsource, yet the screen lists only fx0 and fx1.
        for (int i = 0; i <= m.maxfxsource; i++) m.PlayFX(new AudioClip("fx" + i, 1));
        Assert.Contains("sounds: fx0 fx1" + NL, Screen());
    }

    [Fact]
    public void MuteSetsTheListenerVolume()
    {
        ToTitle();
        var source = Obj("MuteToggle").GetComponent<AudioSource>();
        Run("tap MuteToggle", "wait 30");
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(source.isPlaying);
        Run("tap MuteToggle");
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void VolumesAreKeptAndPlayBGMRules()
    {
        var m = GameSoundMgr.Instance;
        m.SetFXVol(0.5f);
        m.SetBGMVol(0.25f);
        Restart();
        // Restart makes a new manager, so the instance is fetched again before the kept volumes
        // are read.
        m = GameSoundMgr.Instance;
        Assert.Equal(0.5f, m.FXVol);
        Assert.Equal(0.25f, m.BGMVol);
        Assert.Equal(0.25f, m.bgmObj.audio.volume);
        // 7 selects gamebgm and 0 selects titlebgm; at BGM volume 0 the clip is set but not
        // played.
        m.PlayBGM(7);
        Assert.Equal("gamebgm", m.bgmObj.audio.clip.name);
        m.SetBGMVol(0);
        m.StopBGM();
        m.PlayBGM(0);
        Assert.Equal("titlebgm", m.bgmObj.audio.clip.name);
        Assert.False(m.bgmObj.audio.isPlaying);
    }
}
