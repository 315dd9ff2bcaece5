/*
 * Tests of the game rules that store PlayerPrefs before start() so the game launches with them,
 * then set fields on game, ui, player or the managers directly and assert on the outcome. run()
 * takes string commands such as "tap", "click Name", "key Name" and "wait seconds", while
 * Host.Frame() steps one frame. look() and said are searched for expected text.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, related cases together.
public class RuleTests : GameTest
{
    /// <summary>
    /// Offsets 9.5 and 10.5 bracket the checkBuffer edge. Bar 178 with offset 4 puts the goal at
    /// 182, across the 180 mark, and the tap is still expected to count.
    /// </summary>
    [Theory]
    [InlineData(100f, 9.5f, true)]
    [InlineData(100f, 10.5f, false)]
    [InlineData(178f, 4f, true)]
    public void a_tap_counts_within_checkBuffer_of_the_goal_and_a_goal_star_gives_a_star(float bar, float offGoal, bool counts)
    {
        PlayerPrefs.SetInt("level", 3);
        start();
        // The first tap begins play, and the tap after the angles are set is the one judged
        // against the goal.
        run("tap");
        game.playerPart.localEulerAngles = new Vector3(0f, 0f, bar);
        game.goalPart.localEulerAngles = new Vector3(0f, 0f, bar + offGoal);
        game.goalStar.enabled = true;
        run("tap");
        Assert.Equal(counts ? 1 : 0, game.currentCorrectTaps);
        Assert.Equal(counts ? GameManager.GameState.game : GameManager.GameState.menu, game.currentGameState);
        // With goalStar enabled, a counted tap leaves one star stored, while a miss leaves none
        // and returns to the menu.
        Assert.Equal(counts ? 1 : 0, PlayerPrefs.GetInt("stars"));
    }

    [Theory]
    [InlineData(0f)]
    [InlineData(158f)]
    public void the_bar_passing_the_goal_loses(float bar)
    {
        start();
        // The bar angle is mirrored when the bar runs counter-clockwise, so both directions are
        // tested from the same start.
        game.playerPart.localEulerAngles = new Vector3(0f, 0f, game.isClockwise ? bar : -bar);
        run("tap");
        // The goal is placed 20 degrees ahead in the direction of travel, so the bar reaches it
        // and then passes it.
        float ahead = game.isClockwise ? 20f : -20f;
        game.goalPart.localEulerAngles = new Vector3(0f, 0f, game.playerPart.localEulerAngles.z + ahead);
        // The loop is capped at 60 frames, so the test ends even if the loss never comes.
        for (int i = 0; i < 60 && game.currentGameState == GameManager.GameState.game; i++)
        {
            Host.Frame();
        }
        Assert.Equal(GameManager.GameState.menu, game.currentGameState);
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(game.goalPart.localEulerAngles.z, game.playerPart.localEulerAngles.z)) > game.checkBuffer);
        // The tap button is off right after the loss and is expected back within half a second.
        Assert.False(ui.tapButton.isActive);
        run("wait 0.5");
        Assert.True(ui.tapButton.isActive);
    }

    /// <summary>
    /// Durations fall from 4 s at level 1 to 2.95 s at level 5, yet level 30 gives 3 s. Endless
    /// mode gives 2.25 s at level 1.
    /// </summary>
    [Theory]
    [InlineData(null, 1, 4f)]
    [InlineData(null, 5, 2.95f)]
    [InlineData(null, 30, 3f)]
    [InlineData("endless", 1, 2.25f)]
    public void the_bar_speed_follows_the_level(string mode, int level, float seconds)
    {
        start(mode == null ? [] : ["--mode", mode]);
        game.currentLevel = level;
        // currentSpeed is read only after SetPlayerAnimation recomputes it from the level just
        // set.
        game.SetPlayerAnimation();
        Assert.Equal(seconds, game.currentSpeed, 3);
    }

    /// <summary>
    /// At level 4, two taps with no fails offer a continue, one tap with two fails a free gift, and
    /// one fail nothing. At level 2 nothing is offered.
    /// </summary>
    [Theory]
    [InlineData(4, 2, 0, "continue")]
    [InlineData(4, 1, 2, "free gift")]
    [InlineData(4, 1, 1, "")]
    [InlineData(2, 2, 2, "")]
    public void a_lost_level_offers_a_continue_or_a_free_gift(int level, int correctTaps, int fails, string offer)
    {
        start();
        // A chance of 1 keeps the free gift case from depending on a random roll.
        game.chanceForFreeGift = 1f;
        game.currentLevel = level;
        game.currentCorrectTaps = correctTaps;
        game.numOfFails = fails;
        game.checkShowAds();
        run("wait 0.1");
        Assert.Equal(offer == "continue", shown(ui.continuePanel));
        Assert.Equal(offer == "free gift", shown(ui.freeGiftPanel));
    }

    [Fact]
    public void an_offer_counts_down_and_closes_by_itself()
    {
        start();
        ui.showFreeGift();
        // After 4.1 s the countdown reads 1, and by 5.6 s the panel has closed itself.
        run("wait 4.1");
        Assert.Contains("free gift 1", look());
        run("wait 1.5");
        Assert.False(shown(ui.freeGiftPanel));
    }

    [Theory]
    [InlineData(38, "", true)]
    [InlineData(37, ",39,40", false)]
    public void all_hats_are_bought_without_the_daily_hats(int upTo, string more, bool all)
    {
        // Range(0, upTo + 1) lists ids 0 to upTo. With 0 to 37 plus 39 and 40, id 38 is missing,
        // so not all hats count as bought.
        PlayerPrefs.SetString("hatsbought", string.Join(",", Enumerable.Range(0, upTo + 1)) + more);
        start();
        Assert.Equal(all, HatManager.instance.checkIfAllHatsBought());
    }

    [Fact]
    public void buying_gives_the_one_hat_not_yet_bought()
    {
        // Ids 0 to 38 without 7 leave hat 7 as the only one to buy.
        PlayerPrefs.SetString("hatsbought", string.Join(",", Enumerable.Range(0, 39).Where(i => i != 7)));
        PlayerPrefs.SetInt("stars", 20);
        start();
        run("click HatsButton", "wait 0.5", "click BuyHat", "wait 9");
        Assert.Equal(7, player.currHat);
        Assert.True(HatManager.instance.checkIfAllHatsBought());
    }

    [Fact]
    public void the_new_hat_hint_pulses_while_a_hat_is_affordable()
    {
        PlayerPrefs.SetInt("stars", 20);
        start();
        run("wait 0.1");
        Assert.Contains("new hat hint", look());
        // The hint shows at 0.1 s, is gone at 2.1 s and is back at 8.2 s. Spending one star drops
        // to 19, and then it stays off.
        run("wait 2");
        Assert.DoesNotContain("new hat hint", look());
        run("wait 6.1");
        Assert.Contains("new hat hint", look());
        player.decreasePlayerStar(1);
        run("wait 8.5");
        Assert.DoesNotContain("new hat hint", look());
    }

    [Fact]
    public void the_test_keys_and_the_change_hat_button_cycle_hats()
    {
        start();
        // The hat worn is taken as the last child under hatParent.
        string worn() => HatManager.instance.hatParent.transform.GetChild(HatManager.instance.hatParent.transform.childCount - 1).name;
        run("key RightArrow", "key RightArrow");
        Assert.Equal("hat2", worn());
        run("key LeftArrow");
        Assert.Equal("hat1", worn());
        run("click ChangeHatButton", "click ChangeHatButton");
        Assert.Equal("hat1", worn());
    }

    [Theory]
    [InlineData(0, 2, 0)]
    [InlineData(1, 2, 3)]
    [InlineData(3, 5, 1)]
    public void the_login_reward_comes_on_a_new_day_and_goes_round_after_day_5(int daysAgo, int daysLoggedIn, int claimableDay)
    {
        // The date is stored with DateTime.ToString under the current culture.
        DateTime day = DateTime.UtcNow.Date.AddDays(-daysAgo);
        PlayerPrefs.SetString("lastlogindate", day.ToString());
        PlayerPrefs.SetInt("daysloggedin", daysLoggedIn);
        start();
        run("wait 1");
        // Logged in today, nothing is claimable. Yesterday after 2 days, day 3 is claimable. Three
        // days ago after 5 days, it goes round to day 1.
        Assert.Equal(claimableDay > 0, look().Contains("daily reward"));
        for (int i = 1; i <= 5; i++)
        {
            Assert.Equal(i == claimableDay, ui.allRewardButtons[i - 1].isClaimable);
        }
    }

    [Fact]
    public void every_colour_theme_is_parsed()
    {
        // German culture writes decimals with a comma, so the colours must parse the same
        // regardless of culture.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        start();
        ColorScheme.gameTheme[] themes = ui.actualColorScheme.allThemes;
        Assert.Equal(31, themes.Length);
        Assert.Equal(new Color(27 / 255f, 188 / 255f, 155 / 255f), themes[0].bgNormal);
        Assert.Equal(new Color(162 / 255f, 162 / 255f, 162 / 255f), themes[20].goalCircle);
        Assert.Equal(0.41402533949075f, themes[21].bgNormal.r);
        Assert.Equal(Color.white, themes[21].textColor);
        Assert.Equal(new Color(0.86274509803922f, 0.36470588235294f, 0.36470588235294f), themes[21].bgWrong);
        Assert.Equal(new Color(0.93333333333333f, 0.8f, 0.24705882352941f), themes[21].goalCircle);
    }

    [Fact]
    public void an_achievement_comes_every_10_levels()
    {
        start();
        // Levels 9, 10, 25 and 60 are expected to report only the level 10 and level 20
        // achievements.
        foreach (int level in new[] { 9, 10, 25, 60 })
        {
            game.currentLevel = level;
            SocialManager.Instance.checkAchievements();
        }
        run("click AchievementsButton");
        Assert.Contains("achievements {achievement_level_10=100, achievement_level_20=100}", said);
    }

    [Fact]
    public void the_rate_me_panel_comes_at_levels_6_11_16_at_most_three_times()
    {
        start();
        // Levels 5 and 12 show nothing, and 6, 11 and 16 show the panel. The repeated 6 does not
        // push the count, kept in PlayerPrefs, beyond three.
        foreach (int level in new[] { 5, 6, 11, 12, 16, 6 })
        {
            game.currentLevel = level;
            SocialManager.Instance.requestStoreReview();
        }
        Assert.Equal(3, player.shownRateMe);
        Assert.Equal(3, PlayerPrefs.GetInt("shownrateme"));
    }
}
