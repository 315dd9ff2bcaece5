// Stand-in for the ironSource ads SDK's IronSourceEvents: the static events the game subscribes, raised by the IronSource stand-in.
using System;

// Events that no stand-in call raises (clicks, load failures) are only cleared on reset, which the compiler warns about.
#pragma warning disable CS0414

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    public static event Action onBannerAdLoadedEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static event Action onBannerAdClickedEvent;
    public static event Action onBannerAdScreenPresentedEvent;
    public static event Action onBannerAdScreenDismissedEvent;
    public static event Action onBannerAdLeftApplicationEvent;

    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;

    static IronSourceEvents()
    {
        UnityEngine.Host.onReset += () =>
        {
            onRewardedVideoAdOpenedEvent = null;
            onRewardedVideoAdClosedEvent = null;
            onRewardedVideoAvailabilityChangedEvent = null;
            onRewardedVideoAdStartedEvent = null;
            onRewardedVideoAdEndedEvent = null;
            onRewardedVideoAdRewardedEvent = null;
            onRewardedVideoAdShowFailedEvent = null;
            onBannerAdLoadedEvent = null;
            onBannerAdLoadFailedEvent = null;
            onBannerAdClickedEvent = null;
            onBannerAdScreenPresentedEvent = null;
            onBannerAdScreenDismissedEvent = null;
            onBannerAdLeftApplicationEvent = null;
            onInterstitialAdReadyEvent = null;
            onInterstitialAdLoadFailedEvent = null;
            onInterstitialAdShowSucceededEvent = null;
            onInterstitialAdShowFailedEvent = null;
            onInterstitialAdClickedEvent = null;
            onInterstitialAdOpenedEvent = null;
            onInterstitialAdClosedEvent = null;
        };
    }

    internal static void RaiseRewardedVideoAvailabilityChanged(bool available)
    {
        onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    }

    /// <summary>
    /// Raises the five events back to back within one call, opened first and closed last, whereas
    /// the SDK raises them as the ad plays and closes.
    /// </summary>
    internal static void RaiseRewardedVideoAdShown(IronSourcePlacement placement)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdStartedEvent?.Invoke();
        onRewardedVideoAdEndedEvent?.Invoke();
        // The placement passed in is empty, while the SDK's carries the reward's name and amount.
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void RaiseRewardedVideoAdShowFailed(IronSourceError error)
    {
        onRewardedVideoAdShowFailedEvent?.Invoke(error);
    }

    internal static void RaiseBannerAdLoaded()
    {
        onBannerAdLoadedEvent?.Invoke();
    }

    internal static void RaiseInterstitialAdReady()
    {
        onInterstitialAdReadyEvent?.Invoke();
    }

    /// <summary>
    /// Likewise, the interstitial's opened, show-succeeded and closed events fire back to back with
    /// no ad on screen.
    /// </summary>
    internal static void RaiseInterstitialAdShown()
    {
        onInterstitialAdOpenedEvent?.Invoke();
        onInterstitialAdShowSucceededEvent?.Invoke();
        onInterstitialAdClosedEvent?.Invoke();
    }

    internal static void RaiseInterstitialAdShowFailed(IronSourceError error)
    {
        onInterstitialAdShowFailedEvent?.Invoke(error);
    }
}
