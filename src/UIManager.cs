/*
 * Runs the game's screen interface: panels slide, scale and fade in and out through DOTween, and
 * theme colours are applied to the background, the lock, the hat and the text. Awake makes one
 * shared instance and parses the embedded colour table into targetScheme; loadCurrentGameTheme
 * later picks a theme from actualColorScheme by level. Showing and hiding panels hides and
 * restores social media through the wasSocialShowing flag. The daily reward, hat inventory,
 * settings and reward-ad countdown each chain timed coroutines or tweens. They also call the
 * GameManager, PlayerManager, HatManager, SocialManager and AudioScript singletons.
 */
using System.Collections;
using System.Collections.Generic;
using DigitalRuby.LightningBolt;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Globalization;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the first live instance; other scripts and this class's own methods reach
	/// the UI through it.
	/// </summary>
	public static UIManager instance;

	[Header("Text Elements")]
	public TextMeshPro counterText;
	public TextMeshProUGUI statusText;
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI starText;
	public TextMeshProUGUI levelSelectText;
	public TextMeshProUGUI newhatText;
	public TextMeshProUGUI howtoplayText;
	public TextMeshProUGUI loginRewardText;
	public TextMeshProUGUI[] allButtonText;

	[Header("Button Elements")]
	public ButtonPress tapButton;
	public RectTransform changeSkinButton;
	public RectTransform buyIAPButton;

	[Header("Other UI Elements")]
	public Image gameBackground;
	public Image gameForeground;
	public RectTransform settingsPanel;
	public RectTransform freeGiftPanel;
	public RectTransform continuePanel;
	public RectTransform rateMePanel;
	public RectTransform hatsPanel;
	public RectTransform howtoplayPanel;
	public RectTransform dailyRewardPanel;
	public Transform hatSelectContent;
	public GameObject hatScrollView;
	public Image playerStar;
	public Image hatScrollBG;
	public Image gcButton;
	public GameObject levelSelectParent;
	/// <summary>
	/// Foreground sprites indexed by game mode in updateForegroundBG, from 0 for classic to 4 for
	/// sequence.
	/// </summary>
	public Sprite[] allForegroundBGs;

	[Header ("Daily reward elements")]
	public RewardButtonScript[] allRewardButtons;

	[Header("Global Elements")]
	public ColorScheme targetScheme;
	public ColorScheme actualColorScheme;
	/// <summary>
	/// The theme last applied. Its bgNormal is read as the start colour of the next background
	/// transition, before it is replaced.
	/// </summary>
	public ColorScheme.gameTheme currGameTheme;
	public Color normalColor, loseColor;
	public GameObject buyingParticlesParent;
	public Sprite gcSprite;
	public Sprite androidSprite;

	bool settingsShowing = false;
	bool hatsShowing = false;
	/// <summary>
	/// Level chosen in the settings panel; it is applied only when settings close.
	/// </summary>
	int levelSelect = 0;
	/// <summary>
	/// socialShowing is set from outside; wasSocialShowing records that showPanel hid social media,
	/// so the next hidePanel completion shows it again.
	/// </summary>
	public bool socialShowing = false;
	bool wasSocialShowing = false;
        /// <summary>
        /// Theme table parsed by processOGColor: themes split by ';' and wrapped in double braces,
        /// colours split by '|', and each channel is "a/b", a decimal or "random".
        /// </summary>
        string ogColor = "{{27/255,188/255,155/255|25/255, 72/255, 106/255|18/255, 46/255, 74/255|231/255, 43/255, 92/255|255/255,255/255,255/255|220/255,93/255,93/255|238/255, 204/255, 63/255}};"
            + "{{96/255, 65/255, 135/255|255/255, 255/255, 255/255|4/255, 20/255, 52/255|231/255, 43/255, 92/255|255/255,255/255,255/255|220/255,93/255,93/255|238/255, 204/255, 63/255}};"
            + "{{210/255,121/255,62/255|25/255, 72/255, 106/255|36/255, 31/255, 24/255|231/255, 43/255, 92/255|255/255,255/255,255/255|220/255,93/255,93/255|238/255, 204/255, 63/255}};"
            + "{{14/255,160/255,177/255|77/255, 48/255, 6/255|35/255, 22/255, 7/255|231/255, 43/255, 92/255|255/255,255/255,255/255|220/255,93/255,93/255|238/255, 204/255, 63/255}};"
            + "{{122/255,119/255,89/255|255/255, 255/255, 255/255|0/255, 0/255, 0/255|231/255, 43/255, 92/255|255/255,255/255,255/255|220/255,93/255,93/255|238/255, 204/255, 63/255}};"
            + "{{198/255, 88/255, 194/255|255/255, 255/255, 255/255|58/255, 38/255, 34/255|231/255, 43/255, 92/255|255/255,255/255,255/255|220/255,93/255,93/255|238/255, 204/255, 63/255}};"
            + "{{93/255,210/255,217/255|255/255, 255/255, 255/255|30/255, 4/255, 46/255|231/255, 43/255, 92/255|255/255,255/255,255/255|220/255,93/255,93/255|238/255, 204/255, 63/255}};"
            + "{{111/255,144/255,146/255|255/255, 255/255, 255/255|38/255, 2/255, 33/255|231/255, 43/255, 92/255|255/255,255/255,255/255|220/255,93/255,93/255|238/255, 204/255, 63/255}};"
            + "{{56/255,75/255,58/255|255/255, 255/255, 255/255|30/255, 4/255, 46/255|231/255, 43/255, 92/255|255/255,255/255,255/255|220/255,93/255,93/255|238/255, 204/255, 63/255}};"
            + "{{11/255,14/255,46/255|255/255, 255/255, 255/255|88/255, 2/255, 33/255|231/255, 43/255, 92/255|255/255,255/255,255/255|220/255,93/255,93/255|238/255, 204/255, 63/255}};"
            + "{{200/255,175/255,77/255|255/255, 255/255, 255/255|37/255, 35/255, 29/255|231/255, 43/255, 92/255|255/255,255/255,255/255|220/255,93/255,93/255|238/255, 204/255, 63/255}};"
            + "{{0/255,0/255,0/255|0/255, 0/255, 0/255|0/255, 0/255, 0/255|231/255, 43/255, 92/255|255/255,255/255,255/255|220/255,93/255,93/255|238/255, 204/255, 63/255}};"
            + "{{139/255,200/255,187/255|214/255, 77/255, 68/255|214/255, 77/255, 68/255|103/255, 6/255, 68/255|64/255,98/255,175/255|64/255,98/255,175/255|64/255,98/255,175/255}};"
            + "{{103/255,150/255,162/255|253/255, 153/255, 84/255|253/255, 153/255, 84/255|71/255, 65/255, 57/255|107/255, 91/255, 29/255|64/255,98/255,175/255|70/255, 160/255, 111/255}};"
            + "{{46/255,169/255,113/255|253/255, 153/255, 84/255|14/255, 83/255, 33/255|130/255, 121/255, 59/255|107/255, 91/255, 29/255|64/255,98/255,175/255|122/255, 198/255, 157/255}};"
            + "{{156/255,161/255,151/255|253/255, 153/255, 84/255|170/255, 212/255, 158/255|111/255,98/255,123/255|60/255,16/255,100/255|64/255,98/255,175/255|60/255,16/255,100/255}};"
            + "{{178/255,202/255,108/255|253/255, 153/255, 84/255|183/255, 213/255, 106/255|216/255,31/255,120/255|60/255,16/255,100/255|64/255,98/255,175/255|33/255,159/255,216/255}};"
            + "{{184/255,229/255,209/255|253/255, 153/255, 84/255|139/255, 25/255, 126/255|60/255,243/255,253/255|60/255,16/255,100/255|64/255,98/255,175/255|228/255,253/255,242/255}};"
            + "{{24/255,101/255,227/255|9/255, 115/255, 206/255|9/255, 115/255, 206/255|85/255,165/255,234/255|85/255,165/255,234/255|85/255,165/255,234/255|197/255,211/255,231/255}};"
            + "{{20/255,119/255,143/255|186/255, 67/255, 186/255|186/255, 67/255, 186/255|54/255,56/255,144/255|85/255,165/255,234/255|85/255,165/255,234/255|53/255,233/255,66/255}};"
            + "{{255/255,255/255,255/255|255/255,255/255,255/255|255/255,255/255,255/255|0/255, 0/255, 0/255|0/255,0/255,0/255|random,random,random|162/255, 162/255, 162/255}};"
            + "{{0.41402533949075,0.52388082096534,0.86495796445057|0.34850852067979,0.38270706514954,0.15764396831284|0.52217543382299,0.20251626297949,0.69083189623935|0.81168009471692,0.90735190729953,0.86350598319597|1,1,1|0.86274509803922,0.36470588235294,0.36470588235294|0.93333333333333,0.8,0.24705882352941}};"
            + "{{0.48544056969017,0.79965478265642,0.79793210644179|0.84491296710675,0.45223816319007,0.7668087355638|0.75441862072536,0.51375853107952,0.7396318534108|0.9925602753612,0.96054799573521,0.93016432175886|1,1,1|0.86274509803922,0.36470588235294,0.36470588235294|0.93333333333333,0.8,0.24705882352941}};"
            + "{{0.58691707886146,0.31534442459948,0.99374424339912|0.85949880902632,0.59648330537439,0.09491342729652|0.2099725726107,0.0090278680478352,0.73137827996694|0.27475140442827,0.74685422598703,0.37897616409649|1,1,1|0.86274509803922,0.36470588235294,0.36470588235294|0.93333333333333,0.8,0.24705882352941}};"
            + "{{0.10994013031476,0.76377020020213,0.6857547972|0.48087780199986,0.11321821162161,0.85848272445|0.51914992207622,0.35274033497681,0.50680995523|0.95491760361703,0.3001639914234,0.856203853085|1,1,1|0.86274509803922,0.36470588235294,0.36470588235|0.93333333333333,0.8,0.24705882352941}};"
            + "{{0.44443093680052,0.55075480628328,0.53602920311318|0.042816723251164,0.62066768231833,0.56173672413534|0.10912254271522,0.022575414750062,0.42499570428626|0.90280193924103,0.39219282399499,0.58479288387336|1,1,1|0.86274509803922,0.36470588235294,0.36470588235294|0.93333333333333,0.8,0.24705882352941}};"
            + "{{0.12436090368981,0.13370831456674,0.23564292315191|0.45060941411676,0.39242306043972,0.4543768104419|0.71105309702039,0.66940162175773,0.63305688213234|0.78701799818641,0.41149551906227,0.0051888795593702|1,1,1|0.86274509803922,0.36470588235294,0.36470588235294|0.93333333333333,0.8,0.24705882352941}};"
            + "{{0.46354386185461,0.7816861904141,0.79980228971681|0.27708327038078,0.93852528973414,0.79454456167042|0.91044799467104,0.89944643615719,0.9962524939311|0.015665499966436,0.29005793588704,0.0037284535373228|1,1,1|0.86274509803922,0.36470588235294,0.36470588235294|0.93333333333333,0.8,0.24705882352941}};"
            + "{{0.82809594731224,0.80858647674722,0.91291469052104|0.35720358712468,0.52068880457463,0.21673848583211|0.72373138029302,0.75330858479874,0.85738471236889|0.064860784013225,0.11519691027477,0.11447098809968|1,1,1|0.86274509803922,0.36470588235294,0.36470588235294|0.93333333333333,0.8,0.24705882352941}};"
            + "{{0.084915321359837,0.17180609478234,0.54503500673223|0.40335814859874,0.24040349910055,0.46160938286297|0.26889777801414,0.36495508363701,0.80009068725635|0.12418071745158,0.10531820873978,0.083134289403974|1,1,1|0.86274509803922,0.36470588235294,0.36470588235294|0.93333333333333,0.8,0.24705882352941}};"
            + "{{24/255,0/255,0/255|80/255, 80/255, 80/255|160/255, 160/255, 160/255|48/255,48/255, 48/255|255/255,255/255,255/255|120/255,0/255,0/255|160/255, 0/255, 0/255}}";

	void Awake()
	{
		// Keeps the first instance. Destroy takes effect at the end of the frame, so the lines
		// after this block still run on a duplicate.
		if (instance == null)
		{
			instance = this;
		}
		else if(instance != this)
		{
			Destroy(gameObject);
		}
		processOGColor();
		// Zero-duration move parks the daily reward panel two screen heights below, ready for
		// triggerDailyReward to slide it up.
		dailyRewardPanel.DOLocalMoveY(-Screen.height*2f, 0f);
	}

	public void triggerBuyingParticles()
	{
		// Assumes every child of the parent carries a ParticleSystem; GetComponent would return
		// null otherwise.
		for (int i = 0; i < buyingParticlesParent.transform.childCount; i++)
		{
			buyingParticlesParent.transform.GetChild(i).GetComponent<ParticleSystem>().Play();
		}
	}

	public void updateForegroundBG()
	{
		// Each mode maps to a fixed sprite index; a mode not listed here leaves the current
		// foreground unchanged.
		if (MenuManager.instance.currGameMode == MenuManager.gamemode.classic)
		{
			gameForeground.sprite = allForegroundBGs[0];
		}
		else if (MenuManager.instance.currGameMode == MenuManager.gamemode.endless)
		{
			gameForeground.sprite = allForegroundBGs[1];
		}
		else if (MenuManager.instance.currGameMode == MenuManager.gamemode.houdini)
		{
			gameForeground.sprite = allForegroundBGs[2];
		}
		else if (MenuManager.instance.currGameMode == MenuManager.gamemode.moving)
		{
			gameForeground.sprite = allForegroundBGs[3];
		}
		else if (MenuManager.instance.currGameMode == MenuManager.gamemode.sequence)
		{
			gameForeground.sprite = allForegroundBGs[4];
		}
	}

	public void triggerHowToPlay()
	{
		showPanel(howtoplayPanel);
	}

	public void triggerDailyReward()
	{
		// Slides up from the off-screen spot set in Awake.
		dailyRewardPanel.DOLocalMoveY(0f, 0.5f).SetEase(Ease.OutExpo);
	}

	/// <summary>
	/// rewardID is 1-based: it is stored as the day count, and rewardID-1 indexes allRewardButtons.
	/// </summary>
	public void hideDailyReward(int rewardID)
	{
		PlayerPrefs.SetInt("daysloggedin", rewardID);
		// Built from the year, month and day alone, so the stored value is midnight UTC of today,
		// written with the current culture's ToString format.
		DateTime todayDate = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day);
		PlayerPrefs.SetString("lastlogindate", todayDate.ToString());

		PlayerManager.instance.updateLastDayPayout();
		SocialManager.Instance.reportDailyClaims();

		// Stops any running tween on the reward image without jumping it to its end state.
		instance.allRewardButtons[rewardID-1].rewardImage.DOKill(false);

		StartCoroutine(startDailyPayout(rewardID));
	}

	IEnumerator startDailyPayout(int rewardID)
	{
		// The short wait lets the panel's click handling finish before the payout starts.
		yield return new WaitForSeconds(0.1f);

		bool isCoinReward = false;
		int coinReward = 0;
		int pickedHat = 0;
		// IDs 1, 3 and 4 pay SocialManager coin amounts, and 2 and 5 give hats 39 and 40. Any
		// other ID falls to the hat branch with pickedHat 0.
		if (rewardID == 1)
		{
			isCoinReward = true;
			coinReward = SocialManager.Instance.day1_reward;
		}
		else if (rewardID == 2)
		{
			isCoinReward = false;
			pickedHat = 39;
		}
		else if (rewardID == 3)
		{
			isCoinReward = true;
			coinReward = SocialManager.Instance.day3_reward;
		}
		else if (rewardID == 4)
		{
			isCoinReward = true;
			coinReward = SocialManager.Instance.day4_reward;
		}
		else if (rewardID == 5)
		{
			pickedHat = 40;
			isCoinReward = false;
		}

		yield return new WaitForSeconds(0.2f);
		// Coin path: animate the star count and coin sounds on the open panel, then slide it away
		// after 1.2 s.
		if (isCoinReward)
		{
			StartCoroutine(AnimationManager.instance.animateIncreasePlayerStar(coinReward));
			StartCoroutine(AudioScript.instance.playMultipleCoins(10));
			instance.allRewardButtons[rewardID-1].triggerStarReward();

			yield return new WaitForSeconds(1.2f);
			dailyRewardPanel.DOLocalMoveY(-Screen.height*2f, 0.5f).SetEase(Ease.InExpo);
		}
		else
		{
			// Hat path: slide the panel away first, then cheer at +0.2 s, grant the hat and burst
			// particles at +0.5 s, and equip it at +1.0 s.
			dailyRewardPanel.DOLocalMoveY(-Screen.height*2f, 0.5f).SetEase(Ease.InExpo);
			yield return new WaitForSeconds(0.2f);
			AudioScript.instance.playCheering();
			AudioScript.instance.playPartyHorn();

			yield return new WaitForSeconds(0.3f);
			PlayerManager.instance.boughtHat(pickedHat);
			foreach (Transform thisParticle in buyingParticlesParent.transform)
			{
				thisParticle.GetComponent<ParticleSystem>().Play();
			}

			yield return new WaitForSeconds(0.5f);

			// The hat is recorded as bought before it is equipped, so changeHat runs on a hat the
			// player already owns.
			HatManager.instance.changeHat(pickedHat, false);
		}
	}

	public void hideHowToPlay()
	{
		hidePanel(howtoplayPanel);
	}

	public void triggerHatsPanel()
	{
		// Clicks are ignored while a hat change animates, which keeps the panel from closing
		// mid-animation.
		if (!HatManager.instance.isHatAnimating)
		{
			// Killing running tweens first stops a half-finished open or close from fighting the
			// new one.
			hatsPanel.DOKill();
			if (hatsShowing)
			{
				hideHatsPanel();
			}
			else
			{
				// The panel opens only outside active gameplay; a tap during play does nothing
				// when it is closed.
				if (GameManager.instance.currentGameState != GameManager.GameState.game)
				{
					SocialManager.Instance.reportOpenHatInventory();
					hatScrollView.SetActive(true);
					initHatsPanel();
					// Zero-duration scale makes the panel visible at once; showHatPanel fades and
					// slides it in after a short delay.
					hatsPanel.DOScale(1f, 0f).SetEase(Ease.OutExpo);
					StartCoroutine(showHatPanel());
					hatsShowing = true;

					// Settings and hats never stay open together; opening one closes the other.
					if (settingsShowing)
					{
						hideSettings();
					}
				}
			}
		}
	}

	public IEnumerator showHatPanel()
	{
		// The 0.11 s wait gives the populate coroutine started in initHatsPanel a head start
		// before the fade-in.
		yield return new WaitForSeconds(0.11f);

		if (GameManager.instance.is2D)
		{
			// In 2D the scroll background fades to full opacity; in 3D it fades to 0.4, so the 3D
			// scene behind stays partly visible.
			hatScrollBG.DOFade(1f, 0.2f).SetEase(Ease.OutExpo);	
		}
		else
		{
			hatScrollBG.DOFade(0.4f, 0.2f).SetEase(Ease.OutExpo);				
		}
	
		hatsPanel.DOLocalMoveY(0f, 0.4f).SetEase(Ease.OutExpo);

		if (GameManager.instance.is2D)
		{
			// Starts at child 1, so child 0 of the content is left untouched; the selection image
			// returns to its own stored target alpha, not to 1.
			for (int i = 1; i < hatSelectContent.childCount; i++)
			{
				hatSelectContent.GetChild(i).GetComponent<SelectHatScript>().actualHatImage.DOFade(1f, 0.2f).SetEase(Ease.OutExpo);
				hatSelectContent.GetChild(i).GetComponent<SelectHatScript>().selectedImage.DOFade(hatSelectContent.GetChild(i).GetComponent<SelectHatScript>().initSelectTargetAlpha, 0.2f).SetEase(Ease.OutExpo);
			}
		}
	}

	public void initHatsPanel()
	{
		// The 2D and 3D views fill the scroll list through separate HatManager coroutines.
		if (GameManager.instance.is2D)
		{
			StartCoroutine(HatManager.instance.populateSelectScroll());
		}
		else
		{
			StartCoroutine(HatManager.instance.populateSelectScroll3D());
		}
	}

	public void hideHatsPanel()
	{
		if (!HatManager.instance.isHatAnimating)
		{
			hatsPanel.DOKill();
			hatsShowing = false;
			hatScrollBG.DOFade(0f, 0.2f).SetEase(Ease.OutExpo);

			// As when showing, child 0 is skipped. In 2D the images fade; in 3D the child
			// transforms shrink to zero.
			for (int i = 1; i < hatSelectContent.childCount; i++)
			{
				if (GameManager.instance.is2D)
				{					
					hatSelectContent.GetChild(i).GetComponent<SelectHatScript>().actualHatImage.DOFade(0f, 0.2f).SetEase(Ease.OutExpo);	
					hatSelectContent.GetChild(i).GetComponent<SelectHatScript>().selectedImage.DOFade(0f, 0.2f).SetEase(Ease.OutExpo);
				}
				else
				{
					hatSelectContent.GetChild(i).DOScale(0f, 0.1f).SetEase(Ease.OutExpo);
				}
			}

			// Relative drop of 100 units; only after it completes is the scroll view turned off
			// and the panel scaled to zero.
			hatsPanel.DOBlendableLocalMoveBy(new Vector3(0f, -100f, 0f), 0.4f).SetEase(Ease.OutExpo).OnComplete(() => {
				hatScrollView.SetActive(false);
				hatsPanel.DOScale(0f, 0f);
			});
		}
	}

	public void showRateMePanel()
	{
		showPanel(rateMePanel);
	}

	public void hideRateMePanel()
	{
		hidePanel(rateMePanel);
	}

	public void loadCurrentGameTheme(bool withTransit = false, float timeTransit = 2f)
	{
		// The gradient runs from the previous theme's bgNormal (key 0) to the new one (key 1), so
		// the background blends between themes.
		Gradient bgGradient = new Gradient(); 
		GradientColorKey[] gck; 
		GradientAlphaKey[] gak = new GradientAlphaKey[1];
		gak[0].alpha = 1.0f; 
		gak[0].time = 0.0f; 
		gck = new GradientColorKey[2];
		gck[0].color = currGameTheme.bgNormal;
		// One theme per ten levels, capped at the last. Level 37 gives theme 3; a level past the
		// table uses the final theme.
		int thisSchemeNum = GameManager.instance.currentLevel / 10;
		if (thisSchemeNum >= actualColorScheme.allThemes.Length)
		{
			thisSchemeNum = actualColorScheme.allThemes.Length - 1;
		}

		currGameTheme = actualColorScheme.allThemes[thisSchemeNum];
		// The lock top takes the lock body colour, so the stored top colour of the theme is not
		// used here.
		currGameTheme.lockTop = currGameTheme.lockBody;
		normalColor = currGameTheme.bgNormal;
		// With withTransit false every tween below gets duration 0 and the colours change at once.
		float transitFloat = 0f;

		if (withTransit)
		{
			transitFloat = timeTransit;
		}

		gck[1].color = normalColor;	
		gck[1].time = 1f;
		bgGradient.SetKeys(gck, gak);

		// The background tween is skipped when the old and new colours match, so staying on one
		// theme starts no tween.
		if (gck[0].color != gck[1].color)
		{
			gameBackground.DOGradientColor(bgGradient, transitFloat).SetEase(Ease.OutExpo);
		}
		if (GameManager.instance.is2D)
		{
			GameManager.instance.lockInnerCircleSprite.DOColor(normalColor, transitFloat).SetEase(Ease.OutExpo);
			GameManager.instance.lockInnerCircleBackSprite.DOColor(normalColor, transitFloat).SetEase(Ease.OutExpo);
		}
		else
		{
			GameManager.instance.lockInnerCircle.material.DOColor(normalColor, transitFloat).SetEase(Ease.OutExpo);	
		}
		loseColor = currGameTheme.bgWrong;
		// Only the default hat is tinted to the theme, at 0.7 alpha. In 2D that is the hat named
		// "original"; in 3D it is hat 0 in PlayerManager.
		if (HatManager.instance.hatParent.transform.childCount > 0)
		{
			if (GameManager.instance.is2D)
			{
				if (HatManager.instance.hatParent.GetComponentInChildren<LockTopScript>().hatName == "original")
				{
					HatManager.instance.hatParent.GetComponentInChildren<SpriteRenderer>().DOColor(new Color(currGameTheme.lockTop.r, currGameTheme.lockTop.g, currGameTheme.lockTop.b, 0.7f), transitFloat).SetEase(Ease.OutExpo);
				}
			}
			else
			{
				if (PlayerManager.instance.currHat == 0)
				{
					HatManager.instance.hatParent.transform.GetChild(0).GetComponent<MeshRenderer>().material.DOColor(new Color(currGameTheme.lockTop.r, currGameTheme.lockTop.g, currGameTheme.lockTop.b, 0.7f), transitFloat).SetEase(Ease.OutExpo);
				}
			}
		}
		// Sequence mode leaves the goal marker colour alone; the null check allows calls before
		// MenuManager exists.
		if (MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.sequence)
		{
		}
		else
		{
			GameManager.instance.goalMarker.GetComponent<MeshRenderer>().material.DOColor(currGameTheme.goalCircle, transitFloat).SetEase(Ease.OutExpo);			
		}
		if (GameManager.instance.is2D)
		{
			GameManager.instance.lockBase.GetComponent<SpriteRenderer>().DOColor(currGameTheme.lockBody, transitFloat).SetEase(Ease.OutExpo);
		}
		else
		{
			GameManager.instance.lockBase.GetComponent<MeshRenderer>().material.DOColor(currGameTheme.lockBody, transitFloat).SetEase(Ease.OutExpo);
		}

		TextMeshPro[] allText = GameManager.instance.playerPart.GetComponentsInChildren<TextMeshPro>();
		foreach (TextMeshPro thisText in allText)
		{
			thisText.color = currGameTheme.playerBar;	
		}

		changeTextColor (statusText, currGameTheme.textColor);
		changeTextColor (levelText, currGameTheme.textColor);
		changeTextColor (starText, currGameTheme.textColor);
		// The new-hat label keeps its current alpha, so a theme change does not reveal or hide it;
		// only its RGB changes.
		float currAlpha = newhatText.color.a;
		newhatText.DOColor (new Color(currGameTheme.textColor.r, currGameTheme.textColor.g, currGameTheme.textColor.b, currAlpha), 0f);
		// The star icon is set to alpha 0.7 and the counter to 0.5, while the other text gets the
		// full alpha of the theme colour.
		playerStar.color = new Color(currGameTheme.textColor.r, currGameTheme.textColor.g, currGameTheme.textColor.b, 0.7f);
		counterText.color = new Color(currGameTheme.textColor.r, currGameTheme.textColor.g, currGameTheme.textColor.b, 0.5f);
		for (int i = 0; i < allButtonText.Length; i++)
		{
			allButtonText[i].color = currGameTheme.textColor;
		}
	}

	public void checkCanBuyHat()
	{
		// Cancels every pending Invoke on this component, so repeated calls never stack more than
		// one 8-second loop.
		CancelInvoke();
		// Pulses the skin button only when stars cover the hat cost and some hat is still
		// unbought.
		if ((PlayerManager.instance.currStars >= HatManager.instance.costPerHat) && !HatManager.instance.checkIfAllHatsBought())
		{
			Sequence s = DOTween.Sequence();

			// Sequence: show the label, pulse the button twice (the second after a 0.25 s delay),
			// then fade the label.
			s.Append(newhatText.DOFade(1f, 0.01f)).Append(changeSkinButton.DOScale(1.1f, 0.2f).SetEase(Ease.InExpo)).Append(changeSkinButton.DOScale(1f, 0.05f).SetEase(Ease.OutExpo)).
				Append(changeSkinButton.DOScale(1.1f, 0.2f).SetEase(Ease.InExpo).SetDelay(0.25f)).Append(changeSkinButton.DOScale(1f, 0.05f).SetEase(Ease.OutExpo)).
				Append(newhatText.DOFade(0f, 0.2f));
			// Reschedules itself while a hat is affordable, so the pulse repeats every 8 s.
			Invoke("checkCanBuyHat", 8f);
		}
		else
		{
			// When nothing can be bought, the button and label reset at once and no repeat is
			// scheduled.
			changeSkinButton.DOScale(1f, 0f);
			newhatText.DOFade(0f, 0f);
		}
	}

	/// <summary>
	/// Alpha defaults to 0.7 unless a caller passes another value.
	/// </summary>
	void changeTextColor(TextMeshProUGUI thisTMP, Color thisColor, float alphaLevel = 0.7f)
	{
		thisTMP.color = new Color(thisColor.r, thisColor.g, thisColor.b, alphaLevel);
	}

	public void triggerSettings()
	{
		settingsPanel.DOKill();
		if (settingsShowing)
		{
			settingsPanel.GetComponent<FadeScript>().fadeOut(0.3f);
			settingsPanel.DOScale(0f, 0.05f).SetDelay(0.3f).SetEase(Ease.InExpo);
			settingsShowing = false;
			if (levelSelect != GameManager.instance.currentLevel)
			{
				GameManager.instance.numOfFails = 0;
				GameManager.instance.loadLevel(levelSelect);
			}
		}
		else
		{
			// Opening is blocked during active gameplay, matching the hats panel rule.
			if (GameManager.instance.currentGameState != GameManager.GameState.game)
			{
				hideHatsPanel();
				// The picker starts at the level being played each time the panel opens.
				levelSelect = GameManager.instance.currentLevel;
				levelSelectText.text = "Level: " + GameManager.instance.currentLevel;
				if (PlayerManager.instance.boughtAds)
				{
					// The purchase button is hidden once ad removal is owned.
					buyIAPButton.DOScale(0f, 0f);
				}
				else
				{
					buyIAPButton.DOScale(1f, 0f);
				}
				settingsPanel.DOScale(1f, 0f).SetEase(Ease.OutExpo);
				settingsPanel.GetComponent<FadeScript>().fadeIn(0.3f);
				settingsShowing = true;
			}
		}
	}

	public void incrementLevelSelect()
	{
		levelSelect += 1;
		// Wraps within 1 to the highest unlocked level. With currLevel 5, going up from 5 gives 1.
		if (levelSelect > PlayerManager.instance.currLevel)
		{
			levelSelect = 1;
		}

		levelSelectText.text = "Level: " + levelSelect;
	}

	public void decrementLevelSelect()
	{
		levelSelect -= 1;
		// Going down from 1 gives 0, which wraps to currLevel, the highest unlocked level.
		if (levelSelect <= 0)
		{
			levelSelect = PlayerManager.instance.currLevel;
		}

		levelSelectText.text = "Level: " + levelSelect;
	}

	public void hideSettings()
	{
		// Forcing the flag makes triggerSettings take its closing branch, including loading a
		// different selected level.
		settingsShowing = true;
		triggerSettings();
	}

	public void hideFreeGift()
	{
		hidePanel(freeGiftPanel);
	}

	public void showFreeGift()
	{
		// An ad is requested before the panel shows; the label is reset to "5" for the countdown.
		SocialManager.Instance.requestRewardAd();
		showPanel(freeGiftPanel);
		freeGiftPanel.GetComponent<FadeScript>().allChildTexts[2].text = "5";
		StartCoroutine(decrementRewardTimer(freeGiftPanel.GetComponent<FadeScript>().allChildTexts[2]));
	}

	void hidePanel(RectTransform thisPanel)
	{
		// Fades, drops 100 units and collapses to zero scale; social media is restored only after
		// the collapse finishes.
		thisPanel.GetComponent<FadeScript>().fadeOut(0.07f);
		thisPanel.DOBlendableLocalMoveBy(new Vector3(0f, -100f, 0f), 0.05f);
		thisPanel.DOScale(0f, 0.05f).SetDelay(0.1f).SetEase(Ease.OutExpo).OnComplete(() => {
			if (wasSocialShowing)
			{
				SocialManager.Instance.showSocialMedia();
				wasSocialShowing = false;
			}
		});
	}

	void showPanel(RectTransform thisPanel)
	{
		// Records that social media was visible so hidePanel can bring it back.
		if (socialShowing)
		{
			wasSocialShowing = true;
			SocialManager.Instance.hideSocialMedia();
		}
		// Moves back to local Y 0, undoing the 100-unit drop from initPanel or hidePanel.
		thisPanel.DOLocalMoveY(0f, 0.05f).SetEase(Ease.OutExpo);
		thisPanel.GetComponent<FadeScript>().fadeIn(0.1f);
		thisPanel.DOScale(1f, 0f);
	}

	void initPanel(RectTransform thisPanel)
	{
		// Puts a panel in the same hidden state that hidePanel leaves, so showPanel can be used on
		// it directly.
		thisPanel.DOScale(0f, 0f);
		thisPanel.GetComponent<FadeScript>().fadeOut(0f);
		thisPanel.DOBlendableLocalMoveBy(new Vector3(0f, -100f, 0f), 0f);
	}

	public void hideContinue()
	{
		hidePanel(continuePanel);
	}

	public void showContinue()
	{
		SocialManager.Instance.requestRewardAd();
		showPanel(continuePanel);
		continuePanel.GetComponent<FadeScript>().allChildTexts[2].text = "5";
		StartCoroutine(decrementRewardTimer(continuePanel.GetComponent<FadeScript>().allChildTexts[2]));
	}

	IEnumerator decrementRewardTimer(TextMeshProUGUI myText)
	{
		// Ticks once per second on a label that holds a whole number. From "5" it shows 4, 3, 2
		// and 1, then clears and closes at the fifth second.
		yield return new WaitForSeconds(1f);

		int myNum = int.Parse(myText.text);
		if (myNum <= 1)
		{
			myText.text = string.Empty;
			// At zero the open panel closes; the continue panel is checked first, so if both were
			// at full scale only it would close.
			if (continuePanel.localScale.x == 1f)
			{
				hideContinue();
			}
			else if (freeGiftPanel.localScale.x == 1f)
			{
				hideFreeGift();
			}
		}
		else
		{
			myNum -= 1;
			myText.text = string.Empty + myNum;

			// The countdown continues only while a panel is at full scale, so closing the panel by
			// hand stops it.
			if (continuePanel.localScale.x == 1f || freeGiftPanel.localScale.x == 1f)
			{
				StartCoroutine(decrementRewardTimer(myText));
			}
		}
	}

	public void updatePlayerLevel()
	{
		levelText.text = "Level: " + GameManager.instance.currentLevel;
	}

	void Start()
	{
		// Sets the starting state: status text cleared and every panel collapsed and faded.
		// checkCanBuyHat then starts the affordability pulse loop.
		statusText.text = string.Empty;
		settingsPanel.DOScale(0f, 0f);
		settingsPanel.GetComponent<FadeScript>().fadeOut(0f);
		initPanel(freeGiftPanel);
		initPanel(continuePanel);
		initPanel(rateMePanel);
		hatsPanel.DOScale(0f, 0f);
		howtoplayPanel.DOScale(0f, 0f);
		howtoplayPanel.GetComponent<FadeScript>().fadeOut(0f);
		checkCanBuyHat();
		gcButton.sprite = androidSprite;
	}

	void Update()
	{
		if (hatSelectContent.gameObject.activeSelf)
		{
			// In 2D, with no touches, content pulled past -scrollXAdjust snaps back to child 1
			// instantly on every frame this holds.
			if (hatSelectContent.localPosition.x > -HatManager.instance.scrollXAdjust && Input.touchCount == 0 && GameManager.instance.is2D)
			{
				HatManager.instance.scrollToChildIsCenter(1, 0f);
			}
		}
	}

	void processOGColor()
	{
		// The table has no trailing ';', so the split gives one entry per theme and no empty last
		// entry.
		string[] allThemesText = ogColor.Split(';');

		targetScheme.allThemes = new ColorScheme.gameTheme[allThemesText.Length];

		for (int i = 0; i < allThemesText.Length; i++)
		{
			string thisThemeText = allThemesText[i];
			ColorScheme.gameTheme thisTheme = new ColorScheme.gameTheme();

				thisThemeText = thisThemeText.Replace("{{", string.Empty);
				thisThemeText = thisThemeText.Replace("}}", string.Empty);
				// Colours in order: bgNormal, lockTop, lockBody, playerBar, textColor, bgWrong,
				// goalCircle; any colour past the seventh is parsed and dropped.
				string[] allColorsText = thisThemeText.Split('|');
				for (int j = 0; j < allColorsText.Length; j++)
				{
					string thisColorText = allColorsText[j]; 					
					string[] allParts = thisColorText.Split(',');
					// Missing channels stay 0; a fourth channel or more overwrites z.
					float x = 0f, y = 0f, z = 0f;
					for (int k = 0; k < allParts.Length; k++)
					{
						string thisColorPart = allParts[k];
						Debug.Log("oneColorPart=" + thisColorPart);

						float formulaFloat = 0f;
						// "a/b" is divided, so "255/255" gives 1. Spaces around the numbers are
						// accepted by the default float parsing style, and the invariant culture
						// fixes '.' as the decimal point.
						if (thisColorPart.Contains("/"))
						{
							float numerator = float.Parse(thisColorPart.Substring(0, thisColorPart.IndexOf('/')), CultureInfo.InvariantCulture);
							float denom = float.Parse(thisColorPart.Substring(thisColorPart.IndexOf('/')+1), CultureInfo.InvariantCulture);
							Debug.Log("numerator=" + numerator + " denom=" + denom);
							formulaFloat = numerator/denom;
						}
						else if (thisColorPart == "random")
						{
							// "random" draws a new channel value each time Awake runs, so such a
							// theme differs between launches.
							formulaFloat = UnityEngine.Random.Range(0f, 1f);
						}
						else
						{
							formulaFloat = float.Parse(thisColorPart, CultureInfo.InvariantCulture);
						}
						Debug.Log("actualvalue=" + formulaFloat);

						if (k == 0)
						{
							x = formulaFloat;
						}
						else if (k == 1)
						{
							y = formulaFloat;
						}
						else
						{
							z = formulaFloat;
						}
					}

					// The three-argument Color constructor leaves alpha at 1.
					Color thisColor = new Color(x, y, z);
					if (j == 0)
					{
						thisTheme.bgNormal = thisColor;
					}
					else if (j == 1)
					{
						thisTheme.lockTop = thisColor;
					}
					else if (j == 2)
					{
						thisTheme.lockBody = thisColor;
					}
					else if (j == 3)
					{
						thisTheme.playerBar = thisColor;
					}
					else if (j == 4)
					{
						thisTheme.textColor = thisColor;
					}
					else if (j == 5)
					{
						thisTheme.bgWrong = thisColor;
					}
					else if (j == 6)
					{
						thisTheme.goalCircle = thisColor;
					}
				}
			targetScheme.allThemes[i] = thisTheme;
		}
	}
}
