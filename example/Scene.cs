// The game scene, built in code from the game's own classes as Unity's scene holds it, with its prefabs.
// Art (sprites, meshes, sounds) is a blank placeholder that only carries a name.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Game.start sets mode and is3D before build runs, and build reads them to choose the mode object
/// and the 2D or 3D parts.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Parsed by name into MenuManager.gamemode by Enum.Parse, which is case-sensitive and throws
    /// on an unknown name; null means no MenuManager is made.
    /// </summary>
    public static string mode;
    public static bool is3D;

    /// <summary>
    /// Objects made with a null parent stay at the scene root.
    /// </summary>
    static GameObject make(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Every object made here gets a RectTransform so it can sit in the canvas layout; the new T
    /// component is returned.
    /// </summary>
    static T add<T>(string name, Transform parent) where T : Component
    {
        return make(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// Each renderer gets its own new material named after the object, so fading one renderer's
    /// material leaves the others as they are.
    /// </summary>
    static MeshRenderer mesh(string name, Transform parent)
    {
        MeshRenderer renderer = make(name, parent, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        renderer.material = new Material(Shader.Find("Standard")) { name = name };
        return renderer;
    }

    static TextMeshProUGUI text(string name, Transform parent, string value = "")
    {
        TextMeshProUGUI t = add<TextMeshProUGUI>(name, parent);
        t.text = value;
        return t;
    }

    /// <summary>
    /// Game.click finds buttons by object name and invokes onClick, which runs the listener given
    /// here.
    /// </summary>
    static Button button(string name, Transform parent, UnityAction onClick)
    {
        Button b = make(name, parent, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }

    static RectTransform panel(string name, Transform parent, params string[] texts)
    {
        RectTransform p = make(name, parent, typeof(RectTransform), typeof(Image), typeof(FadeScript)).GetComponent<RectTransform>();
        // Each text becomes a child named the panel name plus the text's first word, so "Free
        // Gift!" on FreeGiftPanel becomes FreeGiftPanelFree. The array keeps the order of the
        // texts, so allChildTexts[2] is the third.
        p.GetComponent<FadeScript>().allChildTexts = Array.ConvertAll(texts, t => text(name + t.Split(' ')[0], p, t));
        return p;
    }

    // An entry of the hat list: clicking it (or its pictures) selects that hat. The 3D entry holds its hat's
    // display in its first child.
    static SelectHatScript hatEntry(string name, Transform parent, bool bounces, bool holdsDisplay = false)
    {
        GameObject entry = make(name, parent, typeof(RectTransform), typeof(Button), typeof(SelectHatScript));
        if (bounces)
        {
            entry.AddComponent<ButtonBounceAnimation>();
        }
        // Display is made before HatImage and Selected so that it is child 0.
        if (holdsDisplay)
        {
            make("Display", entry.transform, typeof(RectTransform));
        }
        SelectHatScript select = entry.GetComponent<SelectHatScript>();
        select.actualHatImage = add<Image>("HatImage", entry.transform);
        select.selectedImage = add<Image>("Selected", entry.transform);
        // A click on the entry, or through Game.named on its HatImage or Selected child, calls
        // selectHat.
        entry.GetComponent<Button>().onClick.AddListener(select.selectHat);
        return select;
    }

    /// <summary>
    /// Hat 0 is named original and hats 1 to 40 are hat1 to hat40; the object name and hatName are
    /// always the same.
    /// </summary>
    static GameObject hatPrefab(int i)
    {
        string hatName = i == 0 ? "original" : "hat" + i;
        GameObject hat = Host.asset(new GameObject(hatName, typeof(LockTopScript)));
        hat.GetComponent<LockTopScript>().hatName = hatName;
        // 2D hats stop here with only a sprite. 3D hats get a mesh, a Glow child listed in
        // stuffToHide, a UV child for UVOffsetAnimation, and a separate display object with its
        // own Glow, linked through select3DDisplay.
        if (!is3D)
        {
            hat.AddComponent<SpriteRenderer>().sprite = new Sprite { name = hatName };
            return hat;
        }
        hat.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { name = hatName };
        hat.AddComponent<SelectHat3DScript>().stuffToHide = new GameObject[] { mesh("Glow", hat.transform).gameObject };
        hat.AddComponent<UVOffsetAnimation>().uvRenderer = mesh("UV", hat.transform);
        GameObject display = Host.asset(new GameObject(hatName, typeof(MeshRenderer)));
        display.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        mesh("Glow", display.transform);
        hat.GetComponent<LockTopScript>().select3DDisplay = display;
        return hat;
    }

    public static void build()
    {
        // GameManager wakes first: PlayerManager's Awake hands it the saved level
        GameManager game = add<GameManager>("GameManager", null);
        UIManager ui = add<UIManager>("UIManager", null);
        HatManager hats = add<HatManager>("HatManager", null);
        SocialManager social = add<SocialManager>("SocialManager", null);
        add<PlayerManager>("PlayerManager", null);
        AnimationManager animation = add<AnimationManager>("AnimationManager", null);
        AudioScript audio = add<AudioScript>("AudioScript", null);
        // Without --mode no MenuManager exists, which is why Game.look checks MenuManager.instance
        // for null.
        if (mode != null)
        {
            add<MenuManager>("MenuManager", null).currGameMode = Enum.Parse<MenuManager.gamemode>(mode);
        }

        // The numbers below are copied into GameManager fields of the same names.
        game.is2D = !is3D;
        game.checkBuffer = 10f;
        game.canCheckPassGoal = true;
        game.chanceOfGoalStar = 0.3f;
        game.playerSpeedAdjustment = 1f;
        game.smallestRotateAngle = 1f;
        game.largestRotateAngle = 10f;
        game.maxGoalsOnLock = 3;
        game.baseSpeed = 3f;
        game.levelSpeedIncrement = 1f;
        game.levelOneSpeed = 4f;
        game.levelToLowerSpeedCurve = 20f;
        game.lowerSpeedCurveBase = 100f;
        game.baseGoalDistance = 60f;
        game.currentLevelOffset = 10f;
        game.randomGoalOffset_noStar = 90f;
        game.randomGoalOffset_star = 90f;
        game.percentForContinue = 0.5f;
        game.percentForFreeGift = 0.2f;
        game.chanceForFreeGift = 0.5f;
        game.minNumberOfFailsForFreeGift = 2;
        game.minLevelForFreeGift = 3;
        game.minLevelForContinue = 3;
        game.levelIntervalForInterstitial = 4;
        game.minLevelToShowInterstitial = 5;
        game.secondsToShowInterstitial = 180f;

        // the lock
        Transform wholeLock = make("Lock", null).transform;
        // Every lock part is a child of wholeLock, so the shake and the slide in AnimationManager
        // move the lock as one piece.
        game.wholeLock = wholeLock;
        if (is3D)
        {
            game.lockBase = mesh("LockBase", wholeLock).transform;
            game.lockInnerCircle = mesh("InnerCircle", wholeLock);
        }
        else
        {
            game.lockBase = make("LockBase", wholeLock, typeof(SpriteRenderer)).transform;
            game.lockInnerCircleSprite = make("InnerCircle", wholeLock, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            game.lockInnerCircleBackSprite = make("InnerCircleBack", wholeLock, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        }
        animation.lockBody = make("LockBody", wholeLock);
        // goalMarker and goalStar sit under goalPart, so rotating goalPart turns them with it. The
        // marker is a mesh because AnimationManager fades its MeshRenderer material.
        game.goalPart = make("Goal", wholeLock).transform;
        game.goalMarker = mesh("GoalMarker", game.goalPart).transform;
        game.goalStar = make("GoalStar", game.goalPart, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        game.playerPart = make("Bar", wholeLock).transform;
        // The bar shows as a single "|" glyph, and Game.look prints playerPart's angle.
        make("BarGlyph", game.playerPart, typeof(TextMeshPro)).GetComponent<TextMeshPro>().text = "|";
        // AnimationManager.openLock raises and lowers hatParent, and Game.look prints the name of
        // its last child.
        hats.hatParent = make("HatParent", wholeLock);
        ui.counterText = make("Counter", wholeLock, typeof(TextMeshPro)).GetComponent<TextMeshPro>();

        // the screen
        Transform canvas = make("Canvas", null, typeof(RectTransform)).transform;
        ui.gameBackground = add<Image>("Background", canvas);
        ui.gameForeground = add<Image>("Foreground", canvas);
        // TapArea is the name Game clicks for "tap". Its click runs ButtonPress.buttonPressed,
        // which passes on to GameManager.playerTap only while isActive holds.
        ui.tapButton = make("TapArea", canvas, typeof(RectTransform), typeof(Image), typeof(Button), typeof(ButtonPress)).GetComponent<ButtonPress>();
        ui.tapButton.GetComponent<Button>().onClick.AddListener(ui.tapButton.buttonPressed);
        ui.statusText = text("Status", canvas);
        game.playerTextPart = make("PlayerText", canvas, typeof(RectTransform)).GetComponent<RectTransform>();
        ui.levelText = text("Level", game.playerTextPart);
        ui.starText = text("Stars", game.playerTextPart);
        ui.playerStar = add<Image>("StarIcon", game.playerTextPart);

        game.playerButtonsPart = make("PlayerButtons", canvas, typeof(RectTransform)).GetComponent<RectTransform>();
        Transform buttons = game.playerButtonsPart;
        ui.changeSkinButton = button("HatsButton", buttons, ui.triggerHatsPanel).GetComponent<RectTransform>();
        ui.newhatText = text("NewHat", ui.changeSkinButton, "New hat!");
        button("SettingsButton", buttons, ui.triggerSettings);
        button("HowToPlayButton", buttons, ui.triggerHowToPlay);
        // These lambdas read SocialManager.Instance when clicked, not while the scene is built.
        button("LeaderboardButton", buttons, () => SocialManager.Instance.showLeaderboard());
        ui.gcButton = button("AchievementsButton", buttons, () => SocialManager.Instance.viewAchievements()).GetComponent<Image>();
        button("TenjinButton", buttons, () => SocialManager.Instance.tenjinSendEvent());
        button("ChangeHatButton", buttons, hats.changeHat);
        button("BackButton", buttons, game.goBackToMenu);
        button("RestartButton", buttons, game.restartGame);
        ui.allButtonText = new TextMeshProUGUI[] { text("HatsLabel", ui.changeSkinButton, "Hats") };
        game.hatButtonPart = make("HatModeButtons", canvas, typeof(RectTransform)).GetComponent<RectTransform>();
        button("HatModeHatsButton", game.hatButtonPart, ui.triggerHatsPanel);
        button("HatModeBackButton", game.hatButtonPart, game.goBackToMenu);
        // The hat mode buttons start inactive, so Game.click cannot find them until their parent
        // is activated.
        game.hatButtonPart.gameObject.SetActive(false);

        button("FBButton", canvas, () => SocialManager.Instance.shareOnFacebook());
        button("TwitterButton", canvas, () => SocialManager.Instance.shareOnTwitter());
        add<Image>("ScreenFade", canvas);

        // panels
        ui.settingsPanel = panel("SettingsPanel", canvas, "Settings");
        ui.levelSelectParent = make("LevelSelect", ui.settingsPanel, typeof(RectTransform));
        ui.levelSelectText = text("LevelSelectText", ui.levelSelectParent.transform);
        button("LevelUpButton", ui.levelSelectParent.transform, ui.incrementLevelSelect);
        button("LevelDownButton", ui.levelSelectParent.transform, ui.decrementLevelSelect);
        ui.buyIAPButton = button("RemoveAdsButton", ui.settingsPanel, () => SocialManager.Instance.buyIAP()).GetComponent<RectTransform>();
        button("RestoreButton", ui.settingsPanel, () => SocialManager.Instance.restoreIAP());

        // The free gift and continue panels have three texts. The third starts blank and is what
        // Game.look prints once it is filled.
        ui.freeGiftPanel = panel("FreeGiftPanel", canvas, "Free Gift!", "Watch a video for free stars?", "");
        button("FreeGiftYesButton", ui.freeGiftPanel, () => SocialManager.Instance.YesToFreeGift());
        button("FreeGiftNoButton", ui.freeGiftPanel, ui.hideFreeGift);
        ui.continuePanel = panel("ContinuePanel", canvas, "Continue?", "Watch a video to keep your taps?", "");
        button("ContinueYesButton", ui.continuePanel, () => SocialManager.Instance.YesToContinue());
        button("ContinueNoButton", ui.continuePanel, ui.hideContinue);
        ui.rateMePanel = panel("RateMePanel", canvas, "Rate Pop the Lock?");
        button("RateButton", ui.rateMePanel, () => SocialManager.Instance.androidRateMe());
        button("NoThanksButton", ui.rateMePanel, ui.hideRateMePanel);
        // With no texts, allChildTexts is an empty array; the how-to-play text is a separate
        // child.
        ui.howtoplayPanel = panel("HowToPlayPanel", canvas);
        ui.howtoplayText = text("HowToPlayText", ui.howtoplayPanel);
        button("HowToPlayCloseButton", ui.howtoplayPanel, ui.hideHowToPlay);

        // The hats panel has no FadeScript, and Game.look treats it as open by its x scale. The
        // scroll view starts inactive, which hides its entries from Game.click.
        ui.hatsPanel = make("HatsPanel", canvas, typeof(RectTransform)).GetComponent<RectTransform>();
        ui.hatScrollBG = add<Image>("HatScrollBG", ui.hatsPanel);
        ui.hatScrollView = make("HatScrollView", ui.hatsPanel, typeof(RectTransform));
        ui.hatSelectContent = make("HatSelectContent", ui.hatScrollView.transform, typeof(RectTransform)).transform;
        make("Spacer", ui.hatSelectContent, typeof(RectTransform));
        hatEntry("BuyHat", ui.hatSelectContent, false);
        // The original entry is selectable from the start, matching PlayerManager's defaults of
        // hat 0 as current and 0 in hatsBought.
        hatEntry("original", ui.hatSelectContent, true).isSelectable = true;
        button("HatsCloseButton", ui.hatsPanel, ui.hideHatsPanel);
        ui.hatScrollView.SetActive(false);

        ui.dailyRewardPanel = make("DailyRewardPanel", canvas, typeof(RectTransform)).GetComponent<RectTransform>();
        ui.loginRewardText = text("LoginRewardText", ui.dailyRewardPanel, "Daily Reward!");
        ui.allRewardButtons = new RewardButtonScript[5];
        // Day d is stored at index d - 1, the index PlayerManager.checkLoginReward uses for its
        // reward days 1 to 5.
        for (int day = 1; day <= 5; day++)
        {
            RewardButtonScript reward = make("Day" + day, ui.dailyRewardPanel, typeof(RectTransform), typeof(Image), typeof(Button), typeof(RewardButtonScript)).GetComponent<RewardButtonScript>();
            reward.myDay = day;
            reward.rewardImage = make("RewardImage", reward.transform, typeof(RectTransform), typeof(Image), typeof(ParticleSystem)).GetComponent<Image>();
            reward.GetComponent<Button>().onClick.AddListener(reward.claimReward);
            ui.allRewardButtons[day - 1] = reward;
        }

        ui.buyingParticlesParent = make("BuyingParticles", canvas);
        make("Confetti", ui.buyingParticlesParent.transform, typeof(ParticleSystem));
        make("Stars", ui.buyingParticlesParent.transform, typeof(ParticleSystem));
        // Listed in the order of the first five MenuManager.gamemode values.
        ui.allForegroundBGs = Array.ConvertAll(new[] { "classic", "endless", "houdini", "moving", "sequence" }, n => new Sprite { name = n });
        ui.androidSprite = new Sprite { name = "android" };
        ui.gcSprite = new Sprite { name = "gamecenter" };
        ui.targetScheme = ScriptableObject.CreateInstance<ColorScheme>();
        // Target and actual scheme are the same object, so a change through one shows through the
        // other.
        ui.actualColorScheme = ui.targetScheme;
        ui.currGameTheme = new ColorScheme.gameTheme();

        // prefabs
        GameObject goalParent = Host.asset(new GameObject("GoalParent", typeof(GoalParentScript)));
        goalParent.tag = "GoalParent";
        make("Number", goalParent.transform, typeof(TextMeshPro));
        goalParent.GetComponent<GoalParentScript>().goalStar = make("Star", goalParent.transform, typeof(SpriteRenderer));
        game.goalParentPrefab = goalParent;

        // Three hat-list entry prefabs: one that bounces, a still one for buying, and a bouncing
        // one with a display for 3D hats.
        hats.selectHatPrefab = Host.asset(hatEntry("SelectHat", null, true).gameObject);
        hats.buyHatPrefab = Host.asset(hatEntry("BuyHat", null, false).gameObject);
        hats.select3DHatPrefab = Host.asset(hatEntry("Select3DHat", null, true, true).gameObject);
        hats.all2DHats = new System.Collections.Generic.List<GameObject>();
        // Forty-one hats, indexes 0 to 40. allHats is the same list object, so it holds 3D hats
        // too when is3D is set.
        for (int i = 0; i <= 40; i++)
        {
            hats.all2DHats.Add(hatPrefab(i));
        }
        hats.allHats = hats.all2DHats;
        hats.costPerHat = 20;
        hats.default3DShader = "Standard";

        // sounds
        audio.audioSource = audio.gameObject.AddComponent<AudioSource>();
        audio.correctTapClip = new AudioClip { name = "correct tap" };
        audio.getCoinClip = new AudioClip { name = "coin" };
        audio.completeClip = new AudioClip { name = "complete" };
        audio.cashOpenClip = new AudioClip { name = "cash register" };
        audio.buyHatClip = new AudioClip { name = "hat drum roll" };
        audio.cheeringClip = new AudioClip { name = "cheering" };
        audio.partyHornClip = new AudioClip { name = "party horn" };

        // services
        social.androidIAPID = "com.sm.popthelock.removeads";
        social.androidLeaderboard = "leaderboard_highest_level";
        social.androidAchievements = new[] { "achievement_level_10", "achievement_level_20", "achievement_level_30", "achievement_level_40", "achievement_level_50" };
        social.androidISKey = "ironsource-app-key";
        social.tenjinKey = "tenjin-api-key";
        social.giftPayout = 10;
        social.day1_reward = 10;
        social.day3_reward = 20;
        social.day4_reward = 30;
        social.versionNum = 1f;
    }
}
