// Stand-in for the publisher's ad SDK (PluginManager): no ad is ever ready or shown; a test reports rewards and shown interstitials itself.
using System;
using StandIns;
using UnityEngine;

public class PluginManager
{
    private static PluginManager instance;
    private Action<string, int, bool> rewardCallback;
    private Action<bool> interstitialCallback;
    private bool adRemovedByIAP;

    static PluginManager()
    {
        FrameDriver.Resetting += delegate { instance = null; };
    }

    public static PluginManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PluginManager();
            }
            return instance;
        }
    }

    public event Action<AdType> OnAdsWillRemoveHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<string, int, bool> OnAdsRewardHandler;

    public InternalSDK internalSDk { get; } = new InternalSDK();

    public bool IsAdRemovedByIAP
    {
        get { return adRemovedByIAP; }
    }

    /// <summary>Calls back on a later frame with the network status.</summary>
    public void AddNetworkCheckCallBack(Action<string> callback)
    {
        FramePump.NextFrame(delegate
        {
            string status = Application.internetReachability == NetworkReachability.NotReachable ? "NotReachable" : "Reachable";
            Debug.Log("network check answered: " + status);
            if (callback != null)
            {
                callback(status);
            }
        });
    }

    /// <summary>No rewarded ad is ever ready: answers false; the callback is kept for ReportRewarded.</summary>
    public bool ShowRewardAdOrShowCrossIfRewardNotReady(Action<string, int, bool> callback)
    {
        rewardCallback = callback;
        return false;
    }

    /// <summary>Shows nothing and calls nothing: the callback is kept for ReportInterstitialShown.</summary>
    public void ShowInterstitialRewardAd(Action<bool> callback)
    {
        interstitialCallback = callback;
    }

    // ---- the stand-in's own controls, for tests ----

    public void SetAdRemovedByIAP(bool removed)
    {
        adRemovedByIAP = removed;
    }

    /// <summary>Reports the interstitial as shown (true) to the callback last handed in (once).</summary>
    public void ReportInterstitialShown()
    {
        Action<bool> callback = interstitialCallback;
        interstitialCallback = null;
        if (callback != null)
        {
            callback(true);
        }
    }

    /// <summary>Raises a (not skipped) reward to the callback last handed in (once) and to OnAdsRewardHandler.</summary>
    public void ReportRewarded(string placement, int amount)
    {
        Action<string, int, bool> callback = rewardCallback;
        rewardCallback = null;
        if (callback != null)
        {
            callback(placement, amount, false);
        }
        if (OnAdsRewardHandler != null)
        {
            OnAdsRewardHandler(placement, amount, false);
        }
    }
}

/// <summary>The SDK's own service object behind PluginManager.internalSDk.</summary>
public class InternalSDK
{
    /// <summary>Stand-in's own record: how many times rateUs was asked for.</summary>
    public int RateUsCount { get; private set; }

    public void rateUs()
    {
        RateUsCount++;
    }
}
