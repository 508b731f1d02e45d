/*
 * Wraps one boot of the game for a test. The constructor resets ReportController's static count,
 * adds a fresh temporary data folder to the arguments and boots a Player that prints into one
 * StringWriter. Run returns the slice of that writer printed by each call, and Dispose quits and
 * deletes the folder. Because that static field and the scene lookups are process-wide, the
 * assembly runs tests one at a time.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as a fresh process would, with its own data folder, and reads what it prints.</summary>
public class Game : IDisposable
{
    public StringWriter Output = new StringWriter();
    public Player Player;
    public string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Game(params string[] args)
    {
        // A static survives from one test to the next in the same process, so it is zeroed before
        // each boot.
        typeof(ReportController).GetField("count", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        // The data flag is appended last, so {"--mission","4"} becomes
        // {"--mission","4","--data",DataPath}.
        string[] all = new string[args.Length + 2];
        args.CopyTo(all, 0);
        all[args.Length] = "--data";
        all[args.Length + 1] = DataPath;
        Player = Player.Boot(Output, all);
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        // Records where the buffer ends now, so the result holds only this call's output and not
        // the boot text or earlier commands.
        int start = Output.GetStringBuilder().Length;
        foreach (string command in commands)
            Player.Run(command);
        return Output.ToString().Substring(start);
    }

    public string Show()
    {
        return Run("show");
    }

    public T Component<T>(string objectName) where T : UnityEngine.Component
    {
        // The lookup is by object name in the scene that is loaded now, so the caller must already
        // be on the screen that holds the object.
        return UnityEngine.GameObject.Find(objectName).GetComponent<T>();
    }

    public void Dispose()
    {
        Player.Quit();
        if (Directory.Exists(DataPath))
            Directory.Delete(DataPath, true);
    }
}
