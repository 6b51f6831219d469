/*
 * Opens and closes a settings panel by playing the animator states "settingon" and "settingoff",
 * with isopen keeping track of which one ran last so OpenOrClose knows which to play.
 */
using UnityEngine;

public class GameSoundSetting : MonoBehaviour {

    public Animator settingainm;

    /// <summary>
    /// Only OpenSetting and CloseSetting change this, so it follows the last animation played.
    /// </summary>
    private bool isopen = false;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OpenOrClose()
    {
        if (isopen)
        {
            CloseSetting();
        }
        else
        {
            OpenSetting();
        }
        
    }

    void OpenSetting()
    {
        settingainm.Play("settingon");
        isopen = true;
    }

    void CloseSetting()
    {
        settingainm.Play("settingoff");
        isopen = false;
    }

    void BGMOn()
    {

    }

    void BGMOff()
    {

    }

    void FXOn()
    {

    }

    void FXOff()
    {

    }
}
