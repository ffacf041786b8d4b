// The host's part, played by a console program: builds the scene that Unity would load, raises
// sceneLoaded, then reads commands from standard input, one a line, running one frame after each.
using System;
using System.IO;
using System.Reflection;
using EasyAR;
using Lean.Touch;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// BuildScene has to finish first, because every command finds its objects in the scene that
    /// BuildScene creates and activates.
    /// </summary>
    public static void Main()
    {
        BuildScene();
        Run(Console.In);
    }

    // The scene's objects, their serialized fields set before they wake, as Unity loads a scene.
    public static void BuildScene()
    {
        // Each object starts inactive, so the references assigned below are in place before the
        // whole scene is activated at the end of this method.
        var canvas = Inactive("Canvas");
        var panel = canvas.AddComponent<UIPanelController>();
        var closeButton = Inactive("CloseButton");
        // The button is a child of the canvas, so it is not a root: it is activated along with the
        // canvas, not on its own.
        closeButton.transform.SetParent(canvas.transform);
        panel.closeButton = closeButton.AddComponent<Button>();

        var camera = Inactive("ARCamera");
        camera.transform.position = new Vector3(0, 10, 0);
        // Pitching 90 degrees about X turns the camera's forward from +Z to -Y, so from height 10
        // it looks straight down on FixPoint, 5 units below.
        camera.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
        camera.AddComponent<Camera>();
        camera.AddComponent<EasyARBehaviour>().Key = camera.AddComponent<KeyStore>().androidKey;
        camera.AddComponent<CameraDeviceBehaviour>();
        var tracker = camera.AddComponent<ImageTrackerBehaviour>();
        var arCamera = camera.AddComponent<ARCameraBaseBehaviour>();
        camera.AddComponent<TapControl>();

        var fixPoint = Inactive("FixPoint");
        fixPoint.transform.position = new Vector3(0, 5, 0);

        var manager = Inactive("ImageTargetManager").AddComponent<ImageTargetManager>();
        // These fields are set by reflection, so each name must match a field exactly; otherwise
        // GetField gives null and the call throws NullReferenceException.
        SetField(manager, "tracker", tracker);
        SetField(manager, "cameraBehaviour", arCamera);
        SetField(manager, "panel", panel);
        SetField(manager, "fixPoint", fixPoint.transform);

        Inactive("NativeMessage").AddComponent<NativeMessage>();
        Inactive("AudioPlayer").AddComponent<AudioPlayer>();
        Inactive("LeanTouch").AddComponent<LeanTouch>();
        Inactive("TestModels").AddComponent<TestModels>().manager = manager;

        var roots = new System.Collections.Generic.List<GameObject>();
        UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects(roots);
        // Only root objects are activated here, and their children follow through the hierarchy;
        // sceneLoaded is raised once all of them are active.
        roots.ForEach(root => root.SetActive(true));
        Host.SceneLoaded();
    }

    /// <summary>
    /// This finds public and private instance fields of the object's own type, but not private
    /// fields declared in a base class.
    /// </summary>
    public static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    public static void Run(TextReader input)
    {
        // At the end of input the loop falls through to Host.Quit below; a quit command has
        // already called it inside Execute, so returning early keeps it to one call.
        for (string line; (line = input.ReadLine()) != null;)
        {
            if (!Execute(line))
            {
                return;
            }
        }
        Host.Quit();
    }

    // One command, then its frames; false after quit.
    public static bool Execute(string line)
    {
        // Splitting into at most two parts keeps the rest of the line as one argument: "tap 100
        // 200" gives "tap" and "100 200", and a path with spaces stays whole.
        var words = line.Trim().Split(' ', 2);
        var argument = words.Length > 1 ? words[1] : "";
        // Every command, even an unknown or failing one, advances one frame; "frames 30" runs 30
        // frames instead, and 0 or less runs none.
        int frames = 1;
        try
        {
            switch (words[0])
            {
                case "LoadNativeAssetBundle":
                    Find<NativeMessage>().LoadNativeAssetBundle(argument);
                    break;
                case "SetupImageTargetBehaviour":
                    Find<NativeMessage>().SetupImageTargetBehaviour(argument);
                    break;
                case "frames":
                    frames = int.Parse(argument);
                    break;
                case "see":
                    // The word none takes the image away; any other argument is used as the path
                    // of the image file.
                    Find<CameraDeviceBaseBehaviour>().ImageFile = argument == "none" ? null : argument;
                    break;
                case "tap":
                    // x and y are the argument's first and second numbers, read with the invariant
                    // culture, so "tap 120.5 300" taps at 120.5, 300.
                    Host.Tap(Number(argument, 0), Number(argument, 1));
                    break;
                case "drag":
                    Host.Drag(Number(argument, 0), Number(argument, 1));
                    break;
                case "close":
                    var button = UIPanelController.instance.closeButton;
                    if (button.gameObject.activeInHierarchy)
                    {
                        button.onClick.Invoke();
                    }
                    break;
                case "pause":
                case "resume":
                    Host.Pause(words[0] == "pause");
                    break;
                case "dump":
                    ImageTargetManager.instance.Dump();
                    Find<TestModels>().PrintObjInScene();
                    break;
                case "quit":
                    Host.Quit();
                    // This returns before the frame loop, so no frame runs after quitting.
                    return false;
                default:
                    Debug.LogError("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e)
        {
            // A failing command is only logged and its frames still run, so one bad line does not
            // stop the run.
            Debug.LogError(e.GetType().Name + ": " + e.Message);
        }
        for (int i = 0; i < frames; i++)
        {
            Host.RunFrame();
        }
        return true;
    }

    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static T Find<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectOfType(typeof(T));

    /// <summary>
    /// Empty entries are dropped, so extra spaces between numbers are allowed; a missing number
    /// throws, and Execute logs it.
    /// </summary>
    static float Number(string words, int index) => float.Parse(words.Split(' ', StringSplitOptions.RemoveEmptyEntries)[index], System.Globalization.CultureInfo.InvariantCulture);
}
