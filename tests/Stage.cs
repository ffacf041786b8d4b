// A scene built by the example, as the program joins it, with the phone app's output and the log
// captured, and files for the content written to a folder of its own. Tracking begins behind the
// licence check: the stage opens the camera and starts the tracker itself.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EasyAR;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each instance takes over Console output and the current directory, so tests must not run in
/// parallel; the assembly attribute above turns that off.
/// </summary>
public sealed class Stage
{
    /// <summary>
    /// Standard output, where the phone app's messages arrive one per line.
    /// </summary>
    public readonly StringWriter Phone = new StringWriter();
    /// <summary>
    /// Standard error, holding log lines such as "[Log] ..." and "[Error] ...".
    /// </summary>
    public readonly StringWriter Log = new StringWriter();

    public Stage(bool behindLicence = true)
    {
        // Output is redirected before the reset and the build, so start-up messages such as
        // sceneLoaded are captured.
        Console.SetOut(Phone);
        Console.SetError(Log);
        Host.Reset();
        foreach (var singleton in new[] { typeof(LoadedModels), typeof(ImageTargetExtensionList) })
        {
            // Clearing each private static _instance keeps loaded models and extensions from
            // carrying over between tests.
            singleton.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
        // A new temporary folder becomes the current directory, so the relative file names below
        // resolve inside it.
        var folder = Directory.CreateTempSubdirectory().FullName;
        Directory.SetCurrentDirectory(folder);
        File.WriteAllText("card.png", "card");
        File.WriteAllText("poster.png", "poster");
        File.WriteAllText("clip.mp4", "video");
        File.WriteAllText("song.wav", "audio");
        // Four targets are listed; poster's image uses an absolute path built from the folder,
        // while flyer and sign reuse card.png.
        File.WriteAllText("targets.json", @"{""images"": [{""image"": ""card.png"", ""name"": ""card"", ""size"": [1, 0.7]},
            {""image"": """ + folder + @"/poster.png"", ""name"": ""poster"", ""size"": [1, 2]},
            {""image"": ""card.png"", ""name"": ""flyer"", ""size"": [1, 1]}, {""image"": ""card.png"", ""name"": ""sign"", ""size"": [1, 1]}]}");
        // Assets are described by component names; house has children Body, Roof and Garden, and
        // the last two start inactive.
        File.WriteAllText("models.bundle", @"{""assets"": [
            {""name"": ""house"", ""components"": [{""type"": ""Animator""}, {""type"": ""Click""}, {""type"": ""BoxCollider""}],
             ""children"": [{""name"": ""Body""}, {""name"": ""Roof"", ""active"": false}, {""name"": ""Garden"", ""active"": false}]},
            {""name"": ""globe"", ""components"": [{""type"": ""ARGameObject""}, {""type"": ""ModelController""}]},
            {""name"": ""tv"", ""components"": [{""type"": ""ARGameObject""}, {""type"": ""ModelController""}, {""type"": ""MyVideoPlayerBehaviour""},
                {""type"": ""ModelVideoController"", ""initScale"": {""x"": 1, ""y"": 1, ""z"": 1}}]}]}");
        Example.BuildScene();
        if (behindLicence)
        {
            // Tracking is started by hand unless the test wants the scene as it stands after the
            // licence check.
            Find<CameraDeviceBehaviour>().Open();
            Find<ImageTrackerBehaviour>().StartTrack();
        }
    }

    public static T Find<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectOfType(typeof(T));

    public void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Example.Execute(command);
        }
    }

    /// <summary>
    /// Always uses id 1 and steps two frames so the load can finish.
    /// </summary>
    public void Load(string model) => Do("LoadNativeAssetBundle {\"bundlePath\":\"models.bundle\",\"modelNames\":[\"" + model + "\"],\"id\":\"1\"}", "frames 2");

    // Sets up a target and returns the phone app's answer.
    public string Setup(string target, string type, string extra = "")
    {
        // Only text written after this request is returned; it is empty when nothing was sent.
        int before = Phone.ToString().Length;
        Do("SetupImageTargetBehaviour {\"jsonPath\":\"targets.json\",\"targetName\":\"" + target + "\",\"targetType\":\"" + type + "\"" + extra + "}");
        return Phone.ToString().Substring(before);
    }

    /// <summary>
    /// Empty entries are dropped, so the trailing newline adds no blank line.
    /// </summary>
    public string[] Sent => Phone.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);

    // The last thing that a device (AudioSource, VideoPlayer) reported.
    public string Last(string device) => Log.ToString().Split('\n').Last(line => line.StartsWith("[Log] " + device + ":")).Trim();

    /// <summary>
    /// Child index 1 of the last root object with the target's name.
    /// </summary>
    public GameObject Content(string target) => GameObject(target).transform.GetChild(1).gameObject;

    /// <summary>
    /// Reads the button's own active flag, not whether it shows in the hierarchy.
    /// </summary>
    public static bool CloseButtonShown => UIPanelController.instance.closeButton.gameObject.activeSelf;

    public static GameObject GameObject(string name)
    {
        var roots = new System.Collections.Generic.List<GameObject>();
        UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects(roots);
        // The last match wins when names repeat, and the call throws when no root object has the
        // name.
        return roots.Last(o => o.name == name);
    }
}
