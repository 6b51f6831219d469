using UnityEngine;

/// <summary>
/// Reaching an "EndPoint" trigger ends the game. Deactivating the object makes it fire only once.
/// </summary>
public class GameShit : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "EndPoint")
        {
            other.SendMessage("ExploAll");

            GameData.Instance.GameOver();
            gameObject.SetActive(false);
        }
    }
}
