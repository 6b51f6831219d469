/*
 * When the first touch begins, maps its screen position to world space with the main camera. If
 * the collider found there on the mask layers is this object's own, it sends "tryJump" to player.
 */
using UnityEngine;

public class GameBuyTouchAD : MonoBehaviour {

    public GameObject player;

    public LayerMask mask;

// Use this for initialization
void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                Collider2D coll = Physics2D.OverlapPoint(new Vector2(worldPos.x, worldPos.y), mask);
                // Any other collider at that point, or none at all, ignores the touch.
                if (coll == collider2D)
                {
                    player.SendMessage("tryJump");

                }
            }
        }
    }
}
