/*
 * Handles the Escape key as a pause-and-confirm-exit prompt. The first press shows the yes/no menu
 * and freezes gameplay; OnYes quits, while OnNo or a second Escape hides the menu and restores
 * what was frozen.
 */
using UnityEngine;
using System.Collections.Generic;

public class main : MonoBehaviour 
{
    public GameObject menu;
    public Animator menuAnim;

    public GameObject gamePlayer;
    bool lastPlayerCanHandle;

    private Dictionary<string, bool> BackupEnableList = new Dictionary<string, bool>();
    bool block = false;

    public static System.Action onBeforeAskExitGame;
    public static System.Action<GameYesNoDialog.Result> onAskExitGameResult;

    void Start()
    {
        menu.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (block)
                OnNo();
            else
            {
                menu.SetActive(true);
                menuAnim.Play("yesno");
				// The enabled state of the time groups is saved before they are disabled, so OnNo
				// restores exactly what was on rather than turning everything back on.
				arcGamePlayTimeMgr.BackupEnable(ref BackupEnableList);
            
                arcGamePlayTimeMgr.SetEnable("Emy", false);
                arcGamePlayTimeMgr.SetEnable("Player", false);
				arcGamePlayTimeMgr.SetEnable("Scene", false);

                if (gamePlayer != null)
                {
                    GamePlayer gp = gamePlayer.GetComponent<GamePlayer>();
                    // The player's previous input flag is kept for OnNo.
                    lastPlayerCanHandle = gp.CanHandleInput;
                    gp.CanHandleInput = false;
                }
                // block marks the menu as open and routes the next Escape to OnNo.
                block = true;
            }
        }
    }

    public void OnYes()
    {
        menu.SetActive(false);
        Application.Quit();
    }

    public void OnNo()
    {
        menu.SetActive(false);
        block = false;
		arcGamePlayTimeMgr.RestoreEnable(ref BackupEnableList);

        if (gamePlayer != null)
        {
            GamePlayer gp = gamePlayer.GetComponent<GamePlayer>();
            gp.CanHandleInput = lastPlayerCanHandle;
        }
    }
}
