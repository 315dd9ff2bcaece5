// Does Unity's part for the console: loads the game scene, runs its frames and takes the player's input as
// typed lines (see the README). No game logic lives here.
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Starts the game from the command-line options, then passes every input line to command until
    /// ReadLine returns null at the end of input.
    /// </summary>
    public static void Main(string[] args)
    {
        start(args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            command(line);
        }
    }

    // Options: --mode classic|endless|moving|houdini|sequence|hat, --3d, --seed N.
    public static void start(params string[] args)
    {
        // Host is reset and both options are cleared first, so a later call to start does not keep
        // the mode or 3D flag of an earlier one.
        Host.Reset();
        Scene.mode = null;
        Scene.is3D = false;
        // Unknown arguments are skipped, and --mode as the last argument is ignored. For --seed
        // the next argument is consumed even when it is not a number, so "--seed x --3d" still
        // sets 3D but seeds nothing.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--mode" && i + 1 < args.Length)
            {
                Scene.mode = args[++i];
            }
            else if (args[i] == "--3d")
            {
                Scene.is3D = true;
            }
            else if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[++i], out int seed))
            {
                UnityEngine.Random.InitState(seed);
            }
        }
        // Scene.build is registered as scene 0 and loaded, and one frame runs before the first
        // command is read.
        Host.scenes[0] = Scene.build;
        Host.LoadScene(0);
        Host.Frame();
    }

    public static void command(string line)
    {
        // Splits into at most two parts, the command word and the rest. For "wait 1.5" the rest is
        // "1.5"; a blank line gives no words and falls to the empty case.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words.Length > 0 ? words[0] : "")
        {
            case "tap":
                click("TapArea");
                break;
            case "click":
                click(rest);
                break;
            // Key names match KeyCode without regard to case, so "key space" works; a name that
            // does not parse falls to the help text. One frame follows so the game sees the key.
            case "key" when Enum.TryParse(rest, true, out KeyCode key):
                Input.hostKeyUp(key);
                Host.Frame();
                break;
            // Parsed with the invariant culture so "0.5" reads the same on any locale.
            case "wait" when float.TryParse(rest, CultureInfo.InvariantCulture, out float seconds):
                Host.Run(seconds);
                break;
            case "pause":
                Host.OnApplicationPause(true);
                break;
            case "resume":
                Host.OnApplicationPause(false);
                break;
            case "look":
                look();
                break;
            case "":
                break;
            default:
                Console.WriteLine("commands: tap, click NAME, key NAME, wait SECONDS, pause, resume, look");
                break;
        }
    }

    // A press on the button of that name, or on a picture inside it, if the screen shows it.
    static void click(string name)
    {
        // FindObjectsOfType leaves out inactive objects, so buttons under an inactive parent
        // cannot be clicked. Only the first matching button is pressed, followed by one frame.
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (named(button.transform, name) && button.interactable && shown(button.transform))
            {
                button.onClick.Invoke();
                Host.Frame();
                return;
            }
        }
        Console.WriteLine("nothing to click: " + name);
    }

    /// <summary>
    /// True when the transform or any active descendant has the name, so naming a picture inside a
    /// button reaches that button.
    /// </summary>
    static bool named(Transform t, string name)
    {
        if (t.name == name)
        {
            return true;
        }
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf && named(child, name))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Panels are hidden by zero scale, so this returns false if the transform or any ancestor has
    /// a zero x or y scale, and true once the walk passes the root.
    /// </summary>
    static bool shown(Transform t)
    {
        return t == null || (t.localScale.x != 0f && t.localScale.y != 0f && shown(t.parent));
    }

    /// <summary>
    /// Unity's euler angles lie between 0 and 360, so a turn of -30 degrees prints as 330.0.
    /// </summary>
    static string angle(Transform t)
    {
        return t.localEulerAngles.z.ToString("0.0", CultureInfo.InvariantCulture);
    }

    static void look()
    {
        GameManager game = GameManager.instance;
        UIManager ui = UIManager.instance;
        Transform hatParent = HatManager.instance.hatParent.transform;
        string hat = hatParent.childCount > 0 ? hatParent.GetChild(hatParent.childCount - 1).name : "none";
        Console.WriteLine("state: " + game.currentGameState + " | " + ui.levelText.text + " | counter: " + ui.counterText.text
            + " | status: " + ui.statusText.text + " | stars: " + ui.starText.text + " | hat: " + hat);

        string bar = "bar: " + angle(game.playerPart);
        if (game.currentGameState == GameManager.GameState.game)
        {
            // The rate is 360 divided by currentSpeed, so a currentSpeed of 4 prints as 90/s; the
            // sign follows isClockwise.
            bar += " turning " + (game.isClockwise ? "+" : "-") + (360f / game.currentSpeed).ToString("0", CultureInfo.InvariantCulture) + "/s";
        }
        // MenuManager exists only when a mode was given. In sequence mode each GoalParent-tagged
        // goal is listed, the star goal as star and the others by their number text.
        if (MenuManager.instance != null && MenuManager.instance.currGameMode == MenuManager.gamemode.sequence)
        {
            foreach (GameObject goal in GameObject.FindGameObjectsWithTag("GoalParent"))
            {
                bar += " | goal " + (goal == game.starGoal ? "star" : goal.GetComponentInChildren<TextMeshPro>().text) + ": " + angle(goal.transform);
            }
        }
        else
        {
            bar += " | goal: " + angle(game.goalPart) + (game.goalStar.enabled ? " with star" : "");
        }
        Console.WriteLine(bar);

        List<string> open = new List<string>();
        // A panel counts as open while its x scale is above zero, and the daily reward panel while
        // its y is above minus the screen height. Index 2 is the third text the panel was built
        // with.
        if (ui.settingsPanel.localScale.x > 0f) open.Add("settings (" + ui.levelSelectText.text + ")");
        if (ui.hatsPanel.localScale.x > 0f) open.Add("hats");
        if (ui.howtoplayPanel.localScale.x > 0f) open.Add("how to play");
        if (ui.rateMePanel.localScale.x > 0f) open.Add("rate me");
        if (ui.continuePanel.localScale.x > 0f) open.Add("continue " + ui.continuePanel.GetComponent<FadeScript>().allChildTexts[2].text);
        if (ui.freeGiftPanel.localScale.x > 0f) open.Add("free gift " + ui.freeGiftPanel.GetComponent<FadeScript>().allChildTexts[2].text);
        if (ui.dailyRewardPanel.localPosition.y > -Screen.height) open.Add("daily reward");
        if (ui.socialShowing) open.Add("share buttons");
        if (ui.newhatText.color.a > 0f) open.Add("new hat hint");
        Console.WriteLine("open: " + (open.Count > 0 ? string.Join(", ", open) : "nothing"));
    }
}
