/*
 * Drives the player character: horizontal movement, jumps from keys, touch or messages, and
 * killing "Emy"-tagged objects by stomping on them or hitting them from below. Start reads the
 * owned items from GameData and turns on the shield, double jump, kill line and head kill; in the
 * "game" scene each of these is first consumed. Each frame Update advances the animators with the
 * player's own delta time, reads input into one-frame jump flags and hands the movement to
 * CharachterController2D. Hurt lets the shield absorb a hit; otherwise Dead stops the player until
 * Alive and then AliveFinish turn it back on.
 */
using UnityEngine;

public class GamePlayer : MonoBehaviour
{
    /// <summary>
    /// Target horizontal speed in units per second; the normalized input of -1, 0 or 1 is
    /// multiplied by it.
    /// </summary>
    public float MaxSpeed = 8;
    /// <summary>
    /// Blend rate toward the target speed while grounded; it is multiplied by delta time to give
    /// the Lerp factor.
    /// </summary>
    public float SpeedAccelerationOnGround = 10f;
    public float SpeedAccelerationInAir = 5f;

	private bool _isFacingRight;
	private CharachterController2D _controller;
	private float _normalizedHorizontalSpeed;
    /// <summary>
    /// When true, letting go of jump in mid-air calls ReleaseJump on the controller.
    /// </summary>
    public bool CanReleaseJump;
    /// <summary>
    /// Set by CheckEqu; only when it is true does hitting an enemy with the head kill it.
    /// </summary>
    public bool CanHeadKill;

    private BoxCollider2D _boxCollider2D;
    public Animator AnimatorPlayer;
    public Animator AnimatorHeadKill;

    private tk2dSpriteAnimator _tk2dSpriteAnimator;

    /// <summary>
    /// Gates keyboard, touch and Jump button input; jumps requested through tryJump or JumpBegin
    /// still go through.
    /// </summary>
    public bool CanHandleInput = true;

    /// <summary>
    /// While true, Update returns at once, so no movement, animation or kill checks run.
    /// </summary>
    bool IsDead;

    private GameShield _shield;

    public GameObject keadkillObj;

    public GameKillLine killline;

    public GameObject wingObj;

    public Animator wingAnim;

    /// <summary>
    /// Touch area for jumping: only a touch whose camera ray hits this 3D collider counts as a jump
    /// press or release.
    /// </summary>
    public BoxCollider _boxColliderJump;

    private bool pushjump=false;
    private bool releasejump=false;

    /// <summary>
    /// Set by tryJump. Unlike the push and release flags it stays set until a jump is actually
    /// made.
    /// </summary>
    private bool msgjump = false;

	public AudioClip JumpAudioClip;
	public AudioClip DeadAudioClip;
	public AudioClip HeadAudioClip;
	public AudioClip ShieldAudioClip;
	public AudioClip TreadAudioClip;
	
	public void Start()
	{
        IsDead = false;
		_controller = GetComponent<CharachterController2D>();
        _boxCollider2D = GetComponent<BoxCollider2D>();
        _tk2dSpriteAnimator = GetComponentInChildren<tk2dSpriteAnimator>();
        _shield = GetComponentInChildren<GameShield>();

        _isFacingRight = IsFacingRight();

        IsDead = false;
        AnimatorPlayer.SetBool("Dead", false);
        _boxCollider2D.enabled = true;
        _tk2dSpriteAnimator.Play("walk");

        // Items are consumed only in the "game" scene; in other scenes owned items are just shown
        // as equipped.
        if (Application.loadedLevelName == "game")
        {
            CheckEqu(true);
        }
        else
        {
            CheckEqu(false);
        }
	}

    /// <summary>
    /// For each owned item, use=true spends one through UseItem and turns the item on only if that
    /// returns true; use=false turns it on without spending. Items not owned are always turned off.
    /// </summary>
    private void CheckEqu(bool use)
    {
        if (GameData.Instance.hasShield)
        {
            bool isuse = true;
            if(use)
                isuse = GameData.Instance.UseItem("shield");
            _shield.ShieldEnable(isuse);
        }
        else
        {
            _shield.ShieldEnable(false);
        }

        if (GameData.Instance.hasDoubleJump)
        {
            bool isuse = true;
            if (use)
                isuse = GameData.Instance.UseItem("doublejump");
            if (isuse)
            {
                // Allowing two jumps is what makes the double jump; the wings are shown only while
                // it is active.
                _controller.Parameters.MaxJumpCount = 2;
            }
            else
            {
                _controller.Parameters.MaxJumpCount = 1;
            }
            wingObj.SetActive(isuse);
        }
        else
        {
            _controller.Parameters.MaxJumpCount = 1;
            wingObj.SetActive(false);
        }

        if (GameData.Instance.hasKillRay)
        {
            bool isuse = true;
            if (use)
                isuse = GameData.Instance.UseItem("finalline");
            killline.SetEnable(isuse);
        }
        else
        {
            killline.SetEnable(false);
        }

        if (GameData.Instance.hasHeadKill)
        {
            bool isuse = true;
            if (use)
                isuse = GameData.Instance.UseItem("headkill");
            if (isuse)
            {
                keadkillObj.SetActive(true);
                CanHeadKill = true;
            }
            else
            {
                keadkillObj.SetActive(false);
                CanHeadKill = false;
            }
        }
        else
        {
            keadkillObj.SetActive(false);
            CanHeadKill = false;
        }
    }

    public void Update()
    {
        if (IsDead)
            return;
        // Delta time comes from the "Player" channel of arcGamePlayTimeMgr instead of
        // Time.deltaTime, and the sprite and wing animators are stepped by hand with it.
        var deltaTime = arcGamePlayTimeMgr.GetDeltaTime("Player");
        _tk2dSpriteAnimator.UpdateAnimation(deltaTime);

        wingAnim.Update(deltaTime);

        HandleInput();

		var movementFactor = _controller.State.IsGroinded ? SpeedAccelerationOnGround : SpeedAccelerationInAir;
		// Example: velocity 0, target 1×8, delta 0.02 on the ground gives Lerp(0, 8, 0.2) = 1.6;
		// in the air the factor is 0.1, giving 0.8.
		_controller.SetHorizontaForce(Mathf.Lerp(_controller.Velocity.x, _normalizedHorizontalSpeed * MaxSpeed, deltaTime*movementFactor));

        // Stomp: landing on an "Emy" object kills it and bounces the player up. The star effect
        // sits 0.01 nearer the camera on z so it draws in front.
        if (_controller.State.IsCollidingBelow && _controller.StandingOn != null && _controller.StandingOn.tag == "Emy")
        {
            _controller.StandingOn.SendMessage("Dead");
            _controller.BunceJump();
            _tk2dSpriteAnimator.Play("bjump");

            GameSoundMgr.Instance.PlayFX(TreadAudioClip);

            GameObject effobj = GamePool<GameEffectPool>.Instance.GetObj("stareff");
            // The effect is skipped when the pool returns null.
            if (effobj != null)
            {
                effobj.transform.position = new Vector3(_controller.StandingOn.transform.position.x, _controller.StandingOn.transform.position.y, _controller.StandingOn.transform.position.z - 0.01f);
            }
        }
        
        // Hitting an enemy from below kills it only with head kill on, and unlike a stomp it gives
        // no bounce.
        if (_controller.State.IsCollidingAbove && _controller.HitHead != null && CanHeadKill && _controller.HitHead.tag == "Emy")
        {
            _controller.HitHead.SendMessage("Dead");

            GameSoundMgr.Instance.PlayFX(HeadAudioClip);

            GameObject effobj = GamePool<GameEffectPool>.Instance.GetObj("stareff");
            if (effobj != null)
            {
                effobj.transform.position = new Vector3(_controller.HitHead.transform.position.x, _controller.HitHead.transform.position.y, _controller.HitHead.transform.position.z - 0.01f);
            }
        }

       
    }

	public void EnableHandleInput(bool enable)
	{
		CanHandleInput = enable;
	}

    /// <summary>
    /// Message versions of a jump press and release; the flags they set are used and cleared on the
    /// next HandleInput.
    /// </summary>
    void JumpBegin()
    {
        pushjump = true;
        _controller.Parameters.Holdjump = true;
    }

    void JumpEnd()
    {
        releasejump = true;
        _controller.Parameters.Holdjump = false;
    }
		
	protected virtual void HandleInput()
	{
        // Right wins when both arrows are held.
        if (Input.GetKey(KeyCode.RightArrow) && CanHandleInput)
        {
            _normalizedHorizontalSpeed = 1;
            if (!_isFacingRight) Flip();
        }
        else if (Input.GetKey(KeyCode.LeftArrow) && CanHandleInput)
        {
            _normalizedHorizontalSpeed = -1;
            if (_isFacingRight) Flip();
        }
        else
            _normalizedHorizontalSpeed = 0;

        if (Input.touchCount > 0 && CanHandleInput)
        {
            // Only the first touch is read. Began presses jump, Ended or Canceled releases it, and
            // Moved or Stationary change nothing.
            Touch touch = Input.GetTouch(0);
            Vector2 touchPos = touch.position;
            Ray ray = Camera.main.ScreenPointToRay(touchPos);
            RaycastHit hit;
            if (_boxColliderJump.Raycast(ray, out hit, 100000000f))
            {
                if (touch.phase == TouchPhase.Began)
                {
                    pushjump = true;
                    _controller.Parameters.Holdjump = true;
                }
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    releasejump = true;
                    _controller.Parameters.Holdjump = false;
                }
            }
        }

        if (Input.GetButtonDown("Jump") && CanHandleInput)
        {
            pushjump = true;
            _controller.Parameters.Holdjump = true;
        }
        if (Input.GetButtonUp("Jump") && CanHandleInput)
        {
            releasejump = true;
            _controller.Parameters.Holdjump = false;
        }

		// The walk animation is set again every grounded frame; a jump later in this call replaces
		// it with "jump".
		if (_controller.State.IsGroinded)
		{
            _tk2dSpriteAnimator.Play("walk");
            AnimatorHeadKill.Play("headkillidle");
		}

        // A press made while CanJump is false is dropped, because pushjump is cleared at the end
        // of this call.
        if (_controller.CanJump)
        {
            if (pushjump || msgjump)
            {
                msgjump = false;
                _tk2dSpriteAnimator.Play("jump");
                AnimatorHeadKill.Play("headkilljump");
                // The count is read before Jump() runs; when it is nonzero the wing flap restarts
                // from frame 0.
                if (_controller.NowJumpCount > 0)
                {
                    wingAnim.Play("wingon", 0, 0f);
                }

                GameSoundMgr.Instance.PlayFX(JumpAudioClip);
                _controller.Jump();        
            }
        }
		
		// An early release only cuts a jump short while airborne.
		if(!_controller.State.IsGroinded && releasejump && CanReleaseJump)
			_controller.ReleaseJump();

        // The push and release flags are one-frame edges: cleared once this call has used them, so
        // a JumpBegin or JumpEnd messaged between frames takes effect in the next call.
        pushjump = false;
        releasejump = false;
	}
	
	private bool IsFacingRight()
	{
        // Exact compare: the player faces right only when the y rotation is exactly 0.
        return transform.localRotation.eulerAngles.y == 0;
	}
	
	/// <summary>
	/// Sets the y rotation to 180 when facing right, otherwise to 0, then reads the facing back
	/// from the transform.
	/// </summary>
	private void Flip()
	{
        Quaternion newrot = Quaternion.identity;
        float angley = 0;
        if (_isFacingRight)
            angley = 180;
        newrot.eulerAngles = new Vector3(transform.localRotation.x, angley, transform.localRotation.z);
        transform.localRotation = newrot;
        _isFacingRight = IsFacingRight();
	}

    /// <summary>
    /// Turning off the controller and collider stops movement and further hits; GameData.GameOver
    /// is told at once.
    /// </summary>
    public void Dead()
    {
        _controller.enabled = false;
        _boxCollider2D.enabled = false;

        IsDead = true;
        AnimatorPlayer.SetBool("Dead", true);
        _tk2dSpriteAnimator.Play("dead");


        GameSoundMgr.Instance.PlayFX(DeadAudioClip);

        GameData.Instance.GameOver();
    }

    /// <summary>
    /// Restores the live animations only; the controller and collider stay off until AliveFinish
    /// runs.
    /// </summary>
    public void Alive()
    {
        IsDead = false;
        AnimatorPlayer.SetBool("Dead", false);
        AnimatorPlayer.Play("playeralive");
        _tk2dSpriteAnimator.Play("walk");
    }

    public void AliveFinish()
    {
        _controller.enabled = true;
        _boxCollider2D.enabled = true;
        // Clears the controller's state left over from before death.
        _controller.Reset();
    }

    /// <summary>
    /// A hit is absorbed only by a shield that is enabled and not broken; the sender then gets
    /// "Dead". Example: Life 1 absorbs the first hit (Life 0), and the next hit finds it broken and
    /// kills the player.
    /// </summary>
    public void Hurt(GameObject sender)
    {
        bool ishurt = false;
        if (_shield.isShieldEnable())
        {
            bool isbroken = _shield.IsBroken();
            if (!isbroken)
            {
                ishurt = true;
                _shield.Hurt();
                sender.SendMessage("Dead");

                GameSoundMgr.Instance.PlayFX(ShieldAudioClip);

                GameObject effobj = GamePool<GameEffectPool>.Instance.GetObj("stareff");
                if (effobj != null)
                {
                    effobj.transform.position = new Vector3(sender.transform.position.x, sender.transform.position.y, sender.transform.position.z - 0.01f);
                }
            }
        }
        if (!ishurt)
        {
            Dead();
        }
    }

    void tryJump()
    {
        // The request is kept only if a jump is possible at the moment of the message.
        if (_controller.CanJump)
        {
            msgjump = true;
        }
    }

    void UpdateDead()
    {
    }
}
