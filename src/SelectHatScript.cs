using UnityEngine;
using UnityEngine.UI;

public class SelectHatScript : MonoBehaviour
{
    public int myHatIndex;
    public bool isSelectable;
    public Image actualHatImage;
    public Image selectedImage;
    public float initSelectTargetAlpha;

    public void selectHat()
    {
        if (isSelectable && !HatManager.instance.isHatAnimating)
        {
            //the buy entry is the second in the list, and buys only while the stars pay for a hat
            if (transform == UIManager.instance.hatSelectContent.GetChild(1))
            {
                if (PlayerManager.instance.currStars >= HatManager.instance.costPerHat)
                {
                    HatManager.instance.buyHat();
                }
            }
            else
            {
                HatManager.instance.changeSelectedHat(PlayerManager.instance.currHat, myHatIndex);
                HatManager.instance.changeHat(myHatIndex, false);
                SocialManager.Instance.reportHatSelected();
            }
        }
    }
}
