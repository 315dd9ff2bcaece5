/*
 * Bobs the object above its Start height by the absolute value of sin(time times bounceSpeed)
 * times bounceHeight: with the defaults it rises up to 10 units and lands about every 1.05 s.
 */
using UnityEngine;

public class ButtonBounceAnimation : MonoBehaviour
{
    public float bounceHeight = 10f;
    public float bounceSpeed = 3f;

    float startY;

    void Start()
    {
        startY = transform.localPosition.y;
    }

    void Update()
    {
        Vector3 position = transform.localPosition;
        transform.localPosition = new Vector3(position.x, startY + Mathf.Abs(Mathf.Sin(Time.time * bounceSpeed)) * bounceHeight, position.z);
    }
}
