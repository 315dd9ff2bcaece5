/*
 * Holds per-hat data: its name, position and scale adjustments, and two linked objects.
 */
using UnityEngine;

public class LockTopScript : MonoBehaviour
{
    public string hatName;
    public float xAdjust;
    public float yAdjust;
    public float scaleAdjust = 1f;
    public GameObject actualTopToMove;
    public GameObject select3DDisplay;
}
