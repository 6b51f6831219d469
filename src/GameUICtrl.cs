using UnityEngine;

/// <summary>
/// The game-over panel of the game scene, with the Continue, Restart and Share buttons.
/// </summary>
public class GameUICtrl : MonoBehaviour
{
    public static GameUICtrl Instance;

    public GameObject panel;
    public GameObject continueBtn;
    public TextMesh shareText;
    public TextMesh coinText;

    // Kills of the run that ended, for Share.
    int kills;

    void Awake()
    {
        Instance = this;
        panel.SetActive(false);
    }

    /// <summary>
    /// Showing stores a new best kill count and fills in the texts.
    /// </summary>
    public void ShowGameOver(bool show)
    {
        panel.SetActive(show);
        if (!show)
            return;

        GameData data = GameData.Instance;
        kills = data.killcount;
        if (kills > data.gameSaveData.MaxCkillCount)
        {
            data.gameSaveData.MaxCkillCount = kills;
            data.Save();
        }
        shareText.text = GameTextData.Instance.GetText("sharephoto") + kills;
        coinText.text = GameTextData.Instance.GetText("getcoin") + GameUtility.KillGetCoin(kills);
        continueBtn.SetActive(data.currentContinue < data.maxContinue);
    }

    void Continue()
    {
        ShowGameOver(false);
        arcGamePlayTimeMgr.SetEnable("Emy", true);
        arcGamePlayTimeMgr.SetEnable("Player", true);
        arcGamePlayTimeMgr.SetEnable("Scene", true);
        GameData.Instance.Continue();
    }

    void Restart()
    {
        GameData.Instance.RestartGame();
    }

    void Share()
    {
        GameFB.Instance.TryPostScreen(kills);
    }
}
