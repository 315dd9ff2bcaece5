using UnityEngine;

public class GoalParentScript : MonoBehaviour
{
    
    public GameObject goalStar;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
