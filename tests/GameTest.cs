using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the console start does, with its progress in a fresh folder, a seeded random
// generator and the services' lines caught, and drives it with the start's own commands.
public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    protected readonly string folder = Directory.CreateTempSubdirectory("popthelock").FullName;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", folder);
        Environment.SetEnvironmentVariable("PLAYFAB_TITLE_DATA", null);
        Console.SetOut(output);
        Console.SetError(log);
        Host.Reset();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(folder, true);
        Assert.Empty(Host.errors);
    }

    protected static GameManager game => GameManager.instance;
    protected static UIManager ui => UIManager.instance;
    protected static PlayerManager player => PlayerManager.instance;
    protected string said => output.ToString();
    protected string playerLog => log.ToString();

    protected void start(params string[] options)
    {
        Game.start([.. options, "--seed", "1"]);
    }

    protected void run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Game.command(command);
        }
    }

    protected string look()
    {
        int from = said.Length;
        run("look");
        return said.Substring(from);
    }

    protected static bool shown(RectTransform panel) => panel.localScale.x > 0f;

    // Lets the bar turn until it is on the goal, by the game's own measure, and taps.
    protected void tapOnGoal()
    {
        Transform goal = game.sequenceGoals?.Count > 0 ? game.sequenceGoals[0].transform : game.goalPart;
        for (int i = 0; i < 600 && Mathf.Abs(game.convertAnglesToPosAndNeg(goal.localEulerAngles.z) - game.convertAnglesToPosAndNeg(game.playerPart.localEulerAngles.z)) > 2f; i++)
        {
            Host.Frame();
        }
        run("tap");
    }

    // From a level that is ready: starts it, hits every goal and waits for the next level to be ready.
    protected void winLevel()
    {
        run("tap");
        for (int taps = game.currentLevel; taps > 0; taps--)
        {
            tapOnGoal();
        }
        run("wait 2");
    }
}
