using UnityEngine;

public class GameTkSpriteColorUpdate : MonoBehaviour {

    public tk2dSprite sprite;
    public Color color = new Color(1f,1f,1f,1);

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Reapplied every frame, so changes to color show at once and override other writes to the
        // sprite.
        sprite.color = color;
	}
}
