/*
 * Fades every Graphic under the object, images and texts alike, to full or zero alpha over the
 * given time; allChildTexts only keeps the panel's texts for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class FadeScript : MonoBehaviour
{
    public TextMeshProUGUI[] allChildTexts;

    public void fadeIn(float fadeTime)
    {
        fadeTo(1f, fadeTime);
    }

    public void fadeOut(float fadeTime)
    {
        fadeTo(0f, fadeTime);
    }

    //the panel's images and texts
    void fadeTo(float alpha, float fadeTime)
    {
        foreach (Graphic thisGraphic in GetComponentsInChildren<Graphic>())
        {
            thisGraphic.DOFade(alpha, fadeTime);
        }
    }
}
