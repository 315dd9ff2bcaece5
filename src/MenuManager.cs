/*
 * Holds the chosen game mode in one instance kept across scene loads by DontDestroyOnLoad; a later
 * copy destroys its own object.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public static MenuManager instance;
    public enum gamemode { classic, endless, houdini, moving, sequence, hat };
    public gamemode currGameMode;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
