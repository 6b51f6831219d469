/*
 * Builds every scene in code. Register stores the backend address, makes the AudioSourcePrefab
 * template and binds five scene names to builder methods. Every builder starts with Common, which
 * creates the managers, the yes/no dialog, the main camera and, except in Game, the exit menu.
 * Game adds the menu itself later, so the menu can point at its player. Small helpers create named
 * objects carrying one component and wire tk2d buttons and toggles to a target and a message name,
 * which is how Host's tap reaches game code. The tags and layer numbers set here are what the
 * game's raycasts and triggers and Host's screen rely on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes in build order, built from the game's own classes with their fields, links and buttons set
/// as the scene files would set them. Placeholder clips and sprites stand for the art.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These numbers serve both as object layers and in masks. The game player collides with
    /// GroundLayer and EmyLayer, the shop's coin player with GroundLayer only, and the ad box's
    /// touch mask uses TouchLayer. Changing one value changes every one of those uses.
    /// </summary>
    public const int GroundLayer = 8, PlayerLayer = 9, EmyLayer = 10, TouchLayer = 11;
    /// <summary>
    /// Each name becomes an Emy-tagged template, added in this order to GamePuPool's prefab list.
    /// </summary>
    public static readonly string[] Enemies = { "Bat", "Bee", "EltFly", "Ghost", "Mouse", "Slam", "Snake", "Spider" };
    /// <summary>
    /// Kept from Register for the back-door scene, whose GameToPHP receives it.
    /// </summary>
    static string backendUrl;

    /// <summary>
    /// A clip is just a name and a length in seconds: 0.3 by default, 60 for the two music clips.
    /// </summary>
    static AudioClip Clip(string name, float length = 0.3f) { return new AudioClip(name, length); }

    public static void Register(string backend)
    {
        backendUrl = backend;
        // Registered under the same name that Common gives GameSoundMgr in audiosurceprefabName,
        // so the two must match.
        var source = new GameObject("AudioSourcePrefab");
        source.AddComponent<AudioSource>();
        Engine.MakePrefab(source);
        Resources.Register("AudioSourcePrefab", source);
        Engine.AddScene("game", Game);
        Engine.AddScene("title", Title);
        Engine.AddScene("buy", Buy);
        Engine.AddScene("backdoor", BackDoor);
        Engine.AddScene("fbleaderboard", FBLeaderBoard);
    }

    /// <summary>
    /// localPosition is set after parenting, so x and y are relative to the parent when there is
    /// one, and z is always 0. When active is false the object starts hidden, along with any
    /// children added under it later.
    /// </summary>
    public static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// The button sits at its parent's origin and sends message to target when pressed.
    /// </summary>
    static tk2dButton Button(string name, GameObject target, string message, Transform parent = null)
    {
        var b = Obj(name, 0, 0, parent).AddComponent<tk2dButton>();
        b.targetObject = target;
        b.messageName = message;
        return b;
    }

    static TextMesh Text(string name, Transform parent = null, string text = "")
    {
        var t = Obj(name, 0, 0, parent).AddComponent<TextMesh>();
        t.text = text;
        return t;
    }

    static tk2dSprite Sprite(string name, Transform parent = null, bool active = true)
    {
        return Obj(name, 0, 0, parent, active).AddComponent<tk2dSprite>();
    }

    /// <summary>
    /// The box is offset by cx, cy from the object's origin. Box(g, 0, 0.45f, 0.8f, 0.9f) spans y 0
    /// to 0.9 above a player's origin. Trigger boxes report overlaps without blocking.
    /// </summary>
    static BoxCollider2D Box(GameObject g, float cx, float cy, float w, float h, bool trigger = false)
    {
        var b = g.AddComponent<BoxCollider2D>();
        b.center = new Vector2(cx, cy);
        b.size = new Vector2(w, h);
        b.isTrigger = trigger;
        return b;
    }

    /// <summary>
    /// The toggle messages its own object unless a target is given. Shop bars pass the bar, so
    /// OnEqToggle reaches GameBuyItemBar.
    /// </summary>
    static tk2dUIToggleButton Toggle(GameObject g, string method, GameObject target = null)
    {
        var t = g.AddComponent<tk2dUIToggleButton>();
        t.sendMessageTarget = target ?? g;
        t.SendMessageOnToggleMethodName = method;
        return t;
    }

    /// <summary>What every scene holds: the kept-across-scenes objects (a later copy removes itself), the
    /// main camera and the Escape menu.</summary>
    static GameData Common(bool menu = true)
    {
        var data = Obj("GameData").AddComponent<GameData>();
        var sound = Obj("GameSoundMgr");
        var mgr = sound.AddComponent<GameSoundMgr>();
        mgr.audiosurceprefabName = "AudioSourcePrefab";
        mgr.titleBGMclip = Clip("titlebgm", 60);
        mgr.gameBGMclip = Clip("gamebgm", 60);
        sound.AddComponent<GameSoundClip>();
        Obj("GameTextData").AddComponent<GameTextData>();

        var dialogObj = Obj("YesNoDialog");
        var dialog = dialogObj.AddComponent<GameYesNoDialog>();
        // The dialog panel starts inactive and holds the text and both buttons. Both buttons
        // message the YesNoDialog root, where GameYesNoDialog lives, and the no button is kept
        // separately so it can be hidden.
        dialog.panel = Obj("Dialog", 0, 0, dialogObj.transform, false);
        dialog.text = Text("DialogText", dialog.panel.transform);
        Button("DialogYes", dialogObj, "OnYes", dialog.panel.transform);
        dialog.noButton = Button("DialogNo", dialogObj, "OnNo", dialog.panel.transform).gameObject;

        Obj("GameFB").AddComponent<GameFB>().CoinAudioClip = Clip("coin");
        Obj("GameGoogleIAP").AddComponent<GameGoogleIAP>();
        Obj("GameADMgr").AddComponent<GameADMgr>();
        Obj("GameGPS").AddComponent<GameGPS>();

        // Tagged MainCamera so that Camera.main finds it; Game reads Camera.main right after
        // Common returns. It sits at z -10, in front of the scene plane at z 0.
        var cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 2, -10);
        cam.AddComponent<Camera>();
        cam.AddComponent<autoresizecamera>();
        // Game passes false and calls Menu itself once the player exists.
        if (menu) Menu(null);
        return data;
    }

    static void Menu(GameObject gamePlayer)
    {
        // ExitYes and ExitNo message the Main object, where the main component handles them. Only
        // Game gives main a player; other scenes leave gamePlayer null.
        var mainObj = Obj("Main");
        var main = mainObj.AddComponent<main>();
        main.menu = Obj("ExitMenu", 0, 0, mainObj.transform);
        main.menuAnim = main.menu.AddComponent<Animator>();
        Text("ExitText", main.menu.transform, "Exit game?");
        Button("ExitYes", mainObj, "OnYes", main.menu.transform);
        Button("ExitNo", mainObj, "OnNo", main.menu.transform);
        main.gamePlayer = gamePlayer;
    }

    /// <summary>
    /// Each call makes its own TitleBtn object, and its button sends Title to that object.
    /// </summary>
    static GameObject TitleButton(string name = "Title")
    {
        var titleBtn = Obj("TitleBtn").AddComponent<TitleBtn>();
        Button(name, titleBtn.gameObject, "Title");
        return titleBtn.gameObject;
    }

    /// <summary>A player body: controller, box, animator, sprite animator, shield, head-kill object and wing.</summary>
    static GamePlayer Player(string name, float x, GameKillLine killline)
    {
        // The origin is at y 0.02 and the box starts at the origin, so the body rests one
        // controller skin width above the ground's top at 0.
        var g = Obj(name, x, 0.02f);
        g.tag = "Player";
        g.layer = PlayerLayer;
        var player = g.AddComponent<GamePlayer>();
        var cc = g.AddComponent<CharachterController2D>();
        // The body is blocked by both ground and enemies, so enemies stop sideways movement and
        // can be landed on.
        cc.PlatformMask = (1 << GroundLayer) | (1 << EmyLayer);
        Box(g, 0, 0.45f, 0.8f, 0.9f);
        player.AnimatorPlayer = g.AddComponent<Animator>();
        // Calls AliveFinish on this object one second into the playeralive clip.
        player.AnimatorPlayer.AddEvent("playeralive", 1f, "AliveFinish");
        Obj("PlayerSprite", 0, 0, g.transform).AddComponent<tk2dSpriteAnimator>();
        var shield = Obj("Shield", 0, 0, g.transform).AddComponent<GameShield>();
        shield.shieldimg = Obj("ShieldImage", 0, 0.45f, shield.transform);
        // The shield image gets a link back to its GameShield, and both shield sprites are
        // children of the image.
        shield.shieldimg.AddComponent<GameShieldImg>().shield = shield;
        shield.shieldsprite = Sprite("ShieldSprite", shield.shieldimg.transform);
        shield.shieldsprite2 = Sprite("ShieldSprite2", shield.shieldimg.transform);
        // The head-kill object sits 1 above the origin and the wing 0.5 above it; each has a
        // sprite and its own Animator.
        player.keadkillObj = Obj("HeadKill", 0, 1f, g.transform).AddComponent<tk2dSprite>().gameObject;
        player.AnimatorHeadKill = player.keadkillObj.AddComponent<Animator>();
        player.wingObj = Obj("Wing", 0, 0.5f, g.transform).AddComponent<tk2dSprite>().gameObject;
        player.wingAnim = player.wingObj.AddComponent<Animator>();
        // Each body gets its own scene's kill line: the game's line or the shop preview's.
        player.killline = killline;
        player.JumpAudioClip = Clip("jump");
        player.DeadAudioClip = Clip("dead");
        player.HeadAudioClip = Clip("head");
        player.ShieldAudioClip = Clip("shield");
        player.TreadAudioClip = Clip("tread");
        return player;
    }

    static GameObject Ground(float width)
    {
        // The centre is at -0.5 and the height is 1, so the top edge is y 0. The ground reaches
        // half its width each way from x 0, so 400 covers -200 to 200.
        var ground = Obj("Ground", 0, -0.5f);
        ground.tag = "Ground";
        ground.layer = GroundLayer;
        Box(ground, 0, 0, width, 1);
        return ground;
    }

    static void Game()
    {
        var data = Common(false);
        // The kill line is a thin trigger at x -9.5 spanning y -5 to 15.
        var killObj = Obj("KillLine", -9.5f, 0).AddComponent<tk2dSprite>().gameObject;
        Box(killObj, 0, 5, 0.2f, 20, true);
        var killline = killObj.AddComponent<GameKillLine>();
        var player = Player("Player", -2, killline);
        // The menu is built here, not in Common, so that main.gamePlayer can point at this player.
        Menu(player.gameObject);
        Obj("GamePlayMain").AddComponent<GamePlayMain>();
        Ground(400);

        // A 40 by 20 3D box parented to the camera at local z 10, which puts it at world (0, 2, 0)
        // given the camera at (0, 2, -10). It moves with the camera and is handed to the player as
        // _boxColliderJump.
        var jumpArea = Obj("JumpArea", 0, 0, Camera.main.transform);
        jumpArea.transform.localPosition = new Vector3(0, 0, 10);
        var jumpBox = jumpArea.AddComponent<BoxCollider>();
        jumpBox.size = new Vector3(40, 20, 1);
        player._boxColliderJump = jumpBox;
        Camera.main.gameObject.AddComponent<GameCamera>();

        // The end point's trigger covers x -14 to -10, and the final line at -11 lies inside it.
        var endObj = Obj("EndPoint", -12, 0);
        endObj.tag = "EndPoint";
        Box(endObj, 0, 5, 4, 20, true);
        var end = endObj.AddComponent<EndPoint>();
        end.explosion = Sprite("Explosion", endObj.transform).gameObject;
        var lineObj = Obj("FinalLine", -11, 0);
        Box(lineObj, 0, 5, 0.2f, 20, true);
        var line = lineObj.AddComponent<GameFinalLine>();
        // The marker has no parent, so it starts at the world origin with a 0.2 trigger box and a
        // GameShit.
        line.shit = Obj("Marker");
        Box(line.shit, 0, 0, 0.2f, 0.2f, true);
        line.shit.AddComponent<GameShit>();

        var pool = Obj("EmyPool").AddComponent<GamePuPool>();
        foreach (var name in Enemies)
        {
            // Each template is a 1 by 1 trigger on EmyLayer, resting on the ground, with speed 3.
            // The player's PlatformMask includes EmyLayer.
            var e = Obj(name);
            e.tag = "Emy";
            e.layer = EmyLayer;
            Box(e, 0, 0.5f, 1, 1, true);
            e.AddComponent<GameEmy>().speed = 3;
            Engine.MakePrefab(e);
            pool.prefabs.Add(e);
        }
        var effects = Obj("EffectPool").AddComponent<GameEffectPool>();
        // The star template is shown for 0.3 and is named stareff, the name GameEmy.DeadWithView
        // asks the effect pool for.
        var star = Obj("stareff");
        star.AddComponent<tk2dSprite>();
        star.AddComponent<GameEffect>().showtime = 0.3f;
        Engine.MakePrefab(star);
        effects.prefabs.Add(star);

        // The spawner is at x 9, right of the player at -2. Its two limit children sit 3.5 and 1.5
        // above it, and it gets the player's controller and box.
        var swaner = Obj("Swaner", 9, 0).AddComponent<Swaner>();
        swaner.uselastEmy = true;
        swaner.swantiggerMinDist = 3;
        swaner.swantiggerMaxDist = 6;
        swaner.swanClose = 2.5f;
        swaner.JumpValue = new float[] { 0.3f, 0.6f, 0.9f };
        swaner.PlayerCC2d = player.GetComponent<CharachterController2D>();
        swaner.PlayerBC2D = player.GetComponent<BoxCollider2D>();
        swaner.heightlimit = Obj("HeightLimit", 0, 3.5f, swaner.transform).transform;
        swaner.noGroundEmyLinit = Obj("NoGroundLimit", 0, 1.5f, swaner.transform).transform;

        Obj("KillCount", 0, 4.5f).AddComponent<tk2dTextMesh>().gameObject.AddComponent<killtext>();

        var uiObj = Obj("GameUI");
        var ui = uiObj.AddComponent<GameUICtrl>();
        // The game-over panel starts inactive. Continue, Restart and Share all message the GameUI
        // object, and only Continue is kept as a field.
        ui.panel = Obj("GameOverPanel", 0, 0, uiObj.transform, false);
        ui.shareText = Text("ShareText", ui.panel.transform);
        ui.coinText = Text("CoinText", ui.panel.transform);
        ui.continueBtn = Button("Continue", uiObj, "Continue", ui.panel.transform).gameObject;
        Button("Restart", uiObj, "Restart", ui.panel.transform);
        Button("Share", uiObj, "Share", ui.panel.transform);
        TitleButton();

        // GameData's links are set last, once every object they refer to exists.
        data.gameSwaner = swaner;
        data.gamePlayer = player;
        data.gameEndPoint = end;
    }

    static void Title()
    {
        Common();
        Obj("GameTitleMain").AddComponent<GameTitleMain>();
        // The title's TitleBtn receives Play, Buy and both leaderboard messages, and holds the two
        // sign-in icons.
        var titleObj = Obj("TitleBtn");
        var title = titleObj.AddComponent<TitleBtn>();
        title.GoogleIcon = Sprite("GoogleIcon");
        title.FacebookIcon = Sprite("FacebookIcon");
        Button("Play", titleObj, "Play");
        Button("Buy", titleObj, "Buy");
        Button("FBLeaderBoard", titleObj, "FBLeaderBoard");
        Button("GoogleLeaderBoard", titleObj, "ShowLeaderBoard");

        var settingObj = Obj("Settings");
        // The Animator sits on the same object as GameSoundSetting, which gets it as settingainm.
        settingObj.AddComponent<GameSoundSetting>().settingainm = settingObj.AddComponent<Animator>();
        Button("SettingButton", settingObj, "OpenOrClose");
        var music = Obj("MusicToggle", 0, 0, settingObj.transform);
        // Each toggle sends OnMuteToggle to its own object, reaching the music, fx or mute
        // component beside it. The mute object also has its own AudioSource holding the mute clip.
        music.AddComponent<GameMusicBtn>().toggBtn = Toggle(music, "OnMuteToggle");
        var fx = Obj("FXToggle", 0, 0, settingObj.transform);
        fx.AddComponent<GameFXbtn>().toggBtn = Toggle(fx, "OnMuteToggle");
        var mute = Obj("MuteToggle", 0, 0, settingObj.transform);
        mute.AddComponent<AudioSource>().clip = Clip("mute");
        mute.AddComponent<GameMute>().toggBtn = Toggle(mute, "OnMuteToggle");

        var backdoor = Obj("BackDoor");
        backdoor.AddComponent<GameBackDoor>();
        Button("BackDoorButton", backdoor, "GotoBackDoor");
    }

    static void Buy()
    {
        Common();
        Ground(40);
        // The preview body stands at x -4 with its own kill line at -6, ignores input, and gets a
        // small child jump box instead of the camera-sized one.
        var preview = Player("PreviewPlayer", -4, Obj("PreviewKillLine", -6, 0).AddComponent<GameKillLine>());
        preview.CanHandleInput = false;
        var jump = Obj("PreviewJumpArea", 0, 0.5f, preview.transform).AddComponent<BoxCollider>();
        preview._boxColliderJump = jump;

        var sceneData = Obj("BuySceneData").AddComponent<GameBuySceneData>();
        sceneData.UIMask = Obj("UIMask");
        sceneData.player = preview.gameObject;
        sceneData.maxkill = Text("MaxKill");

        var coins = Obj("Coins");
        Text("CoinsText", coins.transform);
        coins.AddComponent<GameBuyCoinCount>();
        // The arguments are sku, display name, price, level-up price, whether levels exist, and
        // kills needed to unlock. For example, shield costs 20, levels up for 10 and unlocks at 10
        // kills, while doublejump costs 10 and unlocks at 0.
        Bar("doublejump", "Double Jump", 10, 0, false, 0);
        Bar("shield", "Shield", 20, 10, true, 10);
        Bar("finalline", "Final Line", 30, 0, false, 30);
        Bar("headkill", "Head Attack", 40, 0, false, 50);

        var adObj = Obj("AdBox", 4, 2);
        // The ad box is on TouchLayer, and GameBuyTouchAD's mask is that layer alone. Its own
        // tk2dButton sends ShowAD to itself.
        adObj.layer = TouchLayer;
        Box(adObj, 0, 0, 3, 2);
        var ad = adObj.AddComponent<GameBuyAdBox>();
        ad.targetsprite = adObj.AddComponent<tk2dSprite>();
        ad.targetspriteButton = adObj.AddComponent<tk2dButton>();
        ad.targetspriteButton.targetObject = adObj;
        ad.targetspriteButton.messageName = "ShowAD";
        ad.coutndownText = Text("AdText", adObj.transform);
        ad.jumpcoin = Sprite("JumpCoin", adObj.transform).gameObject;
        var touch = adObj.AddComponent<GameBuyTouchAD>();
        touch.player = preview.gameObject;
        touch.mask = 1 << TouchLayer;

        Obj("IAPLock").AddComponent<GameBuyIAPLock>().buynode = Obj("IAPBuy");

        // A body like the player's, but it collides with ground only and has no GamePlayer. Its
        // CoinAD button is a separate root object that messages it.
        var coinPlayer = Obj("CoinPlayer", 2, 0.02f);
        coinPlayer.layer = PlayerLayer;
        coinPlayer.AddComponent<CharachterController2D>().PlatformMask = 1 << GroundLayer;
        Box(coinPlayer, 0, 0.45f, 0.8f, 0.9f);
        Obj("CoinPlayerSprite", 0, 0, coinPlayer.transform).AddComponent<tk2dSpriteAnimator>();
        coinPlayer.AddComponent<GameBuyPlayer>();
        Button("CoinAD", coinPlayer, "CoinAD");

        Text("KillTextTM").gameObject.AddComponent<killtextTM>();
        var colour = Obj("ColourUpdate").AddComponent<GameTkSpriteColorUpdate>();
        colour.sprite = colour.gameObject.AddComponent<tk2dSprite>();
        Text("PointText", null, "SHOP").gameObject.AddComponent<GameTextPointMode>();
        TitleButton();
    }

    static void Bar(string sku, string display, int cost, int lvupCoin, bool canLvUp, int unlockKills)
    {
        // Every child is named sku plus a suffix, such as shield.buy or shield.lock, so Host can
        // tap one bar's button. The buttons and the equip toggle are direct children of the bar,
        // which is what Host.Covered looks for.
        var g = Obj(sku);
        var bar = g.AddComponent<GameBuyItemBar>();
        bar.itemdata = new GameSaveData.ItemData { sku = sku, DispleyName = display };
        bar.CostCoin = cost;
        bar.lvupCoin = lvupCoin;
        bar.CanLvUp = canLvUp;
        bar.EnableKillCount = unlockKills;
        bar.desctextmesh = Text(sku + ".name", g.transform);
        bar.itemhavetextmesh = Text(sku + ".count", g.transform);
        bar.costtextmesh = Text(sku + ".cost", g.transform);
        bar.unlockkillcounttextmesh = Text(sku + ".unlockkills", g.transform);
        bar.itemlevel = Text(sku + ".level", g.transform);
        bar.itemlevelupcost = Text(sku + ".lvupcost", g.transform);
        bar.backsprite = Sprite(sku + ".back", g.transform);
        bar.Lock = Sprite(sku + ".lock", g.transform).gameObject;
        // The buy, coin and level-up buttons all message the bar. The coin button, sending ad, is
        // not kept in a field.
        bar.buybtn = Button(sku + ".buy", g, "buy", g.transform).gameObject;
        Button(sku + ".coin", g, "ad", g.transform);
        bar.lvupbtn = Button(sku + ".lvup", g, "LvUp", g.transform).gameObject;
        // The toggle lives on its own child but sends OnEqToggle to the bar.
        bar.EqToggle = Toggle(Obj(sku + ".equip", 0, 0, g.transform), "OnEqToggle", g);
        bar.equSound = Clip("equip");
    }

    static void BackDoor()
    {
        Common();
        Obj("BackDoor").AddComponent<GameBackDoor>();
        Obj("DebugTest").AddComponent<GameDebugTest>();
        // GameToPHP's localhost field takes the address that Register received.
        Obj("ToPHP").AddComponent<GameToPHP>().localhost = backendUrl;
    }

    static void FBLeaderBoard()
    {
        Common();
        // Holds only the common objects and a button back to the title.
        TitleButton();
    }
}
