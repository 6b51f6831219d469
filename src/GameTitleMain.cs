using UnityEngine;

public class GameTitleMain : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Id 0 selects the title clip. This needs GameSoundMgr.Instance to exist.
        GameSoundMgr.Instance.PlayBGM(0);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
