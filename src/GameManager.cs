/*
 * Runs a tap-timing lock game: a marker spins around a lock, and each tap is judged by how far the
 * marker is from a goal angle. Taps arrive through playerTap, which acts on currentGameState.
 * resetGame places the goal and leaves the state at readytostart, so the next tap calls startGame.
 * checkPlayerTap scores a tap and then either runs gameWin or places a new goal and restarts the
 * spin, while checkPastGoal, polled from Update, ends the round when the marker sweeps past the
 * goal untapped. Mode behaviour comes from MenuManager.instance.currGameMode, with a missing
 * MenuManager handled like level-based play, and per-round state is kept in fields shared across
 * these methods.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using DG;

public class GameManager : MonoBehaviour
{
    //make this a singleton
    public static GameManager instance;
    /// <summary>
    /// readytostart waits for the first tap; game means the marker is spinning and taps are judged;
    /// gamewon waits for a tap to start the next level; menu follows a loss.
    /// </summary>
    public enum GameState { menu, game, gamewon, readytostart };
    public GameState currentGameState = GameState.menu;

    [Header("Lock Parts")]
    public Transform goalPart;
    public Transform playerPart;

    public Transform goalMarker;
    public Transform wholeLock;
    public Transform lockBase;
    public SpriteRenderer goalStar;
    public MeshRenderer lockInnerCircle;
    public SpriteRenderer lockInnerCircleSprite, lockInnerCircleBackSprite;

    [Header("UI Parts")]
    public RectTransform playerTextPart;
    public RectTransform playerButtonsPart, hatButtonPart;

    //SERIALIZE FIELDS
    //game details
    [Header("Game Details")]
    public float minGoalAngle;
    public float maxGoalAngle;
    /// <summary>
    /// Correct taps in the current run; resetGame clears it, and in level modes the level is won
    /// when it equals currentLevel.
    /// </summary>
    public int currentCorrectTaps;
    /// <summary>
    /// Tolerance in degrees on the absolute shortest angle between marker and goal; checkPastGoal
    /// also derives its pass and fail thresholds from it.
    /// </summary>
    public float checkBuffer;//gotta be close
    /// <summary>
    /// Probability from 0 to 1 that a goal carries a star, rolled in setGoalStar and generateGoals.
    /// </summary>
    public float chanceOfGoalStar;

    //player speed
    [Header("Player Speed")]
    public float playerSpeedAdjustment;
    public float smallestRotateAngle;
    public float angleIncrement;
    public int currentLevel;
    /// <summary>
    /// Seconds for one full 360-degree turn of the marker, as handed to LeanTween, so a larger
    /// value means a slower spin.
    /// </summary>
    public float currentSpeed;
    /// <summary>
    /// Candidate goal angle from setGoalLocation or repickFirstLocation, compared against
    /// newGoalAdjustment by checkGoalLocation.
    /// </summary>
    public float firstLocation;
    public float newGoalAdjustment;

    //shifting details
    [Header("Shifting Goal Details")]
    public float goalAngleIncrement;

    [Header("Sequence Details")]
    //sequence details
    public int maxGoalsOnLock;
    public int currentGoalNum;
    public int completedGoalNum;
    /// <summary>
    /// Numbered goals of sequence mode in creation order; index 0 is the goal a tap is judged
    /// against, and it is destroyed when hit.
    /// </summary>
    public List<GameObject> sequenceGoals;
    /// <summary>
    /// The single optional star goal of sequence mode, null when none exists; hitting it counts as
    /// a correct tap but not toward the level.
    /// </summary>
    public GameObject starGoal;
    public bool starGoalCollected;

    [Header("Player Specific Details")]
    public float largestRotateAngle;
    public bool isClockwise;
    /// <summary>
    /// Recomputed as a positive value by setPlayerSpeed; rotatePlayer negates it for
    /// counterclockwise turns.
    /// </summary>
    public float playerRotateAngle;

    [Header("Prefabs")]
    public GameObject goalParentPrefab;
    public GameObject goalPrefab;

    [Header("Game Mode")]
    public bool is2D;
    //PRIVATE VARIABLES

   
    private bool isPassedGoal = false;
    /// <summary>
    /// Set true on each correct tap and cleared when the level's tap count is reached, which
    /// decides between winning and continuing.
    /// </summary>
    private bool isContinuePlaying = false;

    /// <summary>
    /// Gates checkPastGoal; startGame sets it when there is no MenuManager.
    /// </summary>
    public bool canCheckPassGoal = false;
    /// <summary>
    /// Losses since the last win or ad offer; gameOver increments it, and gameWin and the offers in
    /// checkShowAds clear it.
    /// </summary>
    public  int numOfFails = 0;
    public float actualRotateAngle;

    private int hat3DID = 0;

    public int testIncrement = 1;

    /// <summary>
    /// Limits the continue offer to once per run; resetGame clears it.
    /// </summary>
    public bool seenAContinue = false;
    /// <summary>
    /// Raised by a timer after secondsToShowInterstitial seconds, so checkShowInterstitial shows an
    /// ad regardless of the level interval.
    /// </summary>
    public bool interstitialAfterSomeTime = false;

    //tweening
    public bool testTween = true;
    public AnimationCurve speedCurve;
    public int starsThisLevel;

    public float baseSpeed;
    public float levelSpeedIncrement;
    public float levelOneSpeed;
    public float levelToLowerSpeedCurve;
    public float lowerSpeedCurveBase;
    public float baseGoalDistance;
    public float currentLevelOffset;

    public float randomGoalOffset_noStar;
    public float randomGoalOffset_star;

    [Header("Ad details")]
    public float percentForContinue;
    public float percentForFreeGift;
    public float chanceForFreeGift;
    public int minNumberOfFailsForFreeGift;
    public int minLevelForFreeGift;
    public int minLevelForContinue;
    public int levelIntervalForInterstitial;
    public int minLevelToShowInterstitial;
    public float secondsToShowInterstitial;

    private float randomValueTestAvg;
    private float randomRangeTestAvg;

    /// <summary>
    /// Keeps the first instance; a duplicate destroys its whole GameObject, so every other
    /// component on that object goes with it.
    /// </summary>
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
    }

    // Use this for initialization
    void Start()
    {
        // LeanTween is set up before anything else, because each spin of the marker is a LeanTween
        // tween.
        LeanTween.init();

        // A 1440 by 2960 screen gets a smaller lock and shifted UI panels; each tween has duration
        // 0, so the change applies at once.
        if (Screen.width == 1440 && Screen.height == 2960)
        {
            wholeLock.transform.DOScale(.8f,0);
            playerTextPart.DOScale(1f, 0);
            playerButtonsPart.DOScale(1f, 0);
            playerTextPart.DOBlendableLocalMoveBy(new Vector3(-72, -0, 0), 0);
            playerButtonsPart.DOBlendableLocalMoveBy(new Vector3(148f, 218f, 0), 0);



        }

        //remove multitouch
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;

        currentGameState = GameState.menu;

        //show current stars
        UIManager.instance.starText.text = "" + PlayerManager.instance.currStars;

        // In the 3D build without a MenuManager the test hat is worn; otherwise the player's saved
        // hat is used.
        if (!is2D && MenuManager.instance == null)
        {
            //3d test
            HatManager.instance.changeHat(HatManager.instance.TEST3dHatID, true);
        }
        else
        {

            HatManager.instance.changeHat(PlayerManager.instance.currHat, true);
        }

        // resetGame places the goal, leaves the state at readytostart and already calls
        // setupForGameMode; the call at the end runs that setup again after the timer and social
        // setup.
        resetGame();
        startTimerForInterstitial();

        SocialManager.Instance.initMe();


        setupForGameMode();
    }

    /// <summary>
    /// Maps Unity's 0 to 360 Euler angle onto -180 to 180 so angles compare across zero: 350
    /// becomes -10, while 180 stays 180.
    /// </summary>
    public float convertAnglesToPosAndNeg(float angle)
    {
        angle = (angle > 180) ? angle - 360 : angle;//-40-360

        return angle;
    }

    /// <summary>
    /// Sets the level label, counter and instructions for each mode. Endless restarts at level 0
    /// and shows the high score, while hat mode disables tapping and opens the hat panel after a
    /// delay. Every branch ends by loading the theme.
    /// </summary>
    private void setupForGameMode()
    {
        if (MenuManager.instance != null)
        {
            if (MenuManager.instance.currGameMode == MenuManager.gamemode.endless)
            {
                UIManager.instance.levelText.text = "HIGH SCORE:" + PlayerManager.instance.highestEndless;
                AnimationManager.instance.updateCounterText(0);
                // Endless counts from zero; each correct tap raises the level in checkPlayerTap.
                currentLevel = 0;

                UIManager.instance.levelSelectParent.SetActive(false);

                UIManager.instance.howtoplayText.text = "<b>How to Play!</b><br><br>Just tap the screen once and when the red bar goes to the place where the yellow ball is, tap the screen again!<br><br>Get the most correct taps in a row and beat your high score!";
                setPlayerSpeed();
               
            }
           else if (MenuManager.instance.currGameMode == MenuManager.gamemode.classic || MenuManager.instance.currGameMode == MenuManager.gamemode.moving)
            {


                UIManager.instance.updatePlayerLevel();
                AnimationManager.instance.updateCounterText(currentLevel);

                UIManager.instance.levelSelectParent.SetActive(true);
                UIManager.instance.howtoplayText.text = "<b>How to Play!</b><br><br>Just tap the screen once and when the red bar goes to the place where the yellow ball is, tap the screen again!<br><br>Complete each level's number of correct taps in a row to go to the next level!";
            }
            else if (MenuManager.instance.currGameMode == MenuManager.gamemode.houdini)
            {
                UIManager.instance.updatePlayerLevel();
                AnimationManager.instance.updateCounterText(currentLevel);

                UIManager.instance.levelSelectParent.SetActive(true);
                UIManager.instance.howtoplayText.text = "<b>How to Play!</b><br><br>Just tap the screen once and when the red bar goes to the place where you think the yellow ball was, tap the screen again!<br><br>Complete each level's number of correct taps in a row to go to the next level!";
            }
            else if (MenuManager.instance.currGameMode == MenuManager.gamemode.sequence)
            {
                UIManager.instance.updatePlayerLevel();
                AnimationManager.instance.updateCounterText(currentLevel);

                UIManager.instance.levelSelectParent.SetActive(true);
                UIManager.instance.howtoplayText.text = "<b>How to Play!</b><br><br>Just tap the screen once and when the red bar goes to yellow ball, tap the screen again!<br><br>Complete each level's number of correct taps in the correct sequence to go to the next level!";
            }
            else if (MenuManager.instance.currGameMode == MenuManager.gamemode.hat)
            {
                UIManager.instance.tapButton.isActive = false;
                hatButtonPart.gameObject.SetActive(true);
                UIManager.instance.levelText.text = "Hat Menu";
                playerButtonsPart.gameObject.SetActive(false);

                // Invoke looks the method up by its name string, so renaming activateHatsPanel
                // needs this string changed too.
                Invoke("activateHatsPanel", .7f);
                //hide hat panel or show it
            }
            UIManager.instance.updateForegroundBG();


        }
        else
        {
            UIManager.instance.updatePlayerLevel();
            AnimationManager.instance.updateCounterText(currentLevel);

            UIManager.instance.levelSelectParent.SetActive(true);
            UIManager.instance.howtoplayText.text = "<b>How to Play!</b><br><br>Just tap the screen once and when the red bar goes to the place where the yellow ball is, tap the screen again!<br><br>Complete each level's number of correct taps in a row to go to the next level!";
        }

        UIManager.instance.loadCurrentGameTheme(false, 2);
    }

    private void activateHatsPanel()
    {
        UIManager.instance.hatSelectContent.gameObject.SetActive(true);
        SocialManager.Instance.reportOpenHatInventory();
        UIManager.instance.hatScrollView.SetActive(true);
        UIManager.instance.initHatsPanel();
        // A zero duration sets full scale immediately, before the show coroutine runs.
        UIManager.instance.hatsPanel.DOScale(1.0f, 0).SetEase(Ease.OutExpo);
        StartCoroutine(UIManager.instance.showHatPanel());
    }

    #region interstitial
    //invoke after some time to show an interstitial ad

    private void startTimerForInterstitial()
    {
        // Starts the one-shot timer that raises interstitialAfterSomeTime; checkShowInterstitial
        // restarts it after using the flag.
        Invoke("changeInterstitialBool", secondsToShowInterstitial);
    }

    private void changeInterstitialBool()
    {
        interstitialAfterSomeTime = true;
    }

    /// <summary>
    /// Stops a pending timer, so the flag stays false until startTimerForInterstitial runs again.
    /// </summary>
    public void cancelInterstitialBoolInvoke()
    {
        CancelInvoke("changeInterstitialBool");
    }
    #endregion
    //end items for interstitial


    public float Clamp(float number, float minValue, float maxValue)
    {
        // Bounds are inclusive: Clamp(1.5, 0, 1) returns 1 and Clamp(-2, 0, 1) returns 0.
        if (number <= minValue) return minValue;
        if (number >= maxValue) return maxValue;
        return number;
    }

    //change levels and speed here
    public void SetPlayerAnimation()
    {
        // Every running LeanTween is cancelled first, so a new spin never stacks on an old one;
        // the method then works out a turn duration from currentLevel.
        LeanTween.cancelAll();
        currentSpeed = 0;

        // Level 1 uses levelOneSpeed, except in endless, where the formula reduces to baseSpeed.
        // Levels between 1 and levelToLowerSpeedCurve subtract levelSpeedIncrement times
        // currentLevel * 0.01: baseSpeed 3, increment 1 and level 20 give 2.8 seconds. Level 0,
        // where endless starts, falls to the last branch.
        if (currentLevel == 1)
        {
            //is endless...
            if(MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.endless)
            {
                currentSpeed = baseSpeed - levelSpeedIncrement * (currentLevel - 1f);
            }
            else
            {
                currentSpeed = levelOneSpeed;
            }
         
        }
        else if (currentLevel > 1 && currentLevel < levelToLowerSpeedCurve)
        {

            //less rapid change
            currentSpeed = baseSpeed - levelSpeedIncrement * (currentLevel * .001f / .1f);
        }
        else
        {
            // alpha rises from 0 toward 1 as currentLevel nears lowerSpeedCurveBase and is 1 at or
            // above it, adding duration back: base 150 and level 100 give 1 - 0.5 = 0.5. The next
            // line multiplies by 1000 and then 0.001, leaving alpha unchanged.
            float alpha = 1.0f - Clamp((lowerSpeedCurveBase - currentLevel) / 100f, 0.0f, 1.0f);
            alpha = 1000 * alpha * .001f;
            currentSpeed = baseSpeed - levelSpeedIncrement * (currentLevel * .001f / .1f) + alpha;
        }
        //too fast for endless

        if(MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.endless)
        {
            // Multiplies the turn duration by 0.75, so 2.8 seconds becomes 2.1.
            currentSpeed *= .75f;
        }

        // Cleared so that Update does not restart this spin on every frame.
        testTween = false;
      
        Vector3 positiveAngle;
        // isClockwise picks the sign of the rotation axis, so the 360 degrees are added in the
        // positive or negative z direction.
        if (isClockwise)
            positiveAngle = new Vector3(0, 0, 1);
        else
            positiveAngle = new Vector3(0, 0, -1);

        LeanTween.rotateAroundLocal(playerPart.gameObject, positiveAngle, 360, currentSpeed);

        return;

    }

        // Update is called once per frame
        void Update()
    {
        // Restarts the spin when testTween is still set during play.
        if (currentGameState == GameState.game && testTween)
        {
            SetPlayerAnimation();

        }

        //hat test
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            hat3DID--;
            if (hat3DID < 0)
            {
                hat3DID = 0;
            }
            HatManager.instance.changeHat(hat3DID,true);
        }

        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            hat3DID++;
            if (hat3DID >= HatManager.instance.allHats.Count)
            {
                hat3DID = HatManager.instance.allHats.Count-1;
            }
            HatManager.instance.changeHat(hat3DID, true);
        }
        
        // Polled every frame, but it acts only in game state with canCheckPassGoal set.
        checkPastGoal();
    }

    public void goBackToMenu()
    {
        // Reloads scene index 0; restartGame does the same.
        SceneManager.LoadScene(0);
    }


    //-------------------------------------------------------------------------------------------------------
    //NEW CODE
    //-------------------------------------------------------------------------------------------------------
    private void rotateGoal()
    {
        // The goal is placed before setGoalStar rolls the new star, so setGoalLocation picks its
        // offset range from the previous goal's star state.
        float goalAngle = newGoalPosition();

        AnimationManager.instance.rotateGoal(goalAngle);

        setPlayerSpeed();
        setGoalStar();
    }

    private void setPlayerSpeed()
    {
        // Example: smallestRotateAngle 2, playerSpeedAdjustment 0.5 and level 20 give 2 + 1 + 0.2
        // = 3.2, capped at largestRotateAngle.
        playerRotateAngle = smallestRotateAngle + ((currentLevel / 10f) * playerSpeedAdjustment) + (currentLevel * .01f);
        if (playerRotateAngle > largestRotateAngle)
        {
            playerRotateAngle = largestRotateAngle;
        }

    }

    public void setGoalStar()
    {
        // Random.Range(0f, 1f) includes both ends; with chanceOfGoalStar 0.25, about a quarter of
        // goals show the star.
        float percentOfStar = UnityEngine.Random.Range(0f, 1f);
        if (percentOfStar <= chanceOfGoalStar)
        {
            goalStar.enabled = true;
        }
        else
        {
            goalStar.enabled = false;
        }
    }

    //only generate new location for star at this time
    public float setGoalLocation()
    {
        // Places the goal ahead of the marker in its spin direction by baseGoalDistance, plus
        // currentLevel / currentLevelOffset, a random extra up to the star or no-star range, and
        // one degree per correct tap. Clockwise example: 90 + 20/5 + 8 + 3 taps, from a marker at
        // -10, gives 95. newGoalAdjustment and firstLocation get the same value.
        float randomValue = 0;
        if (goalStar.enabled)
        {
            randomValue = randomGoalOffset_star;
        }
        else
        {
            randomValue = randomGoalOffset_noStar;
        }

        //now adjust player to where goal is
        //you want the goal to be a little bit away from the player's
        float playerAngle = convertAnglesToPosAndNeg(playerPart.localEulerAngles.z);

        // Random.value lies in [0, 1], so goalOffset ranges from 0 to randomValue degrees.
        float goalOffset = UnityEngine.Random.value * randomValue;
        if (!isClockwise)
        {
            newGoalAdjustment = -baseGoalDistance - (currentLevel / currentLevelOffset) - goalOffset + (playerAngle) - currentCorrectTaps;

            firstLocation = -baseGoalDistance - (currentLevel / currentLevelOffset) - goalOffset + (playerAngle) - currentCorrectTaps;
        }
        else
        {
            newGoalAdjustment = baseGoalDistance + (currentLevel / currentLevelOffset) + goalOffset + (playerAngle) + currentCorrectTaps;
            firstLocation = baseGoalDistance + (currentLevel / currentLevelOffset) + goalOffset + (playerAngle) + currentCorrectTaps;
        }

        return newGoalAdjustment;
    }

    //for sequence only
    public void repickFirstLocation()
    {
        // Recomputes only firstLocation, using the star offset range and the current marker angle;
        // newGoalAdjustment keeps its value.
        float randomValue = randomGoalOffset_star;

        float goalOffset = UnityEngine.Random.value * randomValue;

        float playerAngle = convertAnglesToPosAndNeg(playerPart.localEulerAngles.z);


        if (!isClockwise)
        {
            firstLocation = -baseGoalDistance - (currentLevel / currentLevelOffset) - goalOffset + (playerAngle) - currentCorrectTaps;
        }
        else
        {
            firstLocation = baseGoalDistance + (currentLevel / currentLevelOffset) + goalOffset + (playerAngle) + currentCorrectTaps;
        }
    }

    //make sure the goal star is at a certain distance away from the regular goal
    public bool checkGoalLocation()
    {
      

        //make sure regular goal is not too close to the star
        bool isStillOkay = true;

        // Acts only when the star is shown. It returns false when newGoalAdjustment lies within 30
        // degrees either side of firstLocation. Otherwise it moves newGoalAdjustment onto
        // firstLocation when firstLocation is not further along the spin. Right after
        // setGoalLocation both fields are equal, so a star goal yields false with no change.
        if (goalStar.enabled)
        {
            //Give it 30
            if (newGoalAdjustment >= firstLocation - 30 && newGoalAdjustment <= firstLocation + 30)
            {
                //stop process
                isStillOkay = false;
            }
            else
            {
                // Clockwise angles grow along the spin, so a smaller or equal firstLocation lies
                // before the goal; the counterclockwise case mirrors this.
                if (firstLocation <= newGoalAdjustment && isClockwise)
                {
                    newGoalAdjustment = firstLocation;
                }
                else if (firstLocation >= newGoalAdjustment && !isClockwise)
                {
                    newGoalAdjustment = firstLocation;
                }
            }
        }

        return isStillOkay;
    }

    public float newGoalPosition()
    {



        //find new goal position
        float goalPosition = setGoalLocation();


        checkGoalLocation();

        return goalPosition;
    }

    public void rotatePlayer( )
    {

        // setPlayerSpeed leaves playerRotateAngle positive, so this makes it negative for
        // counterclockwise spins; a second call without setPlayerSpeed in between flips it back.
        if (!isClockwise)
        {
            playerRotateAngle = -playerRotateAngle;
        }


        SetPlayerAnimation();
    }

    public void playerTap()
    {
        // The tap handler switches on currentGameState. In readytostart a tap starts play. In menu
        // it runs the ad check and lock exit in endless, or resets for another try otherwise. In
        // game the tap is judged, and in gamewon the next level starts.
        if (currentGameState == GameState.readytostart)
        {
            startGame();
        }//if player is in menu state and taps, reset the game state

        else if (currentGameState == GameState.menu)
        {

            if (MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.endless)
            {
                checkShowAds();
                AnimationManager.instance.transitOutLock();
            }
            else
            {
                resetGame();
            }
        }
        else if (currentGameState == GameState.game)
        {

            checkPlayerTap();
            //if no, restart
            //if yes, contue

        }
        else if (currentGameState == GameState.gamewon)
        {
            if (MenuManager.instance != null)
            {
                if (MenuManager.instance.currGameMode == MenuManager.gamemode.classic || MenuManager.instance.currGameMode == MenuManager.gamemode.moving || MenuManager.instance.currGameMode == MenuManager.gamemode.houdini || MenuManager.instance.currGameMode == MenuManager.gamemode.sequence)
                {
                    // gameWin has already raised currentLevel, so this starts the following level.
                    newLevel(currentLevel);
                }

            }
            else
            {
                //load levels instead

                newLevel(PlayerManager.instance.currLevel);
                // newLevel has already set currentLevel from the saved level; this repeats it
                // before the level label is refreshed.
                currentLevel = PlayerManager.instance.currLevel;
                UIManager.instance.updatePlayerLevel();
            }
        }

    }

    /// <summary>
    /// Stops the spin and judges the tap. A hit adds to currentCorrectTaps, with counting and stars
    /// done per mode, then either wins the level or flips direction, repositions the goal for the
    /// mode and restarts the spin. A miss shrinks the goal marker and ends the round.
    /// </summary>
    private void checkPlayerTap()
    {
        //cancel all tweening
        DOTween.Kill(playerPart.transform, false);
        // Both tween libraries are stopped so the marker stays at the tapped angle while the hit
        // is checked.
        LeanTween.cancelAll();

        //check if player pressed at the correct angle
        if (checkCorrectTap())
        {
            //if so, increase numberOfTaps
            AudioScript.instance.playCorrectTap();
            currentCorrectTaps++;
            isContinuePlaying = true;


            if (MenuManager.instance != null)
            {
                if(MenuManager.instance.currGameMode == MenuManager.gamemode.classic || MenuManager.instance.currGameMode == MenuManager.gamemode.moving ||
                    MenuManager.instance.currGameMode == MenuManager.gamemode.houdini)
                {
                    // The counter shows taps left: after 3 hits on level 8 it shows 5.
                    AnimationManager.instance.updateCounterText((currentLevel - currentCorrectTaps));

                    if (currentCorrectTaps == currentLevel)
                    {
                        isContinuePlaying = false;
                    }

                    if(goalStar.enabled)
                    {
                        AudioScript.instance.playGetCoin();
                        starsThisLevel++;
                        PlayerManager.instance.increasePlayerStar();
                    }
                }
                else if(MenuManager.instance.currGameMode == MenuManager.gamemode.endless)
                {
                    AnimationManager.instance.updateCounterText(currentCorrectTaps);

                    // Endless has no target count; each hit raises the level, which shortens the
                    // spin through setPlayerSpeed and the next SetPlayerAnimation and reloads the
                    // theme.
                    currentLevel++;
                    setPlayerSpeed();
                    UIManager.instance.loadCurrentGameTheme(true, .25f);

                    if (goalStar.enabled)
                    {
                        AudioScript.instance.playGetCoin();
                        starsThisLevel++;
                        PlayerManager.instance.increasePlayerStar();
                    }
                }
                else if(MenuManager.instance.currGameMode == MenuManager.gamemode.sequence)
                {
                    if(starGoalCollected)
                    {
                        AudioScript.instance.playGetCoin();
                        starsThisLevel++;
                        PlayerManager.instance.increasePlayerStar();
                        // Undoes the increment above, so a star hit earns a star but does not
                        // count toward the level.
                        currentCorrectTaps--;
                        //if you get the star, you don't go back a level....
                    }
                    else
                    {
                        AnimationManager.instance.updateCounterText((currentLevel - currentCorrectTaps));

                        if (currentCorrectTaps == currentLevel)
                        {
                            isContinuePlaying = false;
                        }
                    }
                }
            }
            else{
                AnimationManager.instance.updateCounterText((currentLevel - currentCorrectTaps));

                if (currentCorrectTaps == currentLevel)
                {
                    isContinuePlaying = false;
                }

                if(goalStar.enabled)
                {
                    AudioScript.instance.playGetCoin();
                    starsThisLevel++;
                    PlayerManager.instance.increasePlayerStar();
                }

            }

            //if further more, move on to the next step
            if (!isContinuePlaying)
            {
                //win game
                LeanTween.cancelAll();
                // Social sharing is offered only after levels above 5.
                if (currentLevel > 5)
                {
                    SocialManager.Instance.showSocialMedia();
                }
                StartCoroutine(gameWin());

                //end Game
            }
            else
            {
                // Tapping stays enabled, and the next spin runs the opposite way.
                UIManager.instance.tapButton.isActive = true;
                //if less, then just reset the goal
                //change clockwise
                isClockwise = !isClockwise;

                if(MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.moving)
                {
                    rotateGoal();
                    // Goal drift grows with level: 1 at level 0, 2 at level 50, capped at 10 from
                    // level 450.
                    AnimationManager.instance.rotateGoalBy(Mathf.Clamp(1f + (currentLevel / 50f), 1f, 10f));
                }else if(MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.houdini)
                {
                    rotateGoal();
                    // The new goal is hidden, so the player taps where it was.
                    AnimationManager.instance.hideGoal(true);
                 }else if(MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.sequence)
                {
                    // The star goal or the front numbered goal is destroyed, whichever was hit,
                    // and generateGoals then refills the lock.
                    if(starGoalCollected)
                    {
                        starGoalCollected = false;
                        Destroy(starGoal);
                        starGoal = null;
                    }
                    else
                    {
                        Destroy(sequenceGoals[0]);
                        sequenceGoals.RemoveAt(0);
                    }
                   
                    StartCoroutine(generateGoals());
                }
                else
                {
                    rotateGoal();
                }


                // The spin restarts only after the goal is placed, so it runs from the tapped
                // angle toward the new goal.
                rotatePlayer();
            }
        }
        else
        {
            //else kill player
            goalMarker.DOScale(0, 0.05f).SetEase(Ease.OutExpo);
            gameOver();
        }
    }

    //We'll check to see if the player hit the correct angle
    bool checkCorrectTap()
    {

        // Get angle between player and goal...if within X degrees , return true

        bool correctTap = false;
        // Cleared so that a pass recorded before this tap cannot fail the next spin.
        isPassedGoal = false;

        float playerAngle = convertAnglesToPosAndNeg(playerPart.localEulerAngles.z);

        //cacluate difference
        float goalAngle = 0;
        if (MenuManager.instance == null || (MenuManager.instance != null && MenuManager.instance.currGameMode != MenuManager.gamemode.sequence))
        {
            // Mathf.DeltaAngle below gives the shortest signed difference across the wrap, so a
            // marker at 175 and a goal at -178 differ by 7 degrees, a hit when checkBuffer is 10.
            goalAngle = convertAnglesToPosAndNeg(goalPart.localEulerAngles.z);
        }
        else if (MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.sequence)
        {
            // With no sequence goals left, the goal angle stays 0.
            if (sequenceGoals != null && sequenceGoals.Count > 0)
            {
                goalAngle = convertAnglesToPosAndNeg(sequenceGoals[0].transform.localEulerAngles.z);
            }
        }

        float actualDifference = Mathf.Abs(Mathf.DeltaAngle(playerAngle, goalAngle));
        Debug.Log("goalangle=" + goalAngle + " playerangle=" + playerAngle + " ACTUALANGLE=" + actualDifference + " CHECKANGLE=" + checkBuffer);
        if (actualDifference <= checkBuffer)
        {
            correctTap = true;
        }

        //in sequence mode the star goal also counts
        if (MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.sequence && starGoal != null)
        {

            // The star goal is checked as well; a hit on it sets starGoalCollected, which
            // checkPlayerTap reads to handle it apart from the numbered goals.
            goalAngle = convertAnglesToPosAndNeg(starGoal.transform.localEulerAngles.z);
            actualDifference = Mathf.Abs(Mathf.DeltaAngle(playerAngle, goalAngle));
            if (actualDifference <= checkBuffer)
            {
                correctTap = true;
                starGoalCollected = true;
            }
        }

        return correctTap;
    }

    //CHECK PASS GOAL
    public void checkPastGoal()
    {
        //have the checkPastGoal run during the rotation
        if (currentGameState == GameState.game && canCheckPassGoal)
        {
            //check if player closeto goal
            float playerAngle = convertAnglesToPosAndNeg(playerPart.localEulerAngles.z);
            
            // Detects the marker sweeping past the goal without a tap. A pass is noted within half
            // of checkBuffer, and the round fails once the gap then exceeds checkBuffer / 0.6:
            // with checkBuffer 12, the pass is noted at 6 degrees and the round fails beyond 20.
            float goalAngle = 0;

            if (MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.sequence)
            {
                goalAngle = convertAnglesToPosAndNeg(sequenceGoals[0].transform.localEulerAngles.z);
            }
            else
            {
                goalAngle = convertAnglesToPosAndNeg(goalPart.localEulerAngles.z);
            }

            float actualDifference = Mathf.Abs(Mathf.DeltaAngle(playerAngle, goalAngle));

            // On level 1, within 15 degrees of the goal, a TAP hint is shown in classic mode or
            // when there is no MenuManager.
            if (actualDifference <= 15 && currentLevel == 1)
            {
                if (MenuManager.instance != null)
                {
                    if (MenuManager.instance.currGameMode == MenuManager.gamemode.classic)
                    {
                        UIManager.instance.statusText.text = "TAP";
                    }
                }
                else
                {
                    UIManager.instance.statusText.text = "TAP";
                }
            }


            //player reached the goal
            if (actualDifference <= checkBuffer / 2)
            {
                isPassedGoal = true;
            }
            //PEAK BUFFER /2
            if (isPassedGoal && actualDifference > checkBuffer / .6f)
            {
                UIManager.instance.tapButton.isActive = false;
                isPassedGoal = false;
                gameOver();
            }
        }
    }

    //win game

    IEnumerator gameWin()
    {
        // Marks the level won, opens the lock and raises currentLevel, saving it through
        // PlayerManager only when it passes the saved level. After 0.2 seconds it plays the sound
        // and reports the score, achievements and level end.
        UIManager.instance.statusText.text = "";

        currentGameState = GameState.gamewon;
        AnimationManager.instance.openLock();
        currentLevel++;
        // A win clears the fail count that checkShowAds reads.
        numOfFails = 0;
        if (currentLevel > PlayerManager.instance.currLevel)
        {
            PlayerManager.instance.increasePlayerLevel();
        }

        

        yield return new WaitForSeconds(.2f);

        //success sound

        AudioScript.instance.playComplete();

        SocialManager.Instance.reportMyScore();
        SocialManager.Instance.checkAchievements();
        SocialManager.Instance.reportLevelEnded(true);
    }

    public void checkShowInterstitial()
    {
        // When currentLevel - 1 is a multiple of levelIntervalForInterstitial (interval 3: levels
        // 1, 4, 7), an ad is shown once currentLevel has reached minLevelToShowInterstitial.
        // Otherwise an elapsed timer forces an ad and restarts the timer, and failing both, an ad
        // and a store review are requested. The interval must be nonzero, because integer modulo
        // by zero throws.
        if ((currentLevel - 1) % levelIntervalForInterstitial == 0)
        {
            if(currentLevel >= minLevelToShowInterstitial)
                 SocialManager.Instance.showInterstitialAd(false);

        }else if(interstitialAfterSomeTime)
        {
            //show regardless
            SocialManager.Instance.showInterstitialAd(true);
            interstitialAfterSomeTime = false;
            startTimerForInterstitial();

        }
        else
        {
            SocialManager.Instance.requestInterstitialAd();
            SocialManager.Instance.requestStoreReview();
        }
    }


    public void newLevel(int level)
    {
        // Enters game state and starts the spin for the level. Moving also starts goal drift,
        // houdini shows the goal again, sequence keeps its generated goals, and any other menu
        // mode first repositions the goal.
        currentLevel = level;
        isPassedGoal = false;
        currentGameState = GameState.game;
        if (MenuManager.instance != null)
        {
            if (MenuManager.instance.currGameMode == MenuManager.gamemode.classic || MenuManager.instance.currGameMode == MenuManager.gamemode.endless)
            {
                rotatePlayer();
            }
            else if (MenuManager.instance.currGameMode == MenuManager.gamemode.moving)
            {
                AnimationManager.instance.rotateGoalBy(Mathf.Clamp(1f + (currentLevel / 50f), 1f, 10f));

                rotatePlayer();
            }
            else if (MenuManager.instance.currGameMode == MenuManager.gamemode.houdini)
            {
                AnimationManager.instance.hideGoal(false);

                rotatePlayer();
            }
            else if (MenuManager.instance.currGameMode == MenuManager.gamemode.sequence)
            {
                Debug.Log("new level...");
                rotatePlayer();
            }
            else
            {
                rotateGoal();
                rotatePlayer();
            }
        }
        else
        {
            rotatePlayer();

        }
    }

    public void checkShowAds()
    {
        // Applies only to classic or to play without a MenuManager. After a fail it requests a
        // reward ad if none is loaded. With one loaded, it offers a continue once per run when
        // level and progress thresholds are met, or else a random free gift after enough fails.
        if (MenuManager.instance == null || ( MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.classic))
        {
            //load a new ad if ad is loaded
            if(numOfFails >= 1 && !SocialManager.Instance.hasRewardAd())
            {
                SocialManager.Instance.requestRewardAd();
            }

            if(SocialManager.Instance.hasRewardAd())
            {
                //now we're checking, 1 . second "continuee"
                int numFailsToShow = 0;
                // With numFailsToShow 0, the fail check passes whenever numOfFails is not
                // negative; progress comes from getPercentCompleted, so 4 hits on level 10 gives
                // 0.4.
                if (numOfFails >= numFailsToShow && !seenAContinue && currentLevel >= minLevelForContinue && getPercentCompleted() >= percentForContinue)
                {
                    UIManager.instance.showContinue();
                    seenAContinue = true;
                    numOfFails = 0;
                } //if You completed greater than 40 percent ,and have not seen a continue
                else if (numOfFails >= minNumberOfFailsForFreeGift && currentLevel >= minLevelForFreeGift && !seenAContinue && Random.Range(0f, 1f) <= chanceForFreeGift && getPercentCompleted() >= percentForFreeGift)
                {
                    UIManager.instance.showFreeGift();
                    numOfFails = 0;
                }
            }
        }

        // Tapping is re-enabled whichever branch ran.
        UIManager.instance.tapButton.isActive = true;
    }

    void gameOver()
    {
        // The game-state guard makes a second call in the same round, such as from checkPastGoal
        // and a tap, do nothing. The method counts the fail, returns to menu state and stops the
        // spin. In endless, a new high score is saved and shown with the win animation instead of
        // the loss animation.
        if (currentGameState == GameState.game)
        {
            testTween = true;
            numOfFails++;

            currentGameState = GameState.menu;
            LeanTween.cancelAll();

            if (MenuManager.instance != null)
            {
                if (MenuManager.instance.currGameMode == MenuManager.gamemode.endless)
                {
                    if (currentCorrectTaps > PlayerManager.instance.highestEndless)
                    {
                        PlayerManager.instance.updateEndlessScore(currentCorrectTaps);
                        UIManager.instance.levelText.text = "HIGH SCORE:" + PlayerManager.instance.highestEndless;

                        AnimationManager.instance.openLock();
                        AudioScript.instance.playComplete();
                        UIManager.instance.statusText.text = "New High Score!";
                    }
                    else
                    {
                        AnimationManager.instance.loseGameAnimation();
                    }
                }
                else
                {
                    AnimationManager.instance.loseGameAnimation();
                }
            }
            else
            {
                AnimationManager.instance.loseGameAnimation();

                //report level ended for analytics
                SocialManager.Instance.reportLevelEnded(false);
            }
        }
    }

    public float getPercentCompleted()
    {
        // The fraction of the level done: correct taps over currentLevel, so 3 hits on level 10
        // gives 0.3.
        return (float)currentCorrectTaps / currentLevel;
    }

    IEnumerator generateGoals()
    {
        // Destroy takes effect before rendering, so waiting for end of frame keeps goals destroyed
        // this frame out of the tag count below.
        yield return new WaitForEndOfFrame();

        int numofGoalsToGen = maxGoalsOnLock;

        int howManyGoalsAreThere = GameObject.FindGameObjectsWithTag("GoalParent").Length;
        numofGoalsToGen -= howManyGoalsAreThere;

        // New goals are capped by the taps still needed: maxGoalsOnLock 4, level 6, 3 hits and 2
        // goals present give 2 free slots but only 6 - 3 - 2 = 1 goal. A zero or negative count
        // skips the loop.
        int maxGoals = currentLevel - currentCorrectTaps - howManyGoalsAreThere; 
        
        if(numofGoalsToGen > maxGoals)
        {
            numofGoalsToGen = maxGoals;
        }

        Debug.Log("generating " + numofGoalsToGen + " goals...currentlevel=" + currentLevel + " correct=" + currentCorrectTaps + " goalmarkerlength=" + howManyGoalsAreThere);

        if(sequenceGoals == null)
        {
            sequenceGoals = new List<GameObject>();
        }
        

        for (int i=0; i < numofGoalsToGen;i++)
        {
            GameObject newGoal = Instantiate(goalParentPrefab);

            newGoal.transform.parent = AnimationManager.instance.lockBody.transform;
            newGoal.transform.localScale = Vector3.one;
            newGoal.transform.localPosition = Vector3.zero;

            // Numbers keep rising across refills and restart at 0 only in resetGame.
            currentGoalNum++;

            newGoal.GetComponentInChildren<TextMeshPro>().text = "" + currentGoalNum;

          

            //calclulate a z that is not close to another goal
            float goalAngle = getRandomGoalAngle();

            // The new goal is already a child of lockBody at angle 0 when its angle is drawn, so
            // it blocks 0 to 20 degrees, below the 21-degree lower bound anyway. Its number child
            // is then counter-rotated so the digit stays upright.
            Debug.Log("goal id=" + currentGoalNum + " angle=" + goalAngle);

            newGoal.transform.localEulerAngles = new Vector3(0, 0, goalAngle);
            newGoal.GetComponent<GoalParentScript>().goalStar.SetActive(false);


            //to rotate the text
            newGoal.transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, -goalAngle);


            // Goals are appended, so list order matches the shown numbers and index 0 is the next
            // goal to hit.
            sequenceGoals.Add(newGoal);
        }

        //calculate the star in the goal
        if (Random.Range(0f, 1f) <= chanceOfGoalStar  && starGoal == null)
        {

            // At most one star goal exists: a new one is rolled only when starGoal is null, and it
            // has no number and stays out of sequenceGoals.
            GameObject newGoal = Instantiate(goalParentPrefab);

            newGoal.transform.parent = AnimationManager.instance.lockBody.transform;
            newGoal.transform.localScale = Vector3.one;
            newGoal.transform.localPosition = Vector3.zero;


            float goalAngle = getRandomGoalAngle();
            newGoal.transform.localEulerAngles = new Vector3(0, 0, goalAngle);
            newGoal.GetComponent<GoalParentScript>().goalStar.SetActive(true);

            starGoal = newGoal;
        }
    }

    float getRandomGoalAngle()
    {
        // Draws from 21 to 330 degrees and draws again while the value lies within 20 degrees of
        // the z angle of any lockBody child: with a goal at 100, 115 is rejected and 125 is kept.
        float randomNum = -1;

        while(randomNum == -1)
        { 

            randomNum = Random.Range(21f, 330f);

            //check it is at least 20 degrees from all other goals

            for(int i  =0; i < AnimationManager.instance.lockBody.transform.childCount;i++)
            {
                float goalNumAngle = AnimationManager.instance.lockBody.transform.GetChild(i).localEulerAngles.z;

                float maxGoalAngle = goalNumAngle + 20;
                float minGoalAngle = goalNumAngle - 20;

                if (randomNum <= maxGoalAngle && randomNum >= minGoalAngle)
                {
                    randomNum = -1;
                    break;
                   
                }
            }
        }

        return randomNum;
    }

    IEnumerator delayToStartGame(float delayTime)
    {
        Debug.Log("delay to start game...");
        // Waits delayTime seconds and then starts the spin.
        yield return new WaitForSeconds(delayTime);

        rotatePlayer();
    }

    public void loadLevel(int levelToLoad)
    {

        // The level is set before resetGame so that goal placement and speed use it.
        currentLevel = levelToLoad;
        UIManager.instance.loadCurrentGameTheme(false, 2);
        resetGame();
    }

    public void resetGame()
    {
        // Prepares a fresh attempt. It restores colours, picks a random spin direction and zeroes
        // the marker. It then rebuilds sequence goals or places a single goal at once. It ends in
        // readytostart with the tap count and continue flag cleared.
        UIManager.instance.gameBackground.DOKill();
        UIManager.instance.gameBackground.DOColor(UIManager.instance.normalColor, 0);

        if (is2D)
        {

            lockInnerCircleSprite.color = UIManager.instance.normalColor;
            lockInnerCircleBackSprite.color = UIManager.instance.normalColor;
        }
        else
        {
            lockInnerCircle.material.color = UIManager.instance.normalColor;
        }

        // The integer Random.Range excludes its upper bound, so this is an even pick between 0 and
        // 1.
        if (Random.Range(0, 2) == 1)
        {
            isClockwise = false;
        }
        else
        {
            isClockwise = true;
        }

        playerPart.transform.localRotation = Quaternion.identity;
        wholeLock.DORotate(new Vector3(0, 0, 0), .5f).SetEase(Ease.OutExpo);
        
        UIManager.instance.statusText.text = "";

        if(MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.sequence)
        {
            // Old goals are destroyed here; generateGoals waits for end of frame, so they are gone
            // before it counts tagged goals.
            GameObject[] markerlist = GameObject.FindGameObjectsWithTag("GoalParent");
            foreach (GameObject goal in markerlist)
                Destroy(goal);

            sequenceGoals = new List<GameObject>();
            starGoalCollected = false;
            starGoal = null;

            starGoalCollected = false;
            currentGoalNum = 0;
            StartCoroutine(generateGoals());
            //proportioned with the level, maybe 1-4 goals?
        }
        else
        {
            // The star is rolled before placement, so setGoalLocation uses the matching offset
            // range.
            setGoalStar();
            AnimationManager.instance.quickRotateGoal(newGoalPosition());
        }
        
        AnimationManager.instance.resetPlayer();
        setPlayerSpeed();
        currentGameState = GameState.readytostart;
        setupForGameMode();
        currentCorrectTaps = 0;
        UIManager.instance.tapButton.isActive = true;
        seenAContinue = false;
    }

    void startGame()
    {
        // Restores the goal's scale, then starts the level. Level modes keep currentLevel and
        // endless starts at 0. Without a MenuManager, social media is hidden and pass checking is
        // switched on. starsThisLevel restarts at 0 for the run.
        goalPart.DOScale(1, 0);

        if (MenuManager.instance != null)
        {

            SocialManager.Instance.reportGameModePlayed();
            if(MenuManager.instance.currGameMode == MenuManager.gamemode.classic || MenuManager.instance.currGameMode == MenuManager.gamemode.houdini ||
                MenuManager.instance.currGameMode == MenuManager.gamemode.moving || MenuManager.instance.currGameMode == MenuManager.gamemode.sequence)
            {
                newLevel(currentLevel); 
            }
            else if(MenuManager.instance.currGameMode == MenuManager.gamemode.endless)
            {
                newLevel(0);
            }
        }
        else
        {
            SocialManager.Instance.hideSocialMedia();
            canCheckPassGoal = true;
            newLevel(currentLevel);
        }

        starsThisLevel = 0;
        UIManager.instance.tapButton.isActive = true;
        SocialManager.Instance.reportLevelStarted();
    }

    public void restartGame()
    {
        SceneManager.LoadScene(0);
    }

}
