// Stand-in for the ironSource ads SDK (IronSource, IronSourceAdUnits, banner size and position, IronSourcePlacement, IronSourceError): no ads are served; each call prints what it does.
using System;

public class IronSource
{
    public static IronSource Agent { get; private set; } = new IronSource();

    private bool rewardedVideoAvailable;
    private bool interstitialReady;

    static IronSource()
    {
        UnityEngine.Host.onReset += () => Agent = new IronSource();
    }

    private IronSource()
    {
    }

    public void init(string appKey, params string[] adUnits)
    {
        Console.WriteLine("ironSource: init with key " + appKey + " for " + string.Join(", ", adUnits));
        // Availability turns true at init as soon as the rewarded video unit is listed, where the
        // SDK waits for an ad to load.
        if (Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0 && !rewardedVideoAvailable)
        {
            rewardedVideoAvailable = true;
            IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(true);
        }
    }

    public void validateIntegration()
    {
        Console.WriteLine("ironSource: integration validated");
    }

    public void onApplicationPause(bool isPaused)
    {
        Console.WriteLine(isPaused ? "ironSource: paused" : "ironSource: resumed");
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        Console.WriteLine("ironSource: banner loaded (" + size + ", " + position + ")");
        IronSourceEvents.RaiseBannerAdLoaded();
    }

    public void hideBanner()
    {
        Console.WriteLine("ironSource: banner hidden");
    }

    public void loadInterstitial()
    {
        Console.WriteLine("ironSource: interstitial loaded");
        interstitialReady = true;
        IronSourceEvents.RaiseInterstitialAdReady();
    }

    public bool isInterstitialReady()
    {
        return interstitialReady;
    }

    public void showInterstitial(string placementName)
    {
        if (!interstitialReady)
        {
            Console.WriteLine("ironSource: interstitial " + placementName + " not shown, none ready");
            IronSourceEvents.RaiseInterstitialAdShowFailed(new IronSourceError("no interstitial ready"));
            return;
        }
        Console.WriteLine("ironSource: interstitial " + placementName + " shown");
        interstitialReady = false;
        IronSourceEvents.RaiseInterstitialAdShown();
    }

    public bool isRewardedVideoAvailable()
    {
        return rewardedVideoAvailable;
    }

    /// <summary>
    /// All rewarded-video events fire within this call and availability stays true; the SDK raises
    /// them over the time the ad plays.
    /// </summary>
    public void showRewardedVideo()
    {
        if (!rewardedVideoAvailable)
        {
            Console.WriteLine("ironSource: rewarded video not shown, none available");
            IronSourceEvents.RaiseRewardedVideoAdShowFailed(new IronSourceError("no rewarded video available"));
            return;
        }
        Console.WriteLine("ironSource: rewarded video shown, reward given");
        IronSourceEvents.RaiseRewardedVideoAdShown(new IronSourcePlacement());
    }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
    public const string BANNER = "banner";
}

public enum IronSourceBannerSize
{
    SMART_BANNER
}

public enum IronSourceBannerPosition
{
    BOTTOM
}

public class IronSourcePlacement
{
}

public class IronSourceError
{
    private readonly string description;

    internal IronSourceError(string description)
    {
        this.description = description;
    }

    public string getDescription()
    {
        return description;
    }
}
