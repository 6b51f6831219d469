using UnityEngine;

/// <summary>
/// camera follows a single transform
/// </summary>
public class GameCamera : MonoBehaviour
{
	private Transform target;
	public float trackSpeed = 25f;
	
	public void SetTarget( Transform t )
	{
		target = t;
        transform.position = new Vector3(t.position.x, t.position.y , transform.position.z);
	}
	
	
	void LateUpdate()
	{
		if( target )
		{
            // Each axis moves at a fixed speed toward the target, so it follows diagonally at up
            // to trackSpeed per axis.
            var x = IncrementTowards(transform.position.x, target.position.x, trackSpeed);
            var y = IncrementTowards(transform.position.y, target.position.y, trackSpeed);
            transform.position = new Vector3(x,y, transform.position.z);
		}
	}
	
	
	/// <summary>
	/// Moves n toward target by at most a·deltaTime per frame and never overshoots: n=0, target=1,
	/// a=25 at 0.1s would pass 1, so it returns 1.
	/// </summary>
	float IncrementTowards( float n, float target, float a )
	{
		if (n == target)
		{
			return n;
		}
		else
		{
			float dir = Mathf.Sign (target - n); // must n be increased or decreased to get closer to target
			n += a * Time.deltaTime * dir;
			return (dir == Mathf.Sign (target - n)) ? n : target; // if n has now passed target then return target, otherwise return n
		}
	}
}
