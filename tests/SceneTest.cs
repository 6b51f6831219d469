/*
 * Base for scene tests: the constructor gives each test an empty temp data folder, resets network,
 * ad and Facebook state, then starts the host and runs one frame. Tests drive it through Run's
 * command lines, and Dispose resets the engine and deletes the folder. Parallel runs are off
 * because this state is static and shared.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host's scenes, as the program does, with the data folder in a temp folder, and drives
/// them with the host's commands.</summary>
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// A new GUID per instance, so no test reads another's saved data.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "stomp-test-" + Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        UnityEngine.Advertisements.Advertisement.ready = true;
        FB.Logout();
        FB.declineLogin = false;
        FB.graphError = null;
        // Called last, so startup already sees the temp folder and the reset flags.
        Restart();
    }

    /// <summary>The program started again on the same data folder.</summary>
    protected void Restart()
    {
        // Seeding before each start repeats the same random sequence every run.
        UnityEngine.Random.seed = 1;
        Host.Start();
        Host.Frames(1);
    }

    protected static string Run(params string[] lines)
    {
        var output = new StringWriter();
        foreach (var line in lines) Host.Exec(line, output);
        return output.ToString();
    }

    protected static string Screen() { return Run("screen"); }
    protected static GameObject Obj(string name) { return Engine.Objects.FirstOrDefault(o => o.name == name); }
    protected static T Find<T>() { return Engine.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null); }
    protected static GameData Data { get { return GameData.Instance; } }

    public void Dispose()
    {
        Engine.Reset();
        // An IOException is ignored, so a folder that cannot be deleted does not fail the test.
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
