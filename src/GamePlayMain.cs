using UnityEngine;

public class GamePlayMain : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Id 1 selects the game clip. This needs GameSoundMgr.Instance to exist already.
        GameSoundMgr.Instance.PlayBGM(1);
        // Each run starts at 0 kills with all its continues.
        GameData.Instance.ResetGame();
        // The camera follows the player of this scene.
        Camera.main.GetComponent<GameCamera>().SetTarget(GameData.Instance.gamePlayer.transform);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
