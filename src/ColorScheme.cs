/*
 * An asset holding an array of themes, each one set of colours for the background, lock, bar, text
 * and goal.
 */
using UnityEngine;

public class ColorScheme : ScriptableObject
{
    [System.Serializable]
    public class gameTheme
    {
        public Color bgNormal;
        public Color lockTop;
        public Color lockBody;
        public Color playerBar;
        public Color textColor;
        public Color bgWrong;
        public Color goalCircle;
    }

    public gameTheme[] allThemes;
}
