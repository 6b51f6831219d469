/*
 * Spawns pooled enemies at this object's position. While enabled, each Update asks CheckSwanBydist
 * whether the last enemy has moved far enough away along x. If so, Spawn chooses a name, takes
 * that object from the pool, and GetJumpHeight sets its height from the last enemy, the player's
 * jump and two height markers. RandDist rerolls the gap after each spawn.
 */
using UnityEngine;

public class Swaner : MonoBehaviour {

	public enum eDifficulty
	{
		DifficultyEasy,
		DifficultyNormal,
		DifficultyHard,
		DifficultyMax,

	}

	private float swantime;
	private float currentswantime;
	public string swanname;
	public bool uselastEmy;
	/// <summary>
	/// Gap along x needed between LastEmy and this spawner before the next spawn.
	/// </summary>
	private float currentSwanDist;
	private int randEmy;
	private int closeCount;

	public float swantiggerMaxTime = 1.0f;
	public float swantiggerMinTime = 1.5f;
	public float swantiggerMaxDist = 0.2f;
	public float swantiggerMinDist = 0.1f;
	public float swanClose = 0.2f;

	/// <summary>
	/// Both are compared with &lt;= against an integer from 0 to 99, so a value of 20 passes on 21
	/// of 100 rolls.
	/// </summary>
	public int downRate = 20;
	public int closeRate = 20;

	public CharachterController2D PlayerCC2d;
	public BoxCollider2D PlayerBC2D;

	private bool enableswan = true;

	private string[] emyname = {
		"Bat", 
		"Bee", 
		"EltFly",
		"Ghost", 
		"Mouse", 
		"Slam", 
		"Snake", 
		"Spider", 
		};

	public bool debug;
	public eDifficulty Difficulty;
	public float[] JumpValue = new float[3];

	GameObject LastEmy;
	GameObject newEmy;

	public Transform heightlimit;
	public Transform noGroundEmyLinit;

	void RandDist()
	{

		currentSwanDist = Random.Range(swantiggerMinDist, swantiggerMaxDist);
		// The int overload returns 0..99; a pass forces the gap to swanClose, which Spawn and
		// CalJumpVal then treat as close spacing.
		float randClose = Random.Range(0, 100);
		if(randClose <= closeRate){closeCount++;currentSwanDist = swanClose;}//easy to overlap

	}

	bool CheckSwanBydist()
	{
		// With no previous enemy to measure from (none yet, or it went back to the pool), a spawn
		// happens at once.
		if (LastEmy == null || !LastEmy.activeSelf) {
			RandDist ();
			return true;

		}

		float dist = Mathf.Abs (LastEmy.transform.position.x - gameObject.transform.position.x);

		if(dist > currentSwanDist){RandDist(); return true;}

		return false;
	}

	public void EnableSwan(bool enable)
	{
		enableswan = enable;
		LastEmy = null;
	}

	void Start () 
	{

		LastEmy = null;
		swantime = 0.0f;
		currentswantime = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (enableswan)
		{
			UpdateSwanDist ();
		}
	}

	void UpdateSwan()
	{
		// Time-based variant: "Emy" delta time accumulates and, on reaching swantime, the timer
		// resets, a new interval is drawn and one enemy spawns.
		float deltaTime = arcGamePlayTimeMgr.GetDeltaTime("Emy");

		currentswantime += deltaTime;

		if(currentswantime >= swantime)
		{
			currentswantime = 0.0f;
			swantime = Random.Range(swantiggerMinTime, swantiggerMaxTime);
			Spawn();
		}


	}

	void UpdateSwanDist()
	{

		if(CheckSwanBydist ())
		{
			Spawn();
		}
	}

	// swanin jump height
	float CalJumpVal()
	{
		int MaxKill = 100;
		// Example: 50 kills gives 0.5, which selects Normal and JumpValue[1]; past 70 kills Hard
		// is used.
		float diff = GameData.Instance.killcount/(float)MaxKill;
		eDifficulty level = eDifficulty.DifficultyEasy;

		if(diff <= 0.30f)
		{
			level = eDifficulty.DifficultyEasy;	
		}
		else if(diff <= 0.70f)
		{
			level = eDifficulty.DifficultyNormal;
		}
		else 
		{
			level = eDifficulty.DifficultyHard;
		}

		if (debug)
		{
			// Debug uses the inspector Difficulty instead, and falls back to JumpValue[0] for
			// close spacing or after more than one close roll, resetting that count.
			float val = JumpValue[(int)Difficulty];

			if(currentSwanDist <= swanClose){val = JumpValue[0];}
			else if(closeCount > 1){closeCount = 0;val = JumpValue[0];}

			return val;
		}

		return JumpValue [(int)level];
	}

	float GetJumpHeight(GameObject obj)
	{
		Vector3 gamePos = gameObject.transform.position ;
		
		//adjust current emy height
		if (LastEmy != null) 
		{
			BoxCollider2D bcEmy = LastEmy.GetComponent<BoxCollider2D>();
			
			gamePos = LastEmy.transform.position;
			// Lifts the new enemy to the top edge of LastEmy's collider, its center offset plus
			// half its size.
			gamePos.y = gamePos.y + bcEmy.center.y + bcEmy.size.y/2f;

			obj.transform.position = new Vector3(obj.transform.position.x, gamePos.y, obj.transform.position.z);
		}

		if(obj != null)
		{
			BoxCollider2D bc2D = obj.GetComponent<BoxCollider2D>();
			Vector3 releasePos = obj.transform.position;
			float objHalfH = bc2D.center.y + bc2D.size.y/2f;
			releasePos.y = releasePos.y - objHalfH;
			
			// The offset is a multiple of the player's full jump height, pushed downward on a
			// downRate roll.
			float height = CalJumpVal() * GameUtility.GetJumpHeight(PlayerCC2d.Parameters.JumpMagnitude, PlayerCC2d.Parameters.Gravity);
			
			int dir = 1;
			int randDir = Random.Range(0, 100); 
			if(randDir <= downRate)dir = -1;
			
			
			float moveHeight = releasePos.y + (height * dir);
			
			
			if(moveHeight <= heightlimit.position.y)
			{
				releasePos.y = moveHeight;
			}
			else
			{
				releasePos.y = heightlimit.position.y - bc2D.size.y * Random.Range(0.0f, 1.0f);
			}
			
			//make sure people can jump over enemy
			if(gameObject.transform.position.y > moveHeight ||
			   gameObject.transform.position.y + bc2D.size.y > moveHeight)
			{
				// When the target is below the spawner's height plus one collider height, the
				// enemy is instead placed from that height.
				releasePos.y = gameObject.transform.position.y + bc2D.size.y - objHalfH;
			}
			
			
			obj.transform.position = releasePos;
			
		}

		return 0;
	}

	void Spawn()
	{
		randEmy = 0;

		if(currentSwanDist <= swanClose)
		{
			// randEmy is 0 here, so close spacing picks one of the first four names.
			if(randEmy <= 3){randEmy = Random.Range(0, 4);}//close distace, but easy to be a long jump
			else{randEmy = Random.Range(randEmy + 1, emyname.Length);}
		}else
		{randEmy = Random.Range(0, emyname.Length);}

		if (LastEmy != null) 
		{
			if(LastEmy.transform.position.y > noGroundEmyLinit.position.y)
			{//because Bat, eltfly and spider is high, so no enough height to jump
				// Above noGroundEmyLinit the choice is also limited to the first four names.
				randEmy = Random.Range(0, 4);
			}
		}

		newEmy = GamePool<GamePuPool>.Instance.GetObj(emyname[randEmy]);

		if(newEmy)
		{
			//set swan made height
			newEmy.transform.position = gameObject.transform.position;
			
			GetJumpHeight(newEmy);

			// When uselastEmy is off, LastEmy stays null, so CheckSwanBydist reports a spawn on
			// every frame.
			if(uselastEmy){LastEmy = newEmy;}
		}
		else
		{
			Debug.Log("GamePuPool.Instance.GetObj fail");
		}

	}

	void OnGUI()
	{
	}
}
