/*
 * Keeps the player's progress in fields mirrored to PlayerPrefs. Awake loads stars, level, current
 * hat, bought hats, best endless score, ads flag, rate-me count and login data, then hands the
 * level to GameManager. Each change method updates its field and writes the key back at once, and
 * star changes also refresh the star text and UIManager's buy-hat check. Bought hats are kept as a
 * comma-separated list of hat indexes.
 */
using UnityEngine;
using System;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance;

    public int currStars;
    public int currLevel;
    public int currHat;
    public string hatsBought;
    public int highestEndless;
    public bool boughtAds;
    public int shownRateMe;
    public int daysLoggedIn;
    public string lastLoginDate;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        currStars = PlayerPrefs.GetInt("stars", 0);
        currLevel = PlayerPrefs.GetInt("level", 1);
        currHat = PlayerPrefs.GetInt("hat", 0);
        hatsBought = PlayerPrefs.GetString("hatsbought", "0");
        highestEndless = PlayerPrefs.GetInt("highestendless", 0);
        boughtAds = PlayerPrefs.GetInt("boughtads", 0) == 1;
        shownRateMe = PlayerPrefs.GetInt("shownrateme", 0);
        updateLastDayPayout();

        //the game opens at the saved level
        GameManager.instance.currentLevel = currLevel;
    }

    void starsChanged()
    {
        PlayerPrefs.SetInt("stars", currStars);
        UIManager.instance.starText.text = "" + currStars;
        UIManager.instance.checkCanBuyHat();
    }

    public void increasePlayerStar()
    {
        currStars++;
        starsChanged();
    }

    public void decreasePlayerStar(int amount)
    {
        currStars -= amount;
        starsChanged();
    }

    public void increasePlayerLevel()
    {
        currLevel++;
        PlayerPrefs.SetInt("level", currLevel);
    }

    public void changeHat(int hatIndex)
    {
        currHat = hatIndex;
        PlayerPrefs.SetInt("hat", currHat);
    }

    public void boughtHat(int hatIndex)
    {
        // Duplicates are skipped: on "0", boughtHat(3) gives "0,3", and a second boughtHat(3)
        // changes nothing.
        if (Array.IndexOf(hatsBought.Split(','), "" + hatIndex) < 0)
        {
            hatsBought += "," + hatIndex;
            PlayerPrefs.SetString("hatsbought", hatsBought);
        }
    }

    public int numOfHatsBought()
    {
        // Counts the list entries, so "0,3" gives 2.
        return hatsBought.Split(',').Length;
    }

    public void updateEndlessScore(int score)
    {
        highestEndless = score;
        PlayerPrefs.SetInt("highestendless", highestEndless);
    }

    public void adsRemoved()
    {
        boughtAds = true;
        PlayerPrefs.SetInt("boughtads", 1);
        SocialManager.Instance.stopBannerAd();
    }

    public void increaseShownRateMe()
    {
        shownRateMe++;
        PlayerPrefs.SetInt("shownrateme", shownRateMe);
    }

    //a new day: the next day's reward can be claimed
    public void checkLoginReward()
    {
        // Today's date at midnight UTC; a reward is offered when the saved date is earlier than
        // this.
        DateTime today = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day);
        if (lastLoginDate == "" || DateTime.Parse(lastLoginDate) < today)
        {
            // The reward day cycles from 1 to 5, going back to 1 after day 5, and day d opens the
            // button at index d - 1.
            int rewardDay = daysLoggedIn + 1;
            if (rewardDay > 5)
            {
                rewardDay = 1;
            }
            UIManager.instance.allRewardButtons[rewardDay - 1].isClaimable = true;
            UIManager.instance.triggerDailyReward();
        }
    }

    public void updateLastDayPayout()
    {
        daysLoggedIn = PlayerPrefs.GetInt("daysloggedin", 0);
        lastLoginDate = PlayerPrefs.GetString("lastlogindate", "");
    }
}
