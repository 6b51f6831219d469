using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named time channels ("Emy", "Player", "Scene") that can be paused one by one. The object is made
/// on first use and not kept across loads, so after a scene load every channel is on again.
/// </summary>
public class arcGamePlayTimeMgr : MonoBehaviour
{
    static arcGamePlayTimeMgr instance;

    Dictionary<string, bool> enableDict = new Dictionary<string, bool>();

    static arcGamePlayTimeMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("arcGamePlayTimeMgr").AddComponent<arcGamePlayTimeMgr>();
            }
            return instance;
        }
    }

    public static void SetEnable(string name, bool enable)
    {
        Instance.enableDict[name] = enable;
    }

    /// <summary>
    /// Time.deltaTime while the channel is on (an unknown channel is on), 0 while it is off.
    /// </summary>
    public static float GetDeltaTime(string name)
    {
        bool enable;
        if (Instance.enableDict.TryGetValue(name, out enable) && !enable)
            return 0f;
        return Time.deltaTime;
    }

    public static void BackupEnable(ref Dictionary<string, bool> backup)
    {
        if (backup == null)
            backup = new Dictionary<string, bool>();
        backup.Clear();
        foreach (KeyValuePair<string, bool> pair in Instance.enableDict)
        {
            backup[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// Channels missing from the backup were on when it was taken, so they are on again.
    /// </summary>
    public static void RestoreEnable(ref Dictionary<string, bool> backup)
    {
        Instance.enableDict.Clear();
        if (backup == null)
            return;
        foreach (KeyValuePair<string, bool> pair in backup)
        {
            Instance.enableDict[pair.Key] = pair.Value;
        }
    }
}
