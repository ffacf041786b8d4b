// Stand-in for the EasyAR SDK's engine and its licence check. No key is ever accepted:
// InitializeEasyAR reports every key as not valid through Engine.ExceptionEvent, and EasyBuild
// then fails, so the camera stays closed and no tracker runs.
using System;
using UnityEngine;

namespace EasyAR
{
    public enum StorageType
    {
        Absolute
    }

    public static class Engine
    {
        internal static bool paused;

        public static event Action<string> ExceptionEvent;

        internal static void RaiseException(string message) => ExceptionEvent?.Invoke(message);

        public static void Pause()
        {
            paused = true;
            Debug.Log("EasyAR: engine paused");
        }

        public static void Resume()
        {
            paused = false;
            Debug.Log("EasyAR: engine resumed");
        }

        public static void OnApplicationQuit()
        {
            foreach (var camera in CameraDeviceBaseBehaviour.opened.ToArray())
            {
                camera.Close();
            }
            Debug.Log("EasyAR: application quit, cameras closed");
        }
    }

    public class ARBuilder
    {
        public static ARBuilder Instance { get; } = new ARBuilder();

        public void InitializeEasyAR(string key) => Engine.RaiseException("EasyAR: the licence key \"" + key + "\" is not valid");

        // Nothing can be built without an accepted key.
        public bool EasyBuild() => false;
    }

    // One entry of an image target file: its name and the image that the camera must see.
    public class ImageTarget
    {
        internal ImageTarget(string name, string imagePath)
        {
            this.name = name;
            this.imagePath = imagePath;
        }

        internal readonly string name;
        internal readonly string imagePath;
    }
}
