/*
 * Connects the game to its outside services from one persistent object: ads, the in-app purchase
 * store, analytics, remote tuning values, leaderboards, achievements and social sharing. Awake
 * keeps a single instance alive across scene loads, starts the Facebook SDK, copies the Android
 * IDs into the active my* fields and starts store setup. Start then runs the ad SDK, subscribes
 * its callbacks, connects Tenjin, signs in to Google Play Games and logs in to PlayFab, whose
 * title data overwrites tuning values on GameManager, HatManager and this object. Rewarded ads
 * depend on the isContinue and isFreeGift flags being set before the ad is shown, because the
 * reward callback reads them and then clears both. Most report methods send one parameter
 * dictionary to Unity Analytics, to PlayFab when it is logged in, and to Facebook app events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using System;
using System.IO;
using System.Globalization;
using TwitterKit.Unity;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Networking;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Implements IStoreListener, so Unity IAP reports setup and purchases back to this object through
/// OnInitialized, OnInitializeFailed, ProcessPurchase and OnPurchaseFailed.
/// </summary>
public class SocialManager : MonoBehaviour, IStoreListener
{
    [Header("IAP details")]
    public string iosIAPID;
    public string androidIAPID;
    /// <summary>
    /// Active product ID used by every store call. Awake overwrites it with androidIAPID, so any
    /// value set in the inspector is replaced.
    /// </summary>
    public string myIAPID;

    [Header("Leaderboard and Achievements")]
    public string iosLeaderboard;
    public string androidLeaderboard;
    /// <summary>
    /// Active leaderboard ID for score reports. Awake sets it from androidLeaderboard.
    /// </summary>
    public string myLeaderboard;
    public string[] iosAchievements;
    public string[] androidAchievements;
    /// <summary>
    /// Active achievement IDs, ordered by tens of levels for checkAchievements. Awake sets this
    /// from androidAchievements.
    /// </summary>
    public string[] myAchievements;

    [Header("Ironsource Key")]
    public string androidISKey;
    public string iosISKey;
    /// <summary>
    /// Ad SDK key used by every IronSource init call. Awake assigns androidISKey before Start uses
    /// it.
    /// </summary>
    public string ironsourceKey;

    [Header("Tenjin Details")]
    public string tenjinKey;

    [Header("Playfab Details")]
    public string titleID = "2943";

    /// <summary>
    /// Records which reward the next completed rewarded video grants. YesToContinue and
    /// YesToFreeGift set exactly one of the two flags, and RewardedVideoAdRewardedEvent clears
    /// both.
    /// </summary>
    private bool isContinue;
    private bool isFreeGift;
    /// <summary>
    /// Written only by ProcessAuthentication. When it is false, showLeaderboard and
    /// viewAchievements ask for authentication again.
    /// </summary>
    private bool isAuthenticated;

    [Header("UI Objects")]
    public Image facebookButton;
    public Image twitterButton;
    public Image screenFade;
    /// <summary>
    /// Number of stars added when a free-gift ad completes; it is also sent with gift_reward
    /// events. Remote title data can replace the inspector value.
    /// </summary>
    public int giftPayout;
    /// <summary>
    /// Remote version number attached to the analytics events, so events can be split by
    /// configuration. It keeps its inspector value if the key is missing.
    /// </summary>
    public float versionNum;



    [Header("Calendar Reward")]
    public int day1_reward;
    public int day3_reward;
    public int day4_reward;


    /// <summary>
    /// Static, so the store handles outlive this component. IsInitialized treats the store as ready
    /// only when both are non-null.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Points to the first SocialManager that ran Awake. Any later copy destroys itself.
    /// </summary>
    public static SocialManager Instance { get; private set; }


    void Start()
    {
        // Runs after Awake, so ironsourceKey already holds the Android key. The rewarded,
        // interstitial and banner units are initialised together.
        IronSource.Agent.init(ironsourceKey, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);
        IronSource.Agent.validateIntegration();


        // Rewarded and banner callbacks are subscribed once here. Interstitial callbacks are
        // handled separately and follow OnEnable and OnDisable.
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

        IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
        IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
        IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
        IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
        IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
        IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;
        // Reads PlayerManager.instance.boughtAds, so that singleton must already exist when this
        // Start runs.
        showBannerAd();

        // Starts the attribution session. OnApplicationPause connects again each time the app
        // resumes.
        BaseTenjin instance = Tenjin.getInstance(tenjinKey);
        instance.Connect();

        initIAP();

        PlayGamesPlatform.Activate();
        // Authentication finishes asynchronously, and the result is delivered to
        // ProcessAuthentication.
        Social.localUser.Authenticate(ProcessAuthentication);

        // Needs the UI references resolved before social buttons or the fade overlay are touched.
        initMe();
        // Called last, because its callbacks write into GameManager, HatManager and PlayerManager.
        LoginToPlayfab();
    }

    /// <summary>
    /// Fills in any UI reference left empty in the inspector by looking up objects by name.
    /// GameObject.Find returns null for a name that is not in the scene, and GetComponent on that
    /// null would throw. Afterwards the fade overlay and both social buttons are hidden.
    /// </summary>
    public void initMe()
    {
        if (screenFade == null)
        {
            screenFade = GameObject.Find("ScreenFade").GetComponent<Image>();
        }

        if (facebookButton == null)
        {
            facebookButton = GameObject.Find("FBButton").GetComponent<Image>();
        }

        if (twitterButton == null)
        {
            twitterButton = GameObject.Find("TwitterButton").GetComponent<Image>();
        }


        // A zero-length DOFade sets alpha to 0 at once. Turning off raycastTarget stops the
        // invisible overlay from catching taps meant for the UI beneath it.
        screenFade.DOFade(0f, 0f);
        screenFade.raycastTarget = false;

        facebookButton.DOFade(0f, 0f);
        twitterButton.DOFade(0f, 0f);
    }

    /// <summary>
    /// Logs in with the device identifier as a custom ID and creates the account on first run, so
    /// one device keeps mapping to one PlayFab player.
    /// </summary>
    public void LoginToPlayfab()
    {
        PlayFabSettings.TitleId = titleID;
        var request = new LoginWithCustomIDRequest
        {
            CreateAccount = true,
            CustomId = SystemInfo.deviceUniqueIdentifier
        };
        // On success the title data is fetched next. In 2D mode checkLoginReward runs on every
        // path (login failure, data failure, data success), so the reward check waits for remote
        // values when it can and still runs offline.
        PlayFabClientAPI.LoginWithCustomID(request, loginResult =>
        {
            initPlayfabData();
        }, (error) =>
        {
            Debug.LogError(error.GenerateErrorReport());
            if (GameManager.instance.is2D)
            {
                PlayerManager.instance.checkLoginReward();
            }
        });
    }

    /// <summary>
    /// Applies optional remote tuning values. A key that is missing leaves the current value
    /// unchanged. Floats are parsed with the invariant culture, so "0.5" reads the same on devices
    /// that use a comma as the decimal separator. int.Parse uses the current culture. A value that
    /// cannot be parsed throws inside this callback, which stops the keys after it from being
    /// applied.
    /// </summary>
    private void initPlayfabData()
    {
        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), result =>
        {
            if (result.Data.ContainsKey("chance_of_star_appearing"))
            {
                // Example: title data "chance_of_star_appearing" = "0.25" sets chanceOfGoalStar to
                // 0.25f.
                GameManager.instance.chanceOfGoalStar = float.Parse(result.Data["chance_of_star_appearing"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("check_Buffer"))
            {
                GameManager.instance.checkBuffer = float.Parse(result.Data["check_Buffer"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("percent_level_complete_for_continuead"))
            {
                GameManager.instance.percentForContinue = float.Parse(result.Data["percent_level_complete_for_continuead"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("percent_level_complete_for_freegiftad"))
            {
                GameManager.instance.percentForFreeGift = float.Parse(result.Data["percent_level_complete_for_freegiftad"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("chance_of_freegiftad"))
            {
                GameManager.instance.chanceForFreeGift = float.Parse(result.Data["chance_of_freegiftad"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("min_level_for_freegiftad"))
            {
                // Integer keys must hold whole numbers. "3" parses, but "3.0" throws a
                // FormatException.
                GameManager.instance.minLevelForFreeGift = int.Parse(result.Data["min_level_for_freegiftad"]);
            }

            if (result.Data.ContainsKey("min_level_for_continuead"))
            {
                GameManager.instance.minLevelForContinue = int.Parse(result.Data["min_level_for_continuead"]);
            }

            if (result.Data.ContainsKey("min_fails_for_freegiftad"))
            {
                GameManager.instance.minNumberOfFailsForFreeGift = int.Parse(result.Data["min_fails_for_freegiftad"]);
            }

            if (result.Data.ContainsKey("level_interval_for_interstitial"))
            {
                GameManager.instance.levelIntervalForInterstitial = int.Parse(result.Data["level_interval_for_interstitial"]);
            }

            if (result.Data.ContainsKey("min_level_for_interstitial"))
            {
                GameManager.instance.minLevelToShowInterstitial = int.Parse(result.Data["min_level_for_interstitial"]);
            }

            if (result.Data.ContainsKey("seconds_to_show_interstitial"))
            {
                GameManager.instance.secondsToShowInterstitial = float.Parse(result.Data["seconds_to_show_interstitial"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("gift_payout"))
            {
                // Stored on this object rather than on GameManager, because
                // RewardedVideoAdRewardedEvent and reportRewardAccepted read it here.
                giftPayout = int.Parse(result.Data["gift_payout"]);
            }

            if (result.Data.ContainsKey("cost_per_hat"))
            {
                // Requires HatManager.instance to exist by the time title data arrives.
                HatManager.instance.costPerHat = int.Parse(result.Data["cost_per_hat"]);
            }

            if (result.Data.ContainsKey("version_number"))
            {
                versionNum = float.Parse(result.Data["version_number"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("day1_coin_reward"))
            {
                day1_reward = int.Parse(result.Data["day1_coin_reward"]);
            }

            if (result.Data.ContainsKey("day3_coin_reward"))
            {
                day3_reward = int.Parse(result.Data["day3_coin_reward"]);
            }

            if (result.Data.ContainsKey("day4_coin_reward"))
            {
                day4_reward = int.Parse(result.Data["day4_coin_reward"]);
            }

            // The speed and goal-distance values below are only assigned here. How GameManager
            // combines them is decided in GameManager.
            if (result.Data.ContainsKey("base_speed"))
            {
                GameManager.instance.baseSpeed = float.Parse(result.Data["base_speed"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("level_speed_increment"))
            {
                GameManager.instance.levelSpeedIncrement = float.Parse(result.Data["level_speed_increment"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("level_one_speed"))
            {
                GameManager.instance.levelOneSpeed = float.Parse(result.Data["level_one_speed"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("level_to_lower_speed_curve"))
            {
                GameManager.instance.levelToLowerSpeedCurve = float.Parse(result.Data["level_to_lower_speed_curve"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("lower_speed_curve_base"))
            {
                GameManager.instance.lowerSpeedCurveBase = float.Parse(result.Data["lower_speed_curve_base"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("base_Goal_Distance"))
            {
                GameManager.instance.baseGoalDistance = float.Parse(result.Data["base_Goal_Distance"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("current_Level_Offset"))
            {
                GameManager.instance.currentLevelOffset = float.Parse(result.Data["current_Level_Offset"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("random_Goal_Offset_noStar"))
            {
                GameManager.instance.randomGoalOffset_noStar = float.Parse(result.Data["random_Goal_Offset_noStar"], CultureInfo.InvariantCulture);
            }

            if (result.Data.ContainsKey("random_Goal_Offset_star"))
            {
                GameManager.instance.randomGoalOffset_star = float.Parse(result.Data["random_Goal_Offset_star"], CultureInfo.InvariantCulture);
            }

            // Runs after every key has been applied, so the login reward check sees the remote day
            // reward amounts.
            if (GameManager.instance.is2D)
            {
                PlayerManager.instance.checkLoginReward();
            }
        }, (error) =>
        {
            Debug.Log("error getting data:" + error.ErrorMessage);
            if (GameManager.instance.is2D)
            {
                PlayerManager.instance.checkLoginReward();
            }
        });
    }

    void Awake()
    {
        // Keeps the first instance. A later copy, for example one from reloading the scene that
        // holds it, removes its whole GameObject.
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            // Returning stops a duplicate from starting Facebook or the store a second time.
            return;
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }


        // FB.Init must run only once per process. When the SDK is already up, only the activation
        // event is logged.
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }


        // The Android IDs are copied in without any platform check, so every store, leaderboard
        // and ad call uses them.
        myLeaderboard = androidLeaderboard;
        myAchievements = androidAchievements;
        myIAPID = androidIAPID;
        ironsourceKey = androidISKey;

        // Registers a single non-consumable product. The result arrives later in OnInitialized or
        // OnInitializeFailed.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(myIAPID, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Passes pause and resume on to the ad SDK. On resume it also reconnects Tenjin, so each
    /// return to the app counts as a session.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);

        if (isPaused)
        {
        }
        else
        {
            BaseTenjin instance = Tenjin.getInstance(tenjinKey);
            instance.Connect();
        }
    }

    void RewardedVideoAdOpenedEvent()
    {
    }
    void RewardedVideoAdClosedEvent()
    {
    }

    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
    }
    void RewardedVideoAdStartedEvent() { }
    void RewardedVideoAdEndedEvent() { }
    /// <summary>
    /// Grants the reward picked earlier by YesToContinue or YesToFreeGift. If neither flag is set,
    /// nothing is granted.
    /// </summary>
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        if (isContinue)
        {
            UIManager.instance.hideContinue();
            // Reported before resetGame, so the percent completed sent describes the attempt that
            // failed.
            reportRewardAccepted(true);
            // The correct-tap count is saved before resetGame and restored after it, so the player
            // continues the same level from where they were. Example: level 12 with 5 correct taps
            // shows 7 on the counter.
            int currentCorrectTaps = GameManager.instance.currentCorrectTaps;
            GameManager.instance.resetGame();
            GameManager.instance.seenAContinue = true;
            GameManager.instance.currentCorrectTaps = currentCorrectTaps;
            AnimationManager.instance.updateCounterText(GameManager.instance.currentLevel - GameManager.instance.currentCorrectTaps);
        }
        else if (isFreeGift)
        {
            reportRewardAccepted(false);
            UIManager.instance.hideFreeGift();
            // Runs as a coroutine so the star count animates up by giftPayout.
            StartCoroutine(AnimationManager.instance.animateIncreasePlayerStar(giftPayout));
        }

        // Both flags are cleared every time, so a later ad cannot grant the same reward again.
        isContinue = false;
        isFreeGift = false;
    }

    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
    }

    /// <summary>
    /// Fades the overlay out over 0.1 seconds. raycastTarget is turned off only once the fade ends,
    /// so taps stay blocked until the overlay is gone.
    /// </summary>
    private void fadeOut()
    {
        screenFade.DOFade(0f, 0.1f).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            screenFade.raycastTarget = false;
        });
    }

    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {

    }

    void InterstitialAdShowSucceededEvent()
    {
    }

    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
    }

    void InterstitialAdClickedEvent()
    {

    }

    void InterstitialAdClosedEvent()
    {
        // Undoes the dimming and tap blocking that showInterstitialAd applied before the ad
        // opened.
        fadeOut();
    }

    void InterstitialAdReadyEvent()
    {

    }

    void InterstitialAdOpenedEvent()
    {

    }

    void BannerAdLoadedEvent()
    {
        print("DANA: banner loaded");
    }
    void BannerAdLoadFailedEvent(IronSourceError error)
    {
        print("DANA: banner error: " + error.getDescription());
    }
    void BannerAdClickedEvent() { }
    void BannerAdScreenPresentedEvent() { }
    void BannerAdScreenDismissedEvent() { }
    void BannerAdLeftApplicationEvent() { }

    /// <summary>
    /// True only after OnInitialized has stored both handles. Purchase and restore check this
    /// first.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Called back by Social.localUser.Authenticate. It records the latest result, whether that is
    /// success or failure.
    /// </summary>
    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("user logged in...");
            isAuthenticated = true;
        }
        else
        {
            Debug.Log("user cannot log in...");
            isAuthenticated = false;
        }
    }

    /// <summary>
    /// Same product setup as in Awake. buyIAP and restoreIAP also use it to try again when the
    /// store is not ready.
    /// </summary>
    void initIAP()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(myIAPID, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Stores the handles statically. Once both are set, IsInitialized returns true.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("unityIAP initialized");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("error init unity iap error=" + error);
    }

    /// <summary>
    /// Removes ads only when the purchased ID exactly matches myIAPID (ordinal, case-sensitive).
    /// Any other product is still marked Complete with no effect, so the store does not deliver it
    /// again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (String.Equals(e.purchasedProduct.definition.id, myIAPID, StringComparison.Ordinal))
        {
            PlayerManager.instance.adsRemoved();
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.Log("purchase failed....reason=" + r);
    }

    /// <summary>
    /// When the store is not ready, this press only restarts initialisation and buys nothing. The
    /// player has to press again after OnInitialized runs.
    /// </summary>
    public void buyIAP()
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(myIAPID);
            m_StoreController.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("IAP not initialized");
            initIAP();
        }
    }

    /// <summary>
    /// Restore is only offered on Apple platforms. Restored purchases come back through
    /// ProcessPurchase, which removes ads again.
    /// </summary>
    public void restoreIAP()
    {
        if (!IsInitialized())
        {
            Debug.Log("IAP not initialized");
            initIAP();
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Shows the rate prompt only when the current level is 6, 11 or 16 and the prompt counter is
    /// below 3. The counter goes up before the panel shows, so the cap counts every prompt that was
    /// opened.
    /// </summary>
    public void requestStoreReview()
    {
        if (PlayerManager.instance.shownRateMe < 3)
        {
            if (GameManager.instance.currentLevel == 6 || GameManager.instance.currentLevel == 11 || GameManager.instance.currentLevel == 16)
            {
                PlayerManager.instance.increaseShownRateMe();
                UIManager.instance.showRateMePanel();
            }
        }
    }

    public void androidRateMe()
    {
        // Uses the market: URI scheme, which opens the Play Store app instead of a browser.
        Application.OpenURL("market://details?id=com.sm.popTheLock");
    }

    /// <summary>
    /// Does nothing unless the social buttons are showing, so presses during or after
    /// hideSocialMedia are ignored.
    /// </summary>
    public void shareOnFacebook()
    {
        if (UIManager.instance.socialShowing)
        {
            Debug.Log("sharing fb");
            StartCoroutine(TakeSSAndShare(true));
        }
    }

    public void shareOnTwitter()
    {
        if (UIManager.instance.socialShowing)
        {
            Debug.Log("sharing twitter");
            StartCoroutine(TakeSSAndShare(false));
        }
    }

    /// <summary>
    /// Waits until the end of the frame, because ReadPixels needs the finished render. It then
    /// captures the full screen, saves it as a PNG in the temporary cache (overwriting the previous
    /// file with the same name) and destroys the texture to free its memory.
    /// </summary>
    IEnumerator TakeSSAndShare(bool isFacebook, TwitterSession session=null)
    {
        yield return new WaitForEndOfFrame();
        Texture2D ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        ss.Apply();
        string filePath = Path.Combine(Application.temporaryCachePath, "shared img.png");
        File.WriteAllBytes(filePath, ss.EncodeToPNG());
        Destroy(ss);

        string packageName;
        string className;
        if (isFacebook)
        {
            string appURL = "https://play.google.com/store/apps/details?id=com.sm.popTheLock";
            // The Facebook branch shares a store link with the current level in the text. The
            // screenshot file is not attached.
            FB.ShareLink(
            new Uri(appURL),
            "Pop the Lock",
            "I reached Level " + GameManager.instance.currentLevel + " in Pop the Lock!");
        }
        else if (NativeShare.FindTarget(out packageName, out className, "com.twitter.android", ".*[cC]omposer.*"))
        {
            new NativeShare()
                .AddFile(filePath, null)
                .SetSubject("Pop the Lock")
                .SetText("I reached Level " + GameManager.instance.currentLevel + " in Pop the Lock! #popthelock")
                .SetTarget(packageName, className)
                .Share();
        }
    }

    /// <summary>
    /// Twitter login success starts the same screenshot-and-share flow used by the Twitter button.
    /// </summary>
    public void LoginComplete(TwitterSession session)
    {
        StartCoroutine(TakeSSAndShare(false, session));
    }

    public void LoginFailure(ApiError error)
    {
        Debug.Log("error logging in to twitter...");
    }

    /// <summary>
    /// Sets socialShowing to false first, so share presses are ignored at once. The buttons also
    /// stop taking input while their fade runs.
    /// </summary>
    public void hideSocialMedia()
    {
        UIManager.instance.socialShowing = false;
        facebookButton.GetComponent<Button>().interactable = false;
        twitterButton.GetComponent<Button>().interactable = false;

        facebookButton.raycastTarget = false;
        twitterButton.raycastTarget = false;

        facebookButton.DOFade(0f, 0.1f).SetEase(Ease.OutExpo);
        twitterButton.DOFade(0f, 0.1f).SetEase(Ease.OutExpo);
    }

    /// <summary>
    /// Turns input and raycasts back on before the fade-in, so the buttons respond as soon as they
    /// begin to appear.
    /// </summary>
    public void showSocialMedia()
    {
        UIManager.instance.socialShowing = true;
        facebookButton.GetComponent<Button>().interactable = true;
        twitterButton.GetComponent<Button>().interactable = true;

        facebookButton.raycastTarget = true;
        twitterButton.raycastTarget = true;

        facebookButton.DOFade(1f, 0.1f).SetEase(Ease.OutExpo);
        twitterButton.DOFade(1f, 0.1f).SetEase(Ease.OutExpo);
    }

    /// <summary>
    /// Interstitial callbacks are tied to enable and disable, so a disabled or destroyed manager
    /// does not receive ad-closed events.
    /// </summary>
    void OnEnable()
    {
        //Add Event Handlers
        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable.
    /// </summary>
    void OnDisable()
    {
        IronSourceEvents.onInterstitialAdReadyEvent -= InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent -= InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent -= InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent -= InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent -= InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent -= InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;
    }

    public void OnNativeExceptionReceivedFromSDK(string message)
    {
        print("DANA2: " + message);
    }

    public void requestBannerAd()
    {
        if (PlayerManager.instance.boughtAds == false)
        {
        }
    }

    /// <summary>
    /// Preloads an interstitial for players who have not bought ad removal.
    /// </summary>
    public void requestInterstitialAd()
    {
        if (PlayerManager.instance.boughtAds == false)
        {
            IronSource.Agent.loadInterstitial();
        }
    }

    /// <summary>
    /// Initialises the rewarded video unit again so the SDK can try to fetch a new ad.
    /// </summary>
    public void requestRewardAd()
    {
        IronSource.Agent.init(ironsourceKey, IronSourceAdUnits.REWARDED_VIDEO);
    }

    /// <summary>
    /// Hides the banner whether or not ads were bought.
    /// </summary>
    public void stopBannerAd()
    {
        IronSource.Agent.hideBanner();
    }

    /// <summary>
    /// Loads a bottom smart banner unless ad removal was bought.
    /// </summary>
    public void showBannerAd()
    {
        if (PlayerManager.instance.boughtAds == false)
        {
            IronSource.Agent.loadBanner(IronSourceBannerSize.SMART_BANNER, IronSourceBannerPosition.BOTTOM);
        }
    }

    /// <summary>
    /// When no rewarded video is ready, it initialises the unit again instead of showing one. Any
    /// reward flag that was set stays set until the next reward callback.
    /// </summary>
    public void showRewardAd()
    {
        if (hasRewardAd())
        {
            IronSource.Agent.showRewardedVideo();
        } else {
        IronSource.Agent.init(ironsourceKey, IronSourceAdUnits.REWARDED_VIDEO);
        }
    }

    /// <summary>
    /// Dims the screen to 30% alpha and blocks taps, then shows the interstitial once the fade
    /// finishes. The placement name tells timer-triggered ads apart from others. When no ad is
    /// ready, it only loads one for next time.
    /// </summary>
    public void showInterstitialAd(bool isTimerAd=false)
    {
        if (PlayerManager.instance.boughtAds == false)
        {
            if (hasInterstitialAd())
            {
                screenFade.raycastTarget = true;
                if (isTimerAd == false)
                {
                    screenFade.DOFade(0.3f, 0.1f).SetEase(Ease.OutExpo).OnComplete(() =>
                    {
                        IronSource.Agent.showInterstitial("DefaultInterstitial");
                    });
                }
                else
                {
                    screenFade.DOFade(0.3f, 0.1f).SetEase(Ease.OutExpo).OnComplete(() =>
                    {
                        IronSource.Agent.showInterstitial("TimeSpentPlaying");
                    });
                }
            }
            else
            {
                IronSource.Agent.loadInterstitial();
            }
        }
    }

    public void reportGameModePlayed()
    {
        // Event name is "started" followed by the game mode name, and it goes only to Facebook.
        FB.LogAppEvent("started" + MenuManager.instance.currGameMode.ToString());
    }

    public void reportLevelStarted()
    {
        // The same dictionary goes to all three services. The PlayFab write happens only while
        // logged in and passes null callbacks, so a failed write goes unreported.
        string eventName = "level_start";
        var parameters = new Dictionary<string, object>() {
                { "level_started", GameManager.instance.currentLevel },
                { "player_coins", PlayerManager.instance.currStars },
                { "num_of_hats_bought", PlayerManager.instance.numOfHatsBought() },
                { "version_number", versionNum }
            };
        Analytics.CustomEvent(eventName, parameters);

        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFabClientAPI.WritePlayerEvent(new WriteClientPlayerEventRequest() { Body = parameters, EventName = eventName }, null, null, null, null);
        }

        FB.LogAppEvent(eventName, parameters: parameters);
    }

    public void reportDailyClaims()
    {
        string eventName = "daily_reward";
        // day_claimed sends PlayerManager.daysLoggedIn at the moment the claim is reported.
        var parameters = new Dictionary<string, object>() {
                { "current_level", GameManager.instance.currentLevel },
                { "player_coins", PlayerManager.instance.currStars },
                { "num_of_hats_bought", PlayerManager.instance.numOfHatsBought() },
                { "day_claimed", PlayerManager.instance.daysLoggedIn },
                { "version_number", versionNum }
            };
        Analytics.CustomEvent(eventName, parameters);

        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFabClientAPI.WritePlayerEvent(new WriteClientPlayerEventRequest() { Body = parameters, EventName = eventName }, null, null, null, null);
        }

        FB.LogAppEvent(eventName, parameters: parameters);
    }

    /// <summary>
    /// The parameter hides the isContinue field. The caller passes which reward was accepted, and
    /// the gift event adds gift_payout.
    /// </summary>
    public void reportRewardAccepted(bool isContinue)
    {
        string eventName = string.Empty;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        if (isContinue)
        {
            parameters = new Dictionary<string, object>() {
                { "current_level", GameManager.instance.currentLevel },
                { "player_coins", PlayerManager.instance.currStars },
                { "num_of_hats_bought", PlayerManager.instance.numOfHatsBought() },
                { "percent_completed", GameManager.instance.getPercentCompleted() },
                { "version_number", versionNum }
            };
            eventName = "continue_reward";
        }
        else
        {
            eventName = "gift_reward";
            parameters = new Dictionary<string, object>() {
                { "current_level", GameManager.instance.currentLevel },
                { "player_coins", PlayerManager.instance.currStars },
                { "num_of_hats_bought", PlayerManager.instance.numOfHatsBought() },
                { "gift_payout", giftPayout },
                { "percent_completed", GameManager.instance.getPercentCompleted() },
                { "version_number", versionNum }
            };
        }
        Analytics.CustomEvent(eventName, parameters);

        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFabClientAPI.WritePlayerEvent(new WriteClientPlayerEventRequest() { Body = parameters, EventName = eventName }, null, null, null, null);
        }

        FB.LogAppEvent(eventName, parameters: parameters);
    }

    /// <summary>
    /// Reports PlayerManager.currLevel as highest_level, unlike the level events, which use
    /// GameManager.currentLevel.
    /// </summary>
    public void reportOpenHatInventory()
    {
        string eventName = "store_open";
        var parameters = new Dictionary<string, object>() {
                { "highest_level", PlayerManager.instance.currLevel },
                { "player_coins", PlayerManager.instance.currStars },
                { "num_of_hats_bought", PlayerManager.instance.numOfHatsBought() },
                { "version_number", versionNum }
            };
        Analytics.CustomEvent(eventName, parameters);

        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFabClientAPI.WritePlayerEvent(new WriteClientPlayerEventRequest() { Body = parameters, EventName = eventName }, null, null, null, null);
        }

        FB.LogAppEvent(eventName, parameters: parameters);
    }

    public void reportHatPurchased()
    {
        string eventName = "purchase_hat";
        var parameters = new Dictionary<string, object>() {
                { "highest_level", PlayerManager.instance.currLevel },
                { "player_coins", PlayerManager.instance.currStars },
                { "num_of_hats_bought", PlayerManager.instance.numOfHatsBought() },
                { "version_number", versionNum }
            };
        Analytics.CustomEvent(eventName, parameters);

        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFabClientAPI.WritePlayerEvent(new WriteClientPlayerEventRequest() { Body = parameters, EventName = eventName }, null, null, null, null);
        }

        FB.LogAppEvent(eventName, parameters: parameters);
    }

    public void reportHatSelected()
    {
        string eventName = "hat_selected";
        var parameters = new Dictionary<string, object>() {
                { "highest_level", PlayerManager.instance.currLevel },
                { "player_coins", PlayerManager.instance.currStars },
                { "num_of_hats_bought", PlayerManager.instance.numOfHatsBought() },
                { "version_number", versionNum }
            };
        Analytics.CustomEvent(eventName, parameters);

        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFabClientAPI.WritePlayerEvent(new WriteClientPlayerEventRequest() { Body = parameters, EventName = eventName }, null, null, null, null);
        }

        FB.LogAppEvent(eventName, parameters: parameters);
    }

    /// <summary>
    /// Wins report stars collected and whether a continue was used during the level. Fails report
    /// how far through the level the player got.
    /// </summary>
    public void reportLevelEnded(bool isWin)
    {
        string eventName = string.Empty;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        if (isWin)
        {
            parameters = new Dictionary<string, object>() {
                { "level_completed", GameManager.instance.currentLevel },
                { "player_coins", PlayerManager.instance.currStars },
                { "num_of_hats_bought", PlayerManager.instance.numOfHatsBought() },
                { "stars_collected", GameManager.instance.starsThisLevel },
                { "complete_after_continue", GameManager.instance.seenAContinue },
                { "version_number", versionNum }
            };
            eventName = "level_complete";
        }
        else
        {
            eventName = "level_fail";
            parameters = new Dictionary<string, object>() {
                { "current_level", GameManager.instance.currentLevel },
                { "player_coins", PlayerManager.instance.currStars },
                { "num_of_hats_bought", PlayerManager.instance.numOfHatsBought() },
                { "percent_completed", GameManager.instance.getPercentCompleted() },
                { "version_number", versionNum }
            };
        }
        Analytics.CustomEvent(eventName, parameters);

        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn())
        {
            PlayFabClientAPI.WritePlayerEvent(new WriteClientPlayerEventRequest() { Body = parameters, EventName = eventName }, null, null, null, null);
        }

        FB.LogAppEvent(eventName, parameters: parameters);
    }

    /// <summary>
    /// Sets the flags before showing the ad, because the reward callback reads them as soon as the
    /// video finishes.
    /// </summary>
    public void YesToFreeGift()
    {
        isFreeGift = true;
        isContinue = false;
        showRewardAd();
    }

    public void YesToContinue()
    {
        isContinue = true;
        isFreeGift = false;
        showRewardAd();
    }

    public void reportMyScore()
    {
        // Submits PlayerManager.currLevel as the score. The result is only logged.
        Social.ReportScore(PlayerManager.instance.currLevel, myLeaderboard, success => {
            Debug.Log(success ? "Reported score successfully" : "Failed to report score");
        });
    }

    /// <summary>
    /// Unlocks one achievement for each ten levels by integer division. Example: level 25 gives
    /// multiple 2, which reports myAchievements[1] at 100%. Levels 1 to 9 give 0 and report
    /// nothing, and a multiple larger than the array length reports nothing.
    /// </summary>
    public void checkAchievements()
    {
        int multiple = GameManager.instance.currentLevel / 10;
        if (multiple > 0 && multiple <= myAchievements.Length)
        {
            Social.ReportProgress(myAchievements[multiple - 1], 100.0f, success => {
                Debug.Log(success ? "Reported achievement successfully" : "Failed to report achievement");
            });
        }
    }

    /// <summary>
    /// Authentication runs asynchronously, so the leaderboard UI is requested without waiting for
    /// it. It uses androidLeaderboard directly, not myLeaderboard.
    /// </summary>
    public void showLeaderboard()
    {
        if (!isAuthenticated)
        {
            Social.localUser.Authenticate(ProcessAuthentication);
        }
        PlayGamesPlatform.Instance.ShowLeaderboardUI(androidLeaderboard);
    }

    /// <summary>
    /// Asks for sign-in without waiting for the result, then opens the achievements UI straight
    /// away.
    /// </summary>
    public void viewAchievements()
    {
        if (!isAuthenticated)
        {
            Social.localUser.Authenticate(ProcessAuthentication);
        }
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Sends a fixed event name and value through Tenjin.
    /// </summary>
    public void tenjinSendEvent()
    {
        BaseTenjin instance = Tenjin.getInstance(tenjinKey);
        instance.SendEvent("TEST", "1");
    }

    public bool hasInterstitialAd()
    {
        return IronSource.Agent.isInterstitialReady();
    }

    public bool hasRewardAd()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    /// <summary>
    /// Called by FB.Init. It logs app activation only when the SDK reports that it initialised.
    /// </summary>
    void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Facebook calls this when its UI covers or uncovers the game. Setting timeScale to 0 freezes
    /// time-scaled gameplay, and 1 resumes it.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    void Update()
    {
    }
}
