using UnityEngine;

/// <summary>
/// On the shield image: receives the Hurt and Broken messages of GameShield, which hides a broken
/// shield and keeps a hurt one shown.
/// </summary>
public class GameShieldImg : MonoBehaviour {

    public GameShield shield;

    void Hurt()
    {
        shield.CheckLife();
    }

    void Broken()
    {
        shield.CheckLife();
    }
}
