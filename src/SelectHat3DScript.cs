using UnityEngine;

public class SelectHat3DScript : MonoBehaviour
{
    public float yOffset;
    public float zOffset;
    public float scaleOffset = 1f;
    public GameObject[] stuffToHide;
}
