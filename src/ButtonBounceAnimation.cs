using UnityEngine;

public class ButtonBounceAnimation : MonoBehaviour
{
    public float bounceHeight = 10f;
    public float bounceSpeed = 3f;

    void Update()
    {
        Vector3 position = transform.localPosition;
        transform.localPosition = new Vector3(position.x, Mathf.Abs(Mathf.Sin(Time.time * bounceSpeed)) * bounceHeight, position.z);
    }
}
