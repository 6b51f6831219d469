using UnityEngine;

public class GamePlayMain : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Id 1 selects the game clip. This needs GameSoundMgr.Instance to exist already.
        GameSoundMgr.Instance.PlayBGM(1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
