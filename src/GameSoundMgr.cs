/*
 * Persistent sound manager singleton: one looping music source and a small fixed set of effect
 * sources, all made from one Resources prefab. Volumes load from PlayerPrefs keys "music" and "fx"
 * in Start, defaulting to 1, and each setter writes them back and saves at once. Scenes ask for
 * music by id and play effects through PlayFX, which drops the sound when every effect source is
 * busy.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSoundMgr : MonoBehaviour
{
    public static GameSoundMgr Instance;

    public string audiosurceprefabName;
    public GameObject bgmObj;
    public AudioClip titleBGMclip;
    public AudioClip gameBGMclip;

    public float FXVol = 1f;
    public float BGMVol = 1f;
    

    /// <summary>
    /// Number of effect sources made in Awake; GetSource and SetFXVol loop up to this count.
    /// </summary>
    public int maxfxsource = 2;

    public List<GameObject> pool = new List<GameObject>();
        
    void Awake()
	{
        // A second copy, such as one in a reloaded scene, destroys itself before any setup, so
        // only the first one keeps playing.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        DontDestroyOnLoad(gameObject);

        // The prefab must carry an AudioSource, since both the music source and each effect source
        // use it through .audio.
        GameObject prefab = (GameObject)Resources.Load(audiosurceprefabName);

        bgmObj = (GameObject)Instantiate(prefab);
        bgmObj.transform.parent = gameObject.transform;
        bgmObj.name = "bgmsource";
        bgmObj.audio.loop = true;

        for (int i = 0; i < maxfxsource; i++)
        {
            GameObject source = (GameObject)Instantiate(prefab);
            source.transform.parent = gameObject.transform;
            // Names get the suffix 0, 1, … from the pool count before each Add.
            source.name += pool.Count.ToString();
            pool.Add(source);
        }
	}
	
	// Use this for initialization
	void Start () {

        if (!PlayerPrefs.HasKey("music"))
        {
            PlayerPrefs.SetFloat("music", 1f);
        }
        BGMVol = PlayerPrefs.GetFloat("music");

        if (!PlayerPrefs.HasKey("fx"))
        {
            PlayerPrefs.SetFloat("fx", 1f);
        }

        FXVol = PlayerPrefs.GetFloat("fx");
        SetFXVol(FXVol);
        SetBGMVol(BGMVol);
	}
	
    /// <summary>
    /// id 0 picks the title clip and id 1 the game clip; any other id, such as -1, keeps the
    /// current clip. Music already playing is not restarted.
    /// </summary>
    public void PlayBGM(int id)
    {
        if (id == 0)
        {
            if (titleBGMclip != null)
            {
                if (bgmObj.audio.clip != titleBGMclip)
                {
                    bgmObj.audio.clip = titleBGMclip;
                }
            }
        }
        else if (id == 1)
        {
            if (gameBGMclip != null)
            {
                if (bgmObj.audio.clip != gameBGMclip)
                {
                    bgmObj.audio.clip = gameBGMclip;
                }
            }
        }

        if (bgmObj.audio.clip != null && bgmObj.audio.isPlaying == false)
        {
            // With music volume 0 the clip is loaded but not started.
            if (BGMVol == 0f)
                return;
            bgmObj.audio.Play();
        }
    }

    public void StopBGM()
    {
        bgmObj.audio.Stop();
    }

    public void PauseBGM()
    {
        bgmObj.audio.Pause();
    }

    /// <summary>
    /// Returns the first idle effect source, or null when all are playing.
    /// </summary>
    AudioSource GetSource()
    {
        for (int i = 0; i < maxfxsource; i++)
        {
            if (pool[i].audio.isPlaying == false)
            {
                return pool[i].audio;
            }
        }
        return null;
    }

    /// <summary>
    /// Example: with maxfxsource 2, a third effect asked for while two are still playing is
    /// silently dropped.
    /// </summary>
    public void PlayFX(AudioClip ac)
    {
        if (FXVol == 0f)
            return;
        AudioSource source = GetSource();
        if (source != null)
        {
            source.PlayOneShot(ac);
        }
    }

    public void SetFXVol(float vol)
    {
        FXVol = vol;
        PlayerPrefs.SetFloat("fx", vol);
        for (int i = 0; i < maxfxsource; i++)
        {
            pool[i].audio.volume = vol;
        }
        PlayerPrefs.Save();
    }

    public void SetBGMVol(float vol)
    {
        BGMVol = vol;
        PlayerPrefs.SetFloat("music",vol);
        bgmObj.audio.volume = vol;
        PlayerPrefs.Save();
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
