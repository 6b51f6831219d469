/*
 * Drives the shop's preview character. Update plays the walk animation every frame it is grounded.
 * Jump plays the jump animation and calls the controller's Jump only when CanJump allows it.
 * CoinAD jumps and then calls ShowAD.
 */
using UnityEngine;

public class GameBuyPlayer : MonoBehaviour {

    CharachterController2D _controller;

    tk2dSpriteAnimator _tk2dSpriteAnimator;


	// Use this for initialization
	void Start () {
        _controller = GetComponent<CharachterController2D>();
        _tk2dSpriteAnimator = GetComponentInChildren<tk2dSpriteAnimator>();

    }
	
	// Update is called once per frame
	void Update () {
        if (_controller.State.IsGroinded)
        {
            _tk2dSpriteAnimator.Play("walk");
        }

    }



    void ShowAD()
    {

        

    }

    void Jump()
    {
        // Skipping this check would play the jump animation even when the controller refuses the
        // jump.
        if (_controller.CanJump)
        {
            _tk2dSpriteAnimator.Play("jump");
            _controller.Jump();
        }
    }

    void CoinAD()
    {
        Jump();
        ShowAD();
    }
}
