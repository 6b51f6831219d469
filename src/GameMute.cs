/*
 * Mutes or unmutes all game audio through the global AudioListener volume, with a tk2d toggle
 * button showing the current state.
 */
using UnityEngine;

public class GameMute : MonoBehaviour {

    public tk2dUIToggleButton toggBtn;

	// Use this for initialization
	void Start () {
        // Any listener volume above zero counts as sound on.
        if (AudioListener.volume > 0f)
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
            AudioListener.volume = 1;
            // Uses the AudioSource on this object, so the object needs one; unmuting plays it
            // again.
            audio.Play();
        }
        else
        {
            AudioListener.volume = 0;
        }
    }
}
