using UnityEngine;

/// <summary>
/// Pooled enemy that walks left on the "Emy" clock and hurts the player it touches.
/// </summary>
public class GameEmy : MonoBehaviour
{
    public float speed = 3f;

    void Update()
    {
        float deltaTime = arcGamePlayTimeMgr.GetDeltaTime("Emy");
        Vector3 pos = transform.position;
        transform.position = new Vector3(pos.x - speed * deltaTime, pos.y, pos.z);
    }

    /// <summary>
    /// Killed by the player or the kill line: counts one kill and goes back to the pool.
    /// </summary>
    public void Dead()
    {
        GameData.Instance.KillEmy();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Cleared by the end point: a star effect, no kill.
    /// </summary>
    public void DeadWithView()
    {
        GameObject effobj = GamePool<GameEffectPool>.Instance.GetObj("stareff");
        if (effobj != null)
        {
            effobj.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.01f);
        }
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            other.SendMessage("Hurt", gameObject);
        }
    }
}
