using UnityEngine;

public class ButtonPress : MonoBehaviour
{
    public bool isActive = true;

    //the whole screen is the tap area
    public void buttonPressed()
    {
        if (isActive)
        {
            GameManager.instance.playerTap();
        }
    }
}
