using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// One short test for each job of the game, played through the console start.
public class JobTests : GameTest
{
    [Fact]
    public void start_shows_the_saved_game_and_reaches_the_services()
    {
        PlayerPrefs.SetInt("level", 12);
        PlayerPrefs.SetInt("stars", 7);
        PlayerPrefs.SetInt("hat", 5);
        start();
        run("wait 1");

        Assert.Equal("Level: 12", ui.levelText.text);
        Assert.Equal("7", ui.starText.text);
        Assert.Equal("hat5", HatManager.instance.hatParent.transform.GetChild(0).name);
        Assert.Equal(ui.actualColorScheme.allThemes[1].bgNormal, ui.gameBackground.color);
        Assert.Contains("Complete each level's number of correct taps", ui.howtoplayText.text);
        Assert.Contains("ironSource: banner loaded", said);
        Assert.Contains("Google Play Games: signed in", said);
        Assert.Contains("PlayFab: title data answered", said);
        Assert.Contains("daily reward", look());
    }

    [Fact]
    public void a_level_is_played_won_saved_and_reported()
    {
        start();
        run("tap");
        Assert.Equal(GameManager.GameState.game, game.currentGameState);
        tapOnGoal();
        Assert.Equal("0", ui.counterText.text);
        run("wait 2");

        Assert.Equal(GameManager.GameState.readytostart, game.currentGameState);
        Assert.Equal("Level: 2", ui.levelText.text);
        Assert.Equal(1f, game.playerPart.localScale.x);
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Assert.Contains("Google Play Games: score 2 reported", said);
        Assert.Contains("Analytics: level_complete", said);
    }

    [Fact]
    public void a_tap_off_the_goal_loses_and_a_tap_makes_the_level_ready_again()
    {
        start();
        run("tap", "wait 0.1", "tap");
        Assert.Equal(GameManager.GameState.menu, game.currentGameState);
        Assert.Contains("Analytics: level_fail", said);
        run("wait 1", "tap");
        Assert.Equal(GameManager.GameState.readytostart, game.currentGameState);
    }

    [Fact]
    public void a_continue_keeps_the_correct_taps_and_a_free_gift_pays_stars()
    {
        PlayerPrefs.SetInt("level", 4);
        start();
        run("tap");
        tapOnGoal();
        tapOnGoal();
        run("tap", "wait 0.5");
        Assert.Contains("continue 5", look());
        run("click ContinueYesButton");
        Assert.Equal(GameManager.GameState.readytostart, game.currentGameState);
        Assert.Equal(2, game.currentCorrectTaps);
        Assert.Equal("2", ui.counterText.text);
        Assert.Contains("Analytics: continue_reward", said);

        game.chanceForFreeGift = 1f;
        run("wait 0.5", "tap", "tap", "wait 0.5", "tap", "wait 0.1", "tap");
        tapOnGoal();
        run("tap", "wait 0.5", "click FreeGiftYesButton", "wait 1.5");
        Assert.Equal(SocialManager.Instance.giftPayout, player.currStars);
        Assert.Contains("Analytics: gift_reward", said);
    }

    [Fact]
    public void endless_counts_up_saves_a_better_score_and_starts_a_new_run()
    {
        start("--mode", "endless");
        Assert.Equal("HIGH SCORE:0", ui.levelText.text);
        run("tap");
        tapOnGoal();
        tapOnGoal();
        Assert.Equal("2", ui.counterText.text);
        run("tap");
        Assert.Equal("New High Score!", ui.statusText.text);
        Assert.Equal(2, PlayerPrefs.GetInt("highestendless"));
        run("wait 1.5");
        Assert.Equal("HIGH SCORE:2", ui.levelText.text);

        run("tap", "wait 0.1", "tap", "wait 1", "tap", "wait 1");
        Assert.Equal(GameManager.GameState.readytostart, game.currentGameState);
        Assert.Equal("0", ui.counterText.text);
    }

    [Fact]
    public void in_moving_mode_the_goal_turns_while_the_level_is_played()
    {
        start("--mode", "moving");
        float before = game.goalPart.localEulerAngles.z;
        run("wait 0.5");
        Assert.Equal(before, game.goalPart.localEulerAngles.z);
        run("tap", "wait 0.2");
        Assert.NotEqual(before, game.goalPart.localEulerAngles.z);
    }

    [Fact]
    public void in_houdini_mode_the_goal_is_hidden_while_the_level_is_played()
    {
        start("--mode", "houdini");
        Material goal = game.goalMarker.GetComponent<MeshRenderer>().material;
        Assert.Equal(1f, goal.color.a);
        run("tap", "wait 0.5");
        Assert.Equal(0f, goal.color.a);
    }

    [Fact]
    public void in_sequence_mode_numbered_goals_are_hit_in_order_and_replaced()
    {
        PlayerPrefs.SetInt("level", 5);
        start("--mode", "sequence");
        string numbers() => string.Join(",", game.sequenceGoals.Select(g => g.GetComponentInChildren<TMPro.TextMeshPro>().text));
        Assert.Equal("1,2,3", numbers());
        run("tap");
        tapOnGoal();
        run("wait 0.1");
        Assert.Equal("2,3,4", numbers());
        Assert.Equal("4", ui.counterText.text);
    }

    [Fact]
    public void hat_mode_opens_the_hats_and_turns_tapping_off()
    {
        start("--mode", "hat");
        run("wait 1", "tap");
        Assert.True(shown(ui.hatsPanel));
        Assert.Equal("Hat Menu", ui.levelText.text);
        Assert.DoesNotContain("level_start", said);
    }

    [Fact]
    public void the_hat_shop_sells_a_random_hat_and_selects_bought_ones()
    {
        PlayerPrefs.SetInt("stars", 20);
        start();
        run("click HatsButton", "wait 0.5");
        Assert.Contains("Analytics: store_open", said);
        Assert.Equal(3 + 38, ui.hatSelectContent.childCount);
        Assert.Equal(Color.black, ui.hatSelectContent.GetChild(3).GetComponent<SelectHatScript>().actualHatImage.color);

        run("click BuyHat", "wait 9");
        Assert.Equal(0, player.currStars);
        Assert.NotEqual(0, player.currHat);
        Assert.Equal("0," + player.currHat, PlayerPrefs.GetString("hatsbought"));
        Assert.Equal("hat" + player.currHat, HatManager.instance.hatParent.transform.GetChild(0).name);
        Assert.Contains("Analytics: purchase_hat", said);
        Assert.Contains("Sound: party horn", said);

        run("click BuyHat", "wait 9");
        Assert.Equal(0, player.currStars);
        Assert.Equal("0," + player.currHat, PlayerPrefs.GetString("hatsbought"));

        run("click original", "wait 1");
        Assert.Equal(0, PlayerPrefs.GetInt("hat"));
        Assert.Equal("original", HatManager.instance.hatParent.transform.GetChild(0).name);
        Assert.Contains("Analytics: hat_selected", said);

        run("click HatsButton", "wait 1", "click HatsButton", "wait 1");
        Assert.True(shown(ui.hatsPanel));
    }

    [Fact]
    public void the_3d_hat_shop_sells_and_wears_a_hat()
    {
        PlayerPrefs.SetInt("stars", 20);
        start("--3d");
        run("click HatsButton", "wait 0.5", "click BuyHat", "wait 9");
        Assert.Equal(0, player.currStars);
        Assert.Equal("hat" + player.currHat, HatManager.instance.hatParent.transform.GetChild(0).name);
        run("click HatsCloseButton", "wait 1");
        Assert.Equal(0f, ui.hatsPanel.localScale.x);
    }

    [Fact]
    public void settings_select_a_level_that_wraps_and_load_it_when_closed()
    {
        PlayerPrefs.SetInt("level", 3);
        start();
        run("click SettingsButton", "wait 0.5");
        Assert.Equal("Level: 3", ui.levelSelectText.text);
        Assert.Equal(1f, ui.buyIAPButton.localScale.x);
        run("click LevelUpButton");
        Assert.Equal("Level: 1", ui.levelSelectText.text);
        run("click LevelDownButton", "click LevelDownButton", "click SettingsButton", "wait 0.5");
        Assert.Equal("Level: 2", ui.levelText.text);
        Assert.Equal(2, game.currentLevel);

        run("tap", "click SettingsButton", "wait 0.5");
        Assert.False(shown(ui.settingsPanel));
        run("wait 0.1", "tap", "wait 1", "tap", "click SettingsButton", "wait 0.5");
        Assert.True(shown(ui.settingsPanel));
    }

    [Fact]
    public void remove_ads_fails_unpaid_and_removes_ads_once_paid()
    {
        start();
        run("click SettingsButton", "wait 0.5", "click RemoveAdsButton");
        Assert.Contains("not paid", said);
        Assert.False(player.boughtAds);

        UnityPurchasing.paysInTests = true;
        run("click RemoveAdsButton", "click RestoreButton", "click SettingsButton", "wait 0.5", "click SettingsButton", "wait 0.5");
        Assert.Equal(1, PlayerPrefs.GetInt("boughtads"));
        Assert.Contains("ironSource: banner hidden", said);
        Assert.Equal(0f, ui.buyIAPButton.localScale.x);
        Assert.Contains("Not supported on this platform", playerLog);
        int from = said.Length;
        start();
        Assert.DoesNotContain("banner loaded", said.Substring(from));
    }

    [Fact]
    public void the_daily_reward_pays_once_a_day()
    {
        start();
        run("wait 1", "click Day1", "wait 2");
        Assert.Equal(SocialManager.Instance.day1_reward, player.currStars);
        Assert.Contains("Sound: coin", said);
        Assert.Equal(1, PlayerPrefs.GetInt("daysloggedin"));
        Assert.DoesNotContain("daily reward", look());

        start();
        run("wait 1");
        Assert.DoesNotContain("daily reward", look());
    }

    [Fact]
    public void wins_bring_an_interstitial_and_the_rate_me_panel()
    {
        PlayerPrefs.SetInt("level", 3);
        start();
        winLevel();
        winLevel();
        Assert.Contains("ironSource: interstitial DefaultInterstitial shown", said);
        winLevel();
        Assert.True(shown(ui.rateMePanel));
        run("click RateButton");
        Assert.Contains("Application: open market://details?id=com.sm.popTheLock", said);
    }

    [Fact]
    public void the_leaderboard_and_achievements_are_shown()
    {
        start();
        run("click LeaderboardButton", "click AchievementsButton");
        Assert.Contains("Google Play Games: leaderboard leaderboard_highest_level", said);
        Assert.Contains("Google Play Games: achievements", said);
    }

    [Fact]
    public void past_level_5_a_win_shows_the_share_buttons_that_share_a_screenshot()
    {
        PlayerPrefs.SetInt("level", 6);
        start();
        winLevel();
        Assert.Contains("share buttons", look());
        run("click FBButton", "click TwitterButton");
        Assert.Contains("Facebook: share link", said);
        Assert.Contains("NativeShare: shared to com.twitter.android", said);
        Assert.Equal(137, File.ReadAllBytes(Path.Combine(Application.temporaryCachePath, "shared img.png"))[0]);
    }

    [Fact]
    public void how_to_play_shows_and_hides()
    {
        start();
        run("click HowToPlayButton", "wait 0.2");
        Assert.True(shown(ui.howtoplayPanel));
        Assert.Equal(1f, ui.howtoplayText.color.a);
        run("click HowToPlayCloseButton", "wait 0.3");
        Assert.False(shown(ui.howtoplayPanel));
        Assert.Equal(0f, ui.howtoplayText.color.a);
    }

    [Fact]
    public void title_data_overrides_the_scene_values()
    {
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        string file = Path.Combine(folder, "titledata.json");
        File.WriteAllText(file, "{\"check_Buffer\": \"4\", \"cost_per_hat\": \"15\", \"gift_payout\": \"3\", \"day1_coin_reward\": \"11\", \"base_speed\": \"2.5\", \"min_level_for_continuead\": \"7\"}");
        System.Environment.SetEnvironmentVariable("PLAYFAB_TITLE_DATA", file);
        start();
        Assert.Equal(4f, game.checkBuffer);
        Assert.Equal(15, HatManager.instance.costPerHat);
        Assert.Equal(3, SocialManager.Instance.giftPayout);
        Assert.Equal(11, SocialManager.Instance.day1_reward);
        Assert.Equal(2.5f, game.baseSpeed);
        Assert.Equal(7, game.minLevelForContinue);
    }

    [Fact]
    public void analytics_events_reach_every_service()
    {
        start("--mode", "classic");
        run("tap", "click TenjinButton");
        Assert.Contains("Analytics: level_start {level_started=1", said);
        Assert.Contains("PlayFab: event level_start", said);
        Assert.Contains("Facebook: app event level_start", said);
        Assert.Contains("Facebook: app event startedclassic", said);
        Assert.Contains("Tenjin: event TEST=1", said);
    }

    [Fact]
    public void back_to_menu_and_restart_load_the_scene_again_with_progress_kept()
    {
        PlayerPrefs.SetInt("stars", 3);
        start("--mode", "endless");
        GameManager first = game;
        MenuManager menu = MenuManager.instance;
        run("click BackButton", "wait 0.1");
        Assert.NotSame(first, game);
        run("click RestartButton", "wait 0.1");
        Assert.Equal("3", ui.starText.text);
        Assert.Same(menu, MenuManager.instance);
        Assert.Equal(GameManager.GameState.readytostart, game.currentGameState);

        SocialManager.Instance.requestInterstitialAd();
        SocialManager.Instance.showInterstitialAd();
        run("wait 0.5");
        Assert.Contains("interstitial DefaultInterstitial shown", said);
    }

    [Fact]
    public void pause_reaches_ironsource_and_resume_connects_tenjin_again()
    {
        start();
        run("pause", "resume");
        Assert.Contains("ironSource: paused", said);
        Assert.Equal(2, said.Split("Tenjin: connected").Length - 1);
    }
}
