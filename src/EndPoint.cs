using UnityEngine;

/// <summary>
/// Left end of the field. An enemy marker reaching it blows up every enemy.
/// </summary>
public class EndPoint : MonoBehaviour
{
    public GameObject explosion;

    void Start()
    {
        explosion.SetActive(false);
    }

    /// <summary>
    /// Sent by GameShit.
    /// </summary>
    public void ExploAll()
    {
        explosion.SetActive(true);
        GamePool<GamePuPool>.Instance.KillAll();
    }

    public void Reset()
    {
        explosion.SetActive(false);
    }
}
