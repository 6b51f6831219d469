/*
 * Keeps one ad manager across scenes: Awake keeps the first instance and destroys later copies.
 * Update advances GameData's ad timer every frame. PlayAD shows a Unity Ads video and forwards its
 * result through UnityAdsSetting's event. IsADAvailable needs both GameData's cooldown and the ad
 * network to be ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

/// <summary>
/// Kept across scenes. Rewarded video ads through Unity Ads; drives GameData's ad cooldown.
/// </summary>
public class GameADMgr : MonoBehaviour
{
    public static GameADMgr Instance;

    // Events of the ad networks. Only Unity Ads is played; the others are declared for their listeners.
#pragma warning disable 0067
    public static class VungleSetting
    {
        public static event Action<bool, int, int> onVungleViewEvent;
        public static event Action onVungleAdStartEvent;
        public static event Action onVungleAdEndEvent;
    }

    public static class HeyzapSetting
    {
        public static event Action onHeyZapAdCompleteEvent;
        public static event Action onHeyZapAdHideEvent;
    }

    public static class AdColonySetting
    {
        public static event Action<bool> onAdColonyVideoFinished;
        public static event Action<bool, string, int> onAdColonyV4VCResult;
    }

#pragma warning restore 0067

    public static class UnityAdsSetting
    {
        public static event Action<ShowResult> onUnityAdsShowResult;

        public static void RaiseShowResult(ShowResult result)
        {
            // With no listeners the result is dropped.
            if (onUnityAdsShowResult != null)
                onUnityAdsShowResult(result);
        }
    }

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Update()
    {
        GameData.Instance.UpdateADTime();
    }

    public bool IsADAvailable()
    {
        return GameData.Instance.IsCanSeeAD() && Advertisement.IsReady();
    }

    public void PlayAD()
    {
        ShowOptions options = new ShowOptions();
        // Every result, whether finished, skipped or failed, is forwarded, so listeners must check
        // which one they got.
        options.resultCallback = result => UnityAdsSetting.RaiseShowResult(result);
        Advertisement.Show(null, options);
    }
}
