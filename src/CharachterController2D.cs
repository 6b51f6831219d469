using UnityEngine;

/// <summary>
/// Gravity, jumps and horizontal force on the "Player" clock. Moves the object's BoxCollider2D with
/// raycasts against PlatformMask (ground and enemies), keeping a skin gap so boxes never overlap.
/// </summary>
public class CharachterController2D : MonoBehaviour
{
    const float SkinWidth = 0.02f;
    const int RayCount = 4;

    [System.Serializable]
    public class ControllerState
    {
        public bool IsCollidingBelow;
        public bool IsCollidingAbove;

        public bool IsGroinded { get { return IsCollidingBelow; } }

        public void Reset()
        {
            IsCollidingBelow = IsCollidingAbove = false;
        }
    }

    [System.Serializable]
    public class ControllerParameters
    {
        public int MaxJumpCount = 1;
        // Held jump button: lower gravity while rising.
        public bool Holdjump;
        public float JumpMagnitude = 12f;
        public float Gravity = -25f;
        public float HoldGravityScale = 0.5f;
    }

    public ControllerParameters Parameters = new ControllerParameters();
    public LayerMask PlatformMask;

    ControllerState _state = new ControllerState();
    Vector2 _velocity;

    public ControllerState State { get { return _state; } }
    public Vector2 Velocity { get { return _velocity; } }
    public GameObject StandingOn { get; private set; }
    public GameObject HitHead { get; private set; }
    // Jumps since the last landing.
    public int NowJumpCount { get; private set; }

    public bool CanJump { get { return NowJumpCount < Parameters.MaxJumpCount; } }

    public void Jump()
    {
        NowJumpCount++;
        _velocity.y = Parameters.JumpMagnitude;
    }

    /// <summary>
    /// Bounce off a stomped enemy; it counts as the first jump.
    /// </summary>
    public void BunceJump()
    {
        NowJumpCount = 1;
        _velocity.y = Parameters.JumpMagnitude;
    }

    public void ReleaseJump()
    {
        if (_velocity.y > 0)
            _velocity.y *= 0.5f;
    }

    public void SetHorizontaForce(float x)
    {
        _velocity.x = x;
    }

    public void Reset()
    {
        _velocity = Vector2.zero;
        _state.Reset();
        StandingOn = null;
        HitHead = null;
        NowJumpCount = 0;
    }

    void LateUpdate()
    {
        float deltaTime = arcGamePlayTimeMgr.GetDeltaTime("Player");
        if (deltaTime <= 0)
            return;

        float gravity = Parameters.Gravity;
        if (Parameters.Holdjump && _velocity.y > 0)
            gravity *= Parameters.HoldGravityScale;
        _velocity.y += gravity * deltaTime;

        _state.Reset();
        StandingOn = null;
        HitHead = null;

        BoxCollider2D box = GetComponent<BoxCollider2D>();
        Vector3 pos = transform.position;
        Vector2 center = new Vector2(pos.x + box.center.x, pos.y + box.center.y);
        Vector2 half = new Vector2(box.size.x / 2f - SkinWidth, box.size.y / 2f - SkinWidth);
        GameObject hitObj;

        // Horizontal first, then vertical from the box already moved by dx.
        float dx = _velocity.x * deltaTime;
        if (dx != 0)
        {
            float dir = Mathf.Sign(dx);
            dx = Cast(new Vector2(center.x + dir * half.x, center.y - half.y), new Vector2(0, 2 * half.y), new Vector2(dir, 0), dx, out hitObj);
            if (hitObj != null)
                _velocity.x = 0;
        }

        float dy = _velocity.y * deltaTime;
        float diry = dy > 0 ? 1f : -1f;
        dy = Cast(new Vector2(center.x + dx - half.x, center.y + diry * half.y), new Vector2(2 * half.x, 0), new Vector2(0, diry), dy, out hitObj);
        if (hitObj != null)
        {
            _velocity.y = 0;
            if (diry < 0)
            {
                _state.IsCollidingBelow = true;
                StandingOn = hitObj;
                NowJumpCount = 0;
            }
            else
            {
                _state.IsCollidingAbove = true;
                HitHead = hitObj;
            }
        }

        transform.position = new Vector3(pos.x + dx, pos.y + dy, pos.z);
    }

    /// <summary>
    /// Casts RayCount rays from the box edge (inset by the skin) along 'span', for a move of 'move'.
    /// Returns the move, cut to stop one skin short of the nearest box hit (hitObj, null for none).
    /// </summary>
    float Cast(Vector2 from, Vector2 span, Vector2 direction, float move, out GameObject hitObj)
    {
        hitObj = null;
        float dist = Mathf.Abs(move) + 2 * SkinWidth;
        for (int i = 0; i < RayCount; i++)
        {
            float t = i / (float)(RayCount - 1);
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(from.x + span.x * t, from.y + span.y * t), direction, dist, PlatformMask);
            if (hit && hit.distance <= dist)
            {
                dist = hit.distance;
                hitObj = hit.collider.gameObject;
            }
        }
        return hitObj == null ? move : (dist - 2 * SkinWidth) * (direction.x + direction.y);
    }
}
