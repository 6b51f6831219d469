using UnityEngine;

/// <summary>
/// One-shot effect that hides itself after showtime seconds of Scene-group time, so it freezes when
/// the scene clock is paused.
/// </summary>
public class GameEffect : MonoBehaviour {


    float nowtime;

    public float showtime = 0.1f;

	// Use this for initialization
	void Start () {
	
	}

    void OnEnable()
    {
        // The timer restarts on each enable, so pooled effects can be reused.
        nowtime = 0;
    }

	// Update is called once per frame
	void Update () {

        float detlatime = arcGamePlayTimeMgr.GetDeltaTime("Scene");
        nowtime += detlatime;
        if (nowtime >= showtime)
        {
            gameObject.SetActive(false);
        }
	}
}
