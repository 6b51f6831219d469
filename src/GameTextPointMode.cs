/*
 * Switches the TextMesh font texture to point filtering; the texture belongs to the font, so every
 * text using that font changes with it.
 */
using UnityEngine;

public class GameTextPointMode : MonoBehaviour {

	// Use this for initialization
	void Start () {

        TextMesh tm = GetComponent<TextMesh>();
        tm.font.material.mainTexture.filterMode = FilterMode.Point;
	}
	
}
