/*
 * Keeps the game's lasting state and round flow in one singleton that survives scene loads: a kill
 * counter, a continue count, power-up flags, an ad cooldown timer, and the GameSaveData that holds
 * coins and items. Saves use BinaryFormatter through a TripleDES stream keyed from the device
 * identifier and go to cache.tmp in the persistent data path. Load reverses this and rebuilds
 * defaults when the file is missing, unreadable or from another version. Awake must build the
 * cipher before Start calls Load. Purchase and ad callbacks are attached in OnEnable and detached
 * in OnDisable.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using OnePF;

public class GameData : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. Any later copy hands its scene references to this instance and
    /// destroys itself.
    /// </summary>
    public static GameData Instance;

    public int maxContinue = 1;
    public int killCountToCoin = 20;
    public int WatchADCoin = 2;

    public GameSaveData gameSaveData = new GameSaveData();
    
    /// <summary>
    /// Holds only the shuffled form. The property unshuffles on read and reshuffles on write, so
    /// killcount++ in KillEmy reads, adds one and stores a new shuffled value.
    /// </summary>
    int _killcount;
    public int killcount
    {
        get
        {
            return GameUtility.Unshuffle(_killcount);
        }
        set
        {
            _killcount = GameUtility.Shuffle(value);
        }
    }

    /// <summary>
    /// Makes Start load the save file at most once per instance.
    /// </summary>
    bool bootloaded = false;

    [HideInInspector]
    public int currentContinue = 0;

    /// <summary>
    /// Read by Update. Many AsyncSave calls in one frame lead to a single Save on the next frame.
    /// </summary>
    bool asyncSave = false;

    public Swaner gameSwaner;
    public GamePlayer gamePlayer;
    public EndPoint gameEndPoint;
    public bool hasShield;
    public bool hasDoubleJump;
    public bool hasKillRay;
    public bool hasHeadKill;

    public bool GiveCoinNoInternet;

    /// <summary>
    /// Seconds left before another ad may be offered. Zero or below means an ad is allowed.
    /// </summary>
    public float ADCurrentTime;
    public float ADEnbaleTime = 15.0f;
    bool isADStartCount;

    private void OnEnable()
    {
        GameGoogleIAP.buyPurchaseCheckEndEvent += OwnPurchaseCheckEndEvent;

        //Vungle
        GameADMgr.VungleSetting.onVungleViewEvent += onVungleView;
        GameADMgr.VungleSetting.onVungleAdStartEvent += onVungleAdStart;
        GameADMgr.VungleSetting.onVungleAdEndEvent += onVungleAdEnd;

        //Heyzap
        GameADMgr.HeyzapSetting.onHeyZapAdCompleteEvent += onHeyzaponComplete;
        GameADMgr.HeyzapSetting.onHeyZapAdHideEvent += onHeyzaponHide;
    }

    private void OnDisable()
    {
        GameGoogleIAP.buyPurchaseCheckEndEvent -= OwnPurchaseCheckEndEvent;

        //Vungle
        GameADMgr.VungleSetting.onVungleViewEvent -= onVungleView;
        GameADMgr.VungleSetting.onVungleAdStartEvent -= onVungleAdStart;
        GameADMgr.VungleSetting.onVungleAdEndEvent -= onVungleAdEnd;

        //Heyzap
        GameADMgr.HeyzapSetting.onHeyZapAdCompleteEvent -= onHeyzaponComplete;
        GameADMgr.HeyzapSetting.onHeyZapAdHideEvent -= onHeyzaponHide;

    }

    /// <summary>
    /// Buying the "goldkey" sku marks every item as bought, and a failed check clears every buy
    /// flag. Nothing is saved here, so the flags reach disk on the next Save.
    /// </summary>
    void OwnPurchaseCheckEndEvent(Purchase pe, bool success )
    {
        if (pe.Sku == "goldkey")
        {
            if (success)
            {
                int len = gameSaveData.items.Length;
                for (int i = 0; i < len; ++i)
                {
                    gameSaveData.items[i].buy = true;
                }
            }
            else
            {
                int len = gameSaveData.items.Length;
                for (int i = 0; i < len; ++i)
                {
                    gameSaveData.items[i].buy = false;
                }
            }
        }
    }

    /// <summary>
    /// A finished view clears the cooldown, so IsCanSeeAD turns true at once.
    /// </summary>
    public void onVungleView(bool isCompletedView,int watchedMillis,int videoDurationMillis)
    {
        ResetADTimeCanSee();
    }

    public void onVungleAdStart()
    {

    }

    public void onVungleAdEnd()
    {

    }

    public void onHeyzaponComplete()
    {
        
    }

    public void onHeyzaponHide()
    {
        // Hiding the ad clears the cooldown, the same as a finished view.
        ResetADTimeCanSee();
    }

    public bool IsCanSeeAD()
    {
        return  ADCurrentTime <= 0;
    }

    /// <summary>
    /// This class's own Update never calls this, so the countdown moves only when a caller runs it
    /// each frame. After the timer reaches zero, counting stops until ResetADTime starts it again.
    /// </summary>
    public void UpdateADTime()
    {
        if (!isADStartCount)
            return;

        ADCurrentTime -= Time.deltaTime;

        if (ADCurrentTime <= 0)
        {
            isADStartCount = false;
        }
    }

    /// <summary>
    /// Starts the cooldown. With ADEnbaleTime at 15, IsCanSeeAD stays false until UpdateADTime has
    /// subtracted 15 seconds of frame time.
    /// </summary>
    public void ResetADTime()
    {
        isADStartCount = true;
        ADCurrentTime = ADEnbaleTime;
    }

    public void ResetADTimeCanSee()
    {
        ADCurrentTime = 0.0f;
        isADStartCount = false;
    }

    private void Awake()
    {
        // The new copy gives its scene objects to the surviving instance, so Continue and
        // RestartGame act on the current scene.
        if (Instance != null)
        {
            Instance.gameSwaner = gameSwaner;
            Instance.gamePlayer = gamePlayer;
            Instance.gameEndPoint = gameEndPoint;
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
        }

        // The key and IV both come from the device identifier, so a save file only decrypts on the
        // device that wrote it.
        string deviceid = SystemInfo.deviceUniqueIdentifier;
        algorithm = TripleDES.Create();
        algorithm.Key = MakeKey(deviceid);
        algorithm.IV = MakeIV(deviceid);

        serviceProvider = new TripleDESCryptoServiceProvider();
    }

    // Use this for initialization
    void Start()
    {
        // Reset runs before Load so the kill count and continue count start at zero for the
        // session.
        DontDestroyOnLoad(this.gameObject);
        Reset();
        if (bootloaded == false)
        {
            bootloaded = true;
            Load();
        }
    }

    /// <summary>
    /// Used by AddCoin to combine frequent coin changes into one file write.
    /// </summary>
    public void AsyncSave()
    {
        asyncSave = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (asyncSave)
        {
            asyncSave = false;
            Save();
        }
    }

    public void Reset()
    {
        killcount = 0;
        currentContinue = 0;
    }

    public void ResetGame()
    {
        Reset();
        
        // Disables every pooled object, but unlike RestartGame it does not reload the scene.
        GamePool<GamePuPool>.Instance.DisableAll();
    }

    public void RestartGame()
    {
        // Saves first, because the scene reload that follows starts a new round.
        GameData.Instance.Save();
        Reset();
        
        if (gameSwaner != null)
        {
            gameSwaner.EnableSwan(false);
        }

        GamePool<GamePuPool>.Instance.DisableAll();
        
        // Reloads the first scene in the build. The instance itself survives through
        // DontDestroyOnLoad.
        Application.LoadLevel(0);
    }

    public void GameOver()
    {
        // Shows the game-over UI, then switches off the "Emy", "Player" and "Scene" timing groups.
        // GameEffect reads its delta time from the "Scene" group.
        GameUICtrl.Instance.ShowGameOver(true);

        arcGamePlayTimeMgr.SetEnable("Emy", false);
        arcGamePlayTimeMgr.SetEnable("Player", false);
        arcGamePlayTimeMgr.SetEnable("Scene", false);

    }

    public void GameOverEndPoint(GameObject sender)
    {
        arcGamePlayTimeMgr.SetEnable("Emy", false);
        arcGamePlayTimeMgr.SetEnable("Player", false);
        arcGamePlayTimeMgr.SetEnable("Scene", false);

        GameUICtrl.Instance.ShowGameOver(true);
    }

    /// <summary>
    /// Freezes the same three groups as GameOver but shows no game-over UI.
    /// </summary>
    public void GameOverEndLine(GameObject sender)
    {
        arcGamePlayTimeMgr.SetEnable("Emy", false);
        arcGamePlayTimeMgr.SetEnable("Player", false);
        arcGamePlayTimeMgr.SetEnable("Scene", false);
    }

    /// <summary>
    /// Turns an equip call into a flag. "finalline" sets hasKillRay. Skus with no flag, such as
    /// "giants" and "killall", and unknown skus are ignored.
    /// </summary>
    public void EqItme(string sku, bool eq)
    {
        if (sku == "doublejump")
        {
            hasDoubleJump = eq;
            return;
        }
        if (sku == "shield")
        {
            hasShield = eq;
            return;
        }
        if (sku == "finalline")
        {
            hasKillRay = eq;
            return;
        }
        if (sku == "headkill")
        {
            hasHeadKill = eq;
            return;
        }

    }

    /// <summary>
    /// Clamps the total to the range from 0 to GameCommon.maxcoincount. For example, 5 coins plus
    /// an add of -8 gives -3, which is stored as 0. The write is deferred to the next Update.
    /// </summary>
    public void AddCoin(int add)
    {
        gameSaveData.CoinCount += add;
        if (gameSaveData.CoinCount<=0)
        {
            gameSaveData.CoinCount = 0;
        }

        if (gameSaveData.CoinCount >= GameCommon.maxcoincount)
        {
            gameSaveData.CoinCount = GameCommon.maxcoincount;
        }

        AsyncSave();
    }

    public void Save()
    {
        // FileMode.Create truncates any earlier file, so each save replaces the whole file.
        FileStream file = File.Open(Application.persistentDataPath + "/cache.tmp", FileMode.Create);
        CryptoStream cs = new CryptoStream(file, serviceProvider.CreateEncryptor( algorithm.Key, algorithm.IV),CryptoStreamMode.Write);

        BinaryFormatter bf = new BinaryFormatter();
        bf.Serialize(cs, gameSaveData);
        // Writes the final padded cipher block. Without it, the last bytes would be missing and
        // Load could not decrypt the data.
        cs.FlushFinalBlock();

        cs.Close();
        
        file.Close();
    }

    public void NewData()
    {
        // Resets the data to defaults, then writes it with the same encrypted layout as Save.
        FormatSaveData();
        
        FileStream file = File.Open(Application.persistentDataPath + "/cache.tmp", FileMode.Create);
        CryptoStream cs = new CryptoStream(file, serviceProvider.CreateEncryptor(algorithm.Key, algorithm.IV), CryptoStreamMode.Write);

        BinaryFormatter bf = new BinaryFormatter();
        bf.Serialize(cs, gameSaveData);
        cs.FlushFinalBlock();

        cs.Close();

        file.Close();


    }

    const int KeyLength = 24;
    const int IVLength = 8;
    TripleDES algorithm;
    TripleDESCryptoServiceProvider serviceProvider;

    public void Load()
    {
        bool isnewdata = true;
        if (File.Exists(Application.persistentDataPath + "/cache.tmp"))
        {
            Stream file = File.Open(Application.persistentDataPath + "/cache.tmp", FileMode.Open);

            Stream cs = new CryptoStream(file, serviceProvider.CreateDecryptor(algorithm.Key, algorithm.IV), CryptoStreamMode.Read);
            BinaryFormatter bf = new BinaryFormatter();
            // Only types allowed by GameSaveDataBinder can be created. A rejected type throws, the
            // empty catch below takes it, and the file is treated as a new save.
            bf.Binder = new GameSaveDataBinder();

            bool success = false;
            try
            {
                gameSaveData = (GameSaveData)bf.Deserialize(cs);
                success = true;
            }
            catch
            {
            }


            cs.Close();
            file.Close();

            if (success)
            {
                // Data from another vername or ver is thrown away and replaced by defaults. The
                // isnewdata flag is still cleared, because FormatSaveData has already run.
                bool sameverName = GameCommon.vername == gameSaveData.vername;
                bool sameverN = GameCommon.ver == gameSaveData.ver;

                if ( (!sameverName) || (!sameverN))
                {
                    
                    gameSaveData = new GameSaveData();
                    FormatSaveData();
                }

                isnewdata = false;
            }
            

        }

        // Reached when there is no file or deserialization failed. Defaults are formatted into the
        // current gameSaveData.
        if (isnewdata)
        {
            FormatSaveData();
        }
    }

    /// <summary>
    /// Relies on gameSaveData.Reset() leaving at least six non-null items, since this method writes
    /// indexes 0 through 5 directly. Each item starts unbought, with a count of 0 and level 1, and
    /// its ID equals its index.
    /// </summary>
    void FormatSaveData()
    {

        gameSaveData.Reset();

        int k = 0;
        gameSaveData.items[k].ID = k;
        gameSaveData.items[k].sku = "doublejump";
        gameSaveData.items[k].DispleyName = "Double Jump";
        gameSaveData.items[k].count = 0;
        gameSaveData.items[k].buy = false;
        gameSaveData.items[k].lv = 1;

        k++;
        gameSaveData.items[k].ID = k;
        gameSaveData.items[k].sku = "shield";
        gameSaveData.items[k].DispleyName = "Shield";
        gameSaveData.items[k].count = 0;
        gameSaveData.items[k].buy = false;
        gameSaveData.items[k].lv = 1;

        k++;
        gameSaveData.items[k].ID = k;
        gameSaveData.items[k].sku = "giants";
        gameSaveData.items[k].DispleyName = "Giants";
        gameSaveData.items[k].count = 0;
        gameSaveData.items[k].buy = false;
        gameSaveData.items[k].lv = 1;

        k++;
        gameSaveData.items[k].ID = k;
        gameSaveData.items[k].sku = "finalline";
        gameSaveData.items[k].DispleyName = "Final Line";
        gameSaveData.items[k].count = 0;
        gameSaveData.items[k].buy = false;
        gameSaveData.items[k].lv = 1;

        k++;
        gameSaveData.items[k].ID = k;
        gameSaveData.items[k].sku = "headkill";
        gameSaveData.items[k].DispleyName = "Head Attack";
        gameSaveData.items[k].count = 0;
        gameSaveData.items[k].buy = false;
        gameSaveData.items[k].lv = 1;

        k++;
        gameSaveData.items[k].ID = k;
        gameSaveData.items[k].sku = "killall";
        gameSaveData.items[k].DispleyName = "Kill All";
        gameSaveData.items[k].count = 0;
        gameSaveData.items[k].buy = false;
        gameSaveData.items[k].lv = 1;

    }

    /// <summary>
    /// Returns the first item whose sku matches, or null if none does.
    /// </summary>
    public GameSaveData.ItemData GetItemData(string sku)
    {

        int len = gameSaveData.items.Length;
        for (int i = 0; i < len; ++i)
        {
            if (gameSaveData.items[i].sku == sku)
            {
                return gameSaveData.items[i];
            }
        }

        return null;

    }

    /// <summary>
    /// Marks the first matching item as bought and saves at once. Returns false and saves nothing
    /// when the sku is unknown.
    /// </summary>
    public bool BuyItem(string sku)
    {
        int len = gameSaveData.items.Length;
        for (int i = 0; i < len; ++i)
        {
            if (gameSaveData.items[i].sku == sku)
            {
                gameSaveData.items[i].buy = true;
                Save();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Clamps the count to the range from 0 to GameCommon.maxitemcount, then saves at once. For
    /// example, a count of 3 plus an add of -5 is stored as 0.
    /// </summary>
    public bool AddItem(string sku,int add)
    {
        int len = gameSaveData.items.Length;
        for (int i = 0; i < len; ++i)
        {
            if (gameSaveData.items[i].sku == sku)
            {
                gameSaveData.items[i].count += add;
                if (gameSaveData.items[i].count <= 0)
                {
                    gameSaveData.items[i].count = 0;
                }
                if (gameSaveData.items[i].count > GameCommon.maxitemcount)
                {
                    gameSaveData.items[i].count = GameCommon.maxitemcount;
                }
                Save();
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Raises the level by one and caps it at GameCommon.maxLevel, so repeated calls at the cap
    /// keep the same level but still save.
    /// </summary>
    public bool AddItemLevel(string sku)
    {
        int len = gameSaveData.items.Length;
        for (int i = 0; i < len; ++i)
        {
            if (gameSaveData.items[i].sku == sku)
            {
                gameSaveData.items[i].lv += 1;
                if (gameSaveData.items[i].lv > GameCommon.maxLevel)
                {
                    gameSaveData.items[i].lv = GameCommon.maxLevel;
                }
                Save();
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// A bought item always succeeds and uses up nothing. Otherwise one unit is taken and saved.
    /// Returns false when the sku is missing or every matching item has a count of 0.
    /// </summary>
    public bool UseItem(string sku)
    {
        int len = gameSaveData.items.Length;
        for (int i = 0; i < len; ++i)
        {
            if (gameSaveData.items[i].sku == sku)
            {
                if (gameSaveData.items[i].buy == true)
                {
                    return true;
                }

                if (gameSaveData.items[i].count >0)
                {
                    gameSaveData.items[i].count--;
                    if (gameSaveData.items[i].count <= 0)
                    {
                        gameSaveData.items[i].count = 0;
                    }
                    if (gameSaveData.items[i].count > GameCommon.maxitemcount)
                    {
                        gameSaveData.items[i].count = GameCommon.maxitemcount;
                    }
                    Save();
                    return true;
                }
            }
        }

        return false;
    }


    public void KillEmy()
    {
        killcount++;
    }


    /// <summary>
    /// Unlike the purchase callback, this reads ownership from the inventory: a "goldkey" purchase
    /// in it marks all items as bought, and its absence clears all of them.
    /// </summary>
    public void CheckOwnedItems(Inventory inventory)
    {
        Purchase goldkeyPurchase = inventory.GetPurchase("goldkey");
        if (goldkeyPurchase != null )
        {
            int len = gameSaveData.items.Length;
            for (int i = 0; i < len; ++i)
            {
                gameSaveData.items[i].buy = true;
            }
        }
        else
        {
            int len = gameSaveData.items.Length;
            for (int i = 0; i < len; ++i)
            {
                gameSaveData.items[i].buy = false;
            }
        }
    }

    /// <summary>
    /// Needs gameSwaner, gamePlayer and gameEndPoint to be set. Awake hands them over from each
    /// newly loaded scene. The count goes up before the spawner, player and end point are restored
    /// and pooled objects are killed.
    /// </summary>
    public void Continue()
    {
        currentContinue++;
        gameSwaner.SendMessage( "EnableSwan", true );
        gamePlayer.Alive();
        gameEndPoint.Reset();
        GamePool<GamePuPool>.Instance.KillAll();
    }


    /// <summary>
    /// Pads the input with '0' to 24 characters and keeps the first 24. For example, a 40-character
    /// identifier gives its first 24 characters as ASCII bytes.
    /// </summary>
    byte[] MakeKey(string input)
    {
        string key = input.PadRight(KeyLength, '0').Substring(0, KeyLength);
        return ASCIIEncoding.ASCII.GetBytes(key);
    }

    /// <summary>
    /// Same padding and cutting as MakeKey, but to the 8 bytes that TripleDES needs for its IV.
    /// </summary>
    byte[] MakeIV(string input)
    {
        string iv = input.PadRight(IVLength, '0').Substring(0, IVLength);
        return ASCIIEncoding.ASCII.GetBytes(iv);
    }


}

// Restricts the types the save file may instantiate to the game's own types,
// primitives, strings, arrays and generic collections of those.
sealed class GameSaveDataBinder : SerializationBinder
{
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        // Resolves the type from the assembly-qualified name written in the stream. A null or
        // disallowed type throws SerializationException.
        System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !IsAllowed(type))
        {
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
        return type;
    }

    /// <summary>
    /// Arrays are checked by their element type. Generic types must come from
    /// System.Collections.Generic in the core library, and all their type arguments must pass too.
    /// Anything else must come from the game's own assembly, or be a primitive or string. For
    /// example, List&lt;int&gt;[] passes, but System.DateTime is rejected.
    /// </summary>
    static bool IsAllowed(System.Type type)
    {
        if (type.IsArray)
        {
            return IsAllowed(type.GetElementType());
        }

        if (type.IsGenericType)
        {
            if (type.Assembly != typeof(object).Assembly || type.Namespace != "System.Collections.Generic")
            {
                return false;
            }
            foreach (System.Type arg in type.GetGenericArguments())
            {
                if (!IsAllowed(arg))
                {
                    return false;
                }
            }
            return true;
        }

        return type.Assembly == typeof(GameSaveData).Assembly
            || type.IsPrimitive
            || type == typeof(string);
    }
}
