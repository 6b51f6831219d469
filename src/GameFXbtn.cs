/*
 * Links the effects toggle to GameSoundMgr. Start shows the toggle on when FX volume is above
 * zero, and each toggle sets the volume to 1 or 0.
 */
using UnityEngine;

public class GameFXbtn : MonoBehaviour {

    public tk2dUIToggleButton toggBtn;
	// Use this for initialization
	void Start () {

        // Any volume above zero counts as on.
        float vol = GameSoundMgr.Instance.FXVol;
        if (vol > 0)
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
        if( togglebtn.IsOn)
        {
            GameSoundMgr.Instance.SetFXVol(1);
        }
        else
        {
            GameSoundMgr.Instance.SetFXVol(0);

        }        
        
    }
}
