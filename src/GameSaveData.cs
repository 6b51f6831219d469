/*
 * Serializable save record holding up to 20 item slots, the best kill count and the coin count.
 * Numbers are stored in private fields only in the form given by GameUtility.Shuffle, and the
 * public properties convert on each get and set.
 */
using System;

[Serializable]
public class GameSaveData
{
    public string vername = "arc.traed" ;
    public int ver = 1;

    [Serializable]
    public class ItemData
    {

        /// <summary>
        /// Holds the shuffled value; read and write it only through count.
        /// </summary>
        private int _count;
        
        public bool buy = false;

        public int ID = -1;

        public string sku = string.Empty;

        public string DispleyName = string.Empty;

        public string desc = string.Empty;
        
        private int _lv = 1;

        public int count
        {
            get { return GameUtility.Unshuffle(_count); }
            set { _count = GameUtility.Shuffle(value); }
        }

        public int lv
        {
            get { return GameUtility.Unshuffle(_lv); }
            set { _lv = GameUtility.Shuffle(value); }
        }
    }

    /// <summary>
    /// The constructor fills all 20 slots, so no slot is null after construction.
    /// </summary>
    public ItemData[] items = new ItemData[20];

    public GameSaveData()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = new ItemData();
        }
    }

    private int _maxCkillCount;
    private int _coinCount;

    public int MaxCkillCount
    {
        get { return GameUtility.Unshuffle(_maxCkillCount); }
        set { _maxCkillCount = GameUtility.Shuffle(value); }
    }
    public int CoinCount
    {
        get { return GameUtility.Unshuffle(_coinCount); }
        set { _coinCount = GameUtility.Shuffle(value); }
    }
    
    
    /// <summary>
    /// Clears only coins and best kill count; item data stays as it is.
    /// </summary>
    public void Reset()
    {
        CoinCount = 0;
        MaxCkillCount = 0;
    }

}
