using UnityEngine;

/// <summary>
/// The "finalline" item: a line before the final line that kills every enemy entering it.
/// </summary>
public class GameKillLine : MonoBehaviour
{
    public void SetEnable(bool enable)
    {
        gameObject.SetActive(enable);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Emy")
        {
            other.SendMessage("Dead");
        }
    }
}
