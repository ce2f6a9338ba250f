// Stand-in for the IronSource ad network SDK, which can't be had here. It is not the SDK: it shows
// no ad and reaches no server. It keeps the state of one interstitial and one rewarded video,
// reports what the agent itself does, and leaves what the person or the network does next
// (click, reward, close, a no-fill) to whoever calls IronSourceEvents.
using System;
using UnityEngine;

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedVideo";
    public const string INTERSTITIAL = "interstitial";
}

public class IronSourceError
{
}

public class IronSourcePlacement
{
}

public class IronSource
{
    private bool interstitialReady;
    internal bool rewardedVideoAvailable;

    public static IronSource Agent { get; } = new IronSource();

    static bool Online
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    /// <summary>
    /// Starts afresh with the key; with REWARDED_VIDEO, a rewarded video loads at once.
    /// </summary>
    public void init(string appKey, params string[] adUnits)
    {
        Debug.Log("IronSource: init " + appKey + " for " + string.Join(", ", adUnits));
        interstitialReady = false;
        rewardedVideoAvailable = false;
        if (Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0)
        {
            LoadRewardedVideo();
        }
    }

    public void validateIntegration()
    {
        Debug.Log("IronSource: integration validated");
    }

    public void onApplicationPause(bool isPaused)
    {
        Debug.Log("IronSource: onApplicationPause " + isPaused);
    }

    public bool isInterstitialReady()
    {
        return interstitialReady;
    }

    public bool isRewardedVideoAvailable()
    {
        return rewardedVideoAvailable;
    }

    public void loadInterstitial()
    {
        interstitialReady = Online;
        if (interstitialReady)
        {
            Deliver(events => events.onInterstitialAdReady());
        }
        else
        {
            Deliver(events => events.onInterstitialAdLoadFailed(new IronSourceError()));
        }
    }

    public void showInterstitial()
    {
        if (interstitialReady)
        {
            interstitialReady = false;
            Deliver(events => { events.onInterstitialAdOpened(); events.onInterstitialAdShowSucceeded(); });
        }
        else
        {
            Deliver(events => events.onInterstitialAdShowFailed(new IronSourceError()));
        }
    }

    public void showRewardedVideo()
    {
        if (rewardedVideoAvailable)
        {
            rewardedVideoAvailable = false;
            Deliver(events => events.onRewardedVideoAdOpened());
        }
        else
        {
            Deliver(events => events.onRewardedVideoAdShowFailed(new IronSourceError()));
        }
    }

    internal void LoadRewardedVideo()
    {
        rewardedVideoAvailable = Online;
        Deliver(events => events.onRewardedVideoAvailabilityChanged(Online));
    }

    /// <summary>
    /// Callbacks reach the game only through a live IronSourceEvents; with none, they are dropped.
    /// </summary>
    static void Deliver(Action<IronSourceEvents> callback)
    {
        IronSourceEvents events = UnityEngine.Object.FindObjectOfType<IronSourceEvents>();
        if (events != null)
        {
            callback(events);
        }
    }
}

/// <summary>
/// Relays the network's callbacks to the subscribed handlers. The network side (the agent, or the
/// host playing the network or the person watching) calls one method a callback.
/// </summary>
public class IronSourceEvents : MonoBehaviour
{
    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    public void onInterstitialAdReady()
    {
        onInterstitialAdReadyEvent?.Invoke();
    }

    public void onInterstitialAdLoadFailed(IronSourceError error)
    {
        onInterstitialAdLoadFailedEvent?.Invoke(error);
    }

    public void onInterstitialAdShowSucceeded()
    {
        onInterstitialAdShowSucceededEvent?.Invoke();
    }

    public void onInterstitialAdShowFailed(IronSourceError error)
    {
        onInterstitialAdShowFailedEvent?.Invoke(error);
    }

    public void onInterstitialAdClicked()
    {
        onInterstitialAdClickedEvent?.Invoke();
    }

    public void onInterstitialAdOpened()
    {
        onInterstitialAdOpenedEvent?.Invoke();
    }

    public void onInterstitialAdClosed()
    {
        onInterstitialAdClosedEvent?.Invoke();
    }

    public void onRewardedVideoAdOpened()
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
    }

    /// <summary>
    /// Once a rewarded video has closed, the next one loads.
    /// </summary>
    public void onRewardedVideoAdClosed()
    {
        onRewardedVideoAdClosedEvent?.Invoke();
        IronSource.Agent.LoadRewardedVideo();
    }

    public void onRewardedVideoAvailabilityChanged(bool available)
    {
        IronSource.Agent.rewardedVideoAvailable = available;
        onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    }

    public void onRewardedVideoAdRewarded(IronSourcePlacement placement)
    {
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
    }

    public void onRewardedVideoAdShowFailed(IronSourceError error)
    {
        onRewardedVideoAdShowFailedEvent?.Invoke(error);
    }
}
