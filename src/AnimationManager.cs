/*
 * Moves the lock's parts with DOTween tweens. The goal turns to a new angle, snaps to one, fades
 * out and comes back into view; the bar resets; the top rises and falls when the lock opens; the
 * lock shakes on a loss and slides off and back between rounds; and stars count up one at a time.
 * openLock, loseGameAnimation and transitOutLock set isAnimating, clear it in their completion
 * callback and then call back into GameManager. Update turns the goal by goalTurnSpeed each frame
 * while the game state is game; rotateGoalBy sets that speed and resetPlayer sets it back to zero.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class AnimationManager : MonoBehaviour
{
    public static AnimationManager instance;

    public GameObject lockBody;
    public bool isAnimating;

    //moving mode: degrees a frame that the goal turns
    private float goalTurnSpeed;

    /// <summary>
    /// The first instance becomes the shared one, and a later copy destroys its own object.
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

    void Update()
    {
        // The turn is per frame, so its rate follows the frame rate: 2 degrees a frame at 60
        // frames a second is 120 degrees a second.
        if (goalTurnSpeed != 0 && GameManager.instance.currentGameState == GameManager.GameState.game)
        {
            Transform goalPart = GameManager.instance.goalPart;
            goalPart.localEulerAngles = new Vector3(0, 0, goalPart.localEulerAngles.z + goalTurnSpeed);
        }
    }

    public void updateCounterText(int count)
    {
        UIManager.instance.counterText.text = "" + count;
    }

    public void rotateGoal(float goalAngle)
    {
        showGoal();
        GameManager.instance.goalPart.DORotate(new Vector3(0, 0, goalAngle), 0.2f).SetEase(Ease.OutExpo);
    }

    public void quickRotateGoal(float goalAngle)
    {
        showGoal();
        // Stops an unfinished rotateGoal tween, which would otherwise keep turning the goal away
        // from the angle set here.
        GameManager.instance.goalPart.DOKill();
        GameManager.instance.goalPart.localEulerAngles = new Vector3(0, 0, goalAngle);
    }

    //a miss shrinks the goal marker and houdini fades it
    void showGoal()
    {
        GameManager.instance.goalMarker.DOKill();
        // The zero-length fades set alpha to 1 at once.
        GameManager.instance.goalMarker.localScale = Vector3.one;
        GameManager.instance.goalMarker.GetComponent<MeshRenderer>().material.DOFade(1f, 0f);
        GameManager.instance.goalStar.DOFade(1f, 0f);
    }

    //the goal turns toward the bar, against the bar's direction
    public void rotateGoalBy(float speed)
    {
        if (GameManager.instance.isClockwise)
        {
            goalTurnSpeed = -speed;
        }
        else
        {
            goalTurnSpeed = speed;
        }
    }

    public void hideGoal(bool afterNewPlaceSeen)
    {
        // With afterNewPlaceSeen, the 0.3 s fade waits 0.5 s, so the goal is gone 0.8 s after the
        // call.
        float delay = 0f;
        if (afterNewPlaceSeen)
        {
            delay = 0.5f;
        }
        GameManager.instance.goalMarker.GetComponent<MeshRenderer>().material.DOFade(0f, 0.3f).SetDelay(delay);
        GameManager.instance.goalStar.DOFade(0f, 0.3f).SetDelay(delay);
    }

    public void resetPlayer()
    {
        goalTurnSpeed = 0;
        Transform playerPart = GameManager.instance.playerPart;
        playerPart.DOKill();
        playerPart.localRotation = Quaternion.identity;
        playerPart.localScale = Vector3.one;
    }

    public void openLock()
    {
        isAnimating = true;
        Transform lockTop = HatManager.instance.hatParent.transform;
        // The start height is kept so that the top rises 60 units and returns to it: 0.25 s up, a
        // 0.3 s pause, then 0.2 s down.
        float topY = lockTop.localPosition.y;

        GameManager.instance.playerPart.DOScale(0f, 0.2f).SetEase(Ease.InExpo);
        Sequence s = DOTween.Sequence();
        s.Append(lockTop.DOLocalMoveY(topY + 60f, 0.25f).SetEase(Ease.OutExpo))
            .Append(lockTop.DOLocalMoveY(topY, 0.2f).SetEase(Ease.InExpo).SetDelay(0.3f))
            .OnComplete(() => {
                isAnimating = false;
                GameManager.instance.checkShowInterstitial();
                GameManager.instance.resetGame();
            });
    }

    public void loseGameAnimation()
    {
        isAnimating = true;
        UIManager.instance.gameBackground.DOColor(UIManager.instance.loseColor, 0.1f);
        Transform wholeLock = GameManager.instance.wholeLock;

        Sequence s = DOTween.Sequence();
        // Rotates to the absolute angles 8, -8 and 0 degrees, taking 0.2 s in all.
        s.Append(wholeLock.DORotate(new Vector3(0, 0, 8f), 0.05f))
            .Append(wholeLock.DORotate(new Vector3(0, 0, -8f), 0.1f))
            .Append(wholeLock.DORotate(new Vector3(0, 0, 0), 0.05f))
            .OnComplete(() => {
                isAnimating = false;
                GameManager.instance.checkShowAds();
            });
    }

    public void transitOutLock()
    {
        isAnimating = true;
        Transform wholeLock = GameManager.instance.wholeLock;
        float lockX = wholeLock.localPosition.x;

        // The lock leaves one screen width to the left, jumps to one width right of its start, and
        // slides back to lockX, taking 0.5 s in all.
        wholeLock.DOLocalMoveX(lockX - Screen.width, 0.25f).SetEase(Ease.InExpo).OnComplete(() => {
            wholeLock.localPosition = new Vector3(lockX + Screen.width, wholeLock.localPosition.y, wholeLock.localPosition.z);
            wholeLock.DOLocalMoveX(lockX, 0.25f).SetEase(Ease.OutExpo).OnComplete(() => {
                isAnimating = false;
                GameManager.instance.resetGame();
            });
        });
    }

    /// <summary>
    /// Runs as a coroutine, adding one star every 0.1 s, each saved and shown by
    /// increasePlayerStar; 10 stars take about 1 s.
    /// </summary>
    public IEnumerator animateIncreasePlayerStar(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            PlayerManager.instance.increasePlayerStar();
            yield return new WaitForSeconds(0.1f);
        }
    }
}
