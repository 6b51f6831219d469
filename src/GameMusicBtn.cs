/*
 * Keeps a tk2d toggle button in step with the background music setting held by GameSoundMgr. On
 * start the toggle shows whether music volume is above zero, and each toggle change sets that
 * volume and starts or stops the music.
 */
using UnityEngine;

public class GameMusicBtn : MonoBehaviour {

    public tk2dUIToggleButton toggBtn;

	// Use this for initialization
	void Start () {

        // Any BGM volume above zero counts as music on, so a stored 0.5 still shows the toggle as
        // on.
        if (GameSoundMgr.Instance.BGMVol > 0f)
        {
            toggBtn.IsOn = !toggBtn.IsOn;
            toggBtn.IsOn = true;
        }
        else
        {
            toggBtn.IsOn = !toggBtn.IsOn;
            toggBtn.IsOn = false;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnMuteToggle(tk2dUIToggleButton togglebtn)
    {
        if (togglebtn.IsOn)
        {
            GameSoundMgr.Instance.SetBGMVol(1f);
            // -1 picks no new clip, so this resumes whichever title or game clip is already
            // loaded.
            GameSoundMgr.Instance.PlayBGM(-1);
        }
        else
        {
            GameSoundMgr.Instance.SetBGMVol(0f);
            GameSoundMgr.Instance.StopBGM();
        }
    }
}
