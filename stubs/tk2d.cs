// Stand-in for the 2D Toolkit (tk2d) components the game uses: they keep their state, nothing is drawn.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Color color = new Color(1, 1, 1, 1);
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public string CurrentClipName;
    public float ClipTime;

    public void Play(string name)
    {
        CurrentClipName = name;
        ClipTime = 0;
    }

    public void UpdateAnimation(float deltaTime) => ClipTime += deltaTime;
}

public class tk2dButton : MonoBehaviour
{
    public GameObject targetObject;
    public string messageName = string.Empty;

    // What a tap on the button does (the host calls it).
    public void SendTap()
    {
        if (enabled && gameObject.activeInHierarchy && targetObject != null && !string.IsNullOrEmpty(messageName))
            targetObject.SendMessage(messageName);
    }
}

public class tk2dUIToggleButton : MonoBehaviour
{
    public bool isOn;
    public GameObject sendMessageTarget;
    public string SendMessageOnToggleMethodName = string.Empty;

    public bool IsOn
    {
        get { return isOn; }
        set
        {
            if (isOn == value)
                return;
            isOn = value;
            if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnToggleMethodName))
                sendMessageTarget.SendMessage(SendMessageOnToggleMethodName, this);
        }
    }

    public void SendTap()
    {
        if (enabled && gameObject.activeInHierarchy)
            IsOn = !isOn;
    }
}

public class tk2dUIAudioManager : MonoBehaviour
{
    static tk2dUIAudioManager instance;

    public static tk2dUIAudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("tk2dUIAudioManager");
                go.AddComponent<AudioSource>();
                instance = go.AddComponent<tk2dUIAudioManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void Play(AudioClip clip)
    {
        if (clip != null)
            audio.PlayOneShot(clip);
    }
}
