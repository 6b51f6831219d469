using UnityEngine;

public class GameSoundClip : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {

    }

    void Start()
    {
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
