/*
 * One AudioSource plays every clip with PlayOneShot, so sounds overlap instead of cutting each
 * other off. The first instance is shared through instance, and later copies destroy their
 * objects.
 */
using UnityEngine;
using System.Collections;

public class AudioScript : MonoBehaviour
{
    public static AudioScript instance;

    public AudioSource audioSource;
    public AudioClip correctTapClip, getCoinClip, completeClip, cashOpenClip, buyHatClip, cheeringClip, partyHornClip;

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

    public void playCorrectTap()
    {
        audioSource.PlayOneShot(correctTapClip);
    }

    public void playGetCoin()
    {
        audioSource.PlayOneShot(getCoinClip);
    }

    public void playComplete()
    {
        audioSource.PlayOneShot(completeClip);
    }

    public void playCashOpen()
    {
        audioSource.PlayOneShot(cashOpenClip);
    }

    public void playBuyHat()
    {
        audioSource.PlayOneShot(buyHatClip);
    }

    public void playCheering()
    {
        audioSource.PlayOneShot(cheeringClip);
    }

    public void playPartyHorn()
    {
        audioSource.PlayOneShot(partyHornClip);
    }

    /// <summary>
    /// As a coroutine, plays the coin clip the given number of times, 0.1 s apart; zero or less
    /// plays nothing.
    /// </summary>
    public IEnumerator playMultipleCoins(int times)
    {
        for (int i = 0; i < times; i++)
        {
            audioSource.PlayOneShot(getCoinClip);
            yield return new WaitForSeconds(0.1f);
        }
    }
}
