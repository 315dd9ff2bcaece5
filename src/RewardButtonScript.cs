/*
 * Claims a day's reward only while claimable, clearing the flag so it claims once and having the
 * UI manager hide that day.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardButtonScript : MonoBehaviour
{
    public int myDay;
    public Image rewardImage;
    public bool isClaimable;

    public void claimReward()
    {
        if (isClaimable)
        {
            isClaimable = false;
            UIManager.instance.hideDailyReward(myDay);
        }
    }

    public void triggerStarReward()
    {
        rewardImage.GetComponent<ParticleSystem>().Play();
    }
}
