// Stand-in for the EasyAR SDK's base behaviours. The camera device holds the image file now in
// front of it; an image tracker that is started, with its camera open and the engine not paused,
// loads the targets bound to it and finds each one while the camera's image holds the same bytes
// as the target's image. While GameObjectActiveControl is set, a target's object is hidden at its
// Start, shown when the target is found and hidden when it is lost. The video player opens a file
// and reports playing and stopping as Debug.Log lines, as a person would see them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace EasyAR
{
    public enum ScalePlane
    {
        X
    }

    public class ARCameraBaseBehaviour : MonoBehaviour { }

    public class CameraDeviceBaseBehaviour : MonoBehaviour
    {
        internal static readonly List<CameraDeviceBaseBehaviour> opened = new List<CameraDeviceBaseBehaviour>();

        // The image file in front of the camera, or null for none.
        public string ImageFile { get; set; }

        public void Open()
        {
            opened.Add(this);
            Debug.Log("EasyAR: camera opened");
        }

        public void Close()
        {
            opened.Remove(this);
            Debug.Log("EasyAR: camera closed");
        }
    }

    public class ImageTrackerBaseBehaviour : MonoBehaviour
    {
        internal readonly List<ImageTargetBaseBehaviour> targets = new List<ImageTargetBaseBehaviour>();
        bool tracking;

        public void StartTrack() => tracking = true;

        public void StopTrack() => tracking = false;

        void Update()
        {
            var camera = FindObjectOfType(typeof(CameraDeviceBaseBehaviour)) as CameraDeviceBaseBehaviour;
            if (!tracking || Engine.paused || !camera || !CameraDeviceBaseBehaviour.opened.Contains(camera))
            {
                return;
            }
            var frame = Read(camera.ImageFile);
            foreach (var target in targets.ToArray().Where(t => t && t.Target != null))
            {
                if (!target.loaded)
                {
                    target.Load(this);
                }
                else if (target.found != (frame != null && frame.SequenceEqual(Read(target.Target.imagePath) ?? new byte[0])))
                {
                    target.See(!target.found);
                }
            }
        }

        static byte[] Read(string file) => File.Exists(file) ? File.ReadAllBytes(file) : null;
    }

    public class TargetAbstractBehaviour : MonoBehaviour { }

    public class ImageTargetBaseBehaviour : TargetAbstractBehaviour
    {
        ImageTrackerBaseBehaviour tracker;
        internal bool loaded, found;

        public event Action<TargetAbstractBehaviour> TargetFound;
        public event Action<TargetAbstractBehaviour> TargetLost;
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetLoad;
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetUnload;

        public ImageTarget Target { get; private set; }

        public Vector2 Size { get; private set; }

        public bool ActiveTargetOnStart { get; set; } = true;

        public bool GameObjectActiveControl { get; set; } = true;

        protected virtual void Awake() { }

        void Start()
        {
            if (GameObjectActiveControl)
            {
                gameObject.SetActive(false);
            }
        }

        protected virtual void OnDestroy() { }

        // Reads {"images": [{"image", "name", "size": [w, h]}]}; an image path is relative to the
        // file's folder unless absolute.
        public bool SetupWithJsonFile(string path, StorageType storage, string name)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            var entry = JObject.Parse(File.ReadAllText(path))["images"]?.FirstOrDefault(i => (string)i["name"] == name);
            if (entry == null)
            {
                return false;
            }
            Target = new ImageTarget(name, Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), (string)entry["image"]));
            Size = new Vector2((float)entry["size"][0], (float)entry["size"][1]);
            return true;
        }

        // Bind(null) unbinds, unloading the target if it was loaded.
        public void Bind(ImageTrackerBaseBehaviour newTracker)
        {
            if (tracker)
            {
                tracker.targets.Remove(this);
                if (loaded)
                {
                    loaded = found = false;
                    TargetUnload?.Invoke(this, tracker, true);
                }
            }
            tracker = newTracker;
            if (tracker)
            {
                tracker.targets.Add(this);
            }
        }

        internal void Load(ImageTrackerBaseBehaviour by)
        {
            loaded = true;
            TargetLoad?.Invoke(this, by, true);
        }

        internal void See(bool seen)
        {
            found = seen;
            if (seen)
            {
                if (GameObjectActiveControl)
                {
                    gameObject.SetActive(true);
                }
                TargetFound?.Invoke(this);
                return;
            }
            TargetLost?.Invoke(this);
            if (GameObjectActiveControl)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public class VideoPlayerBaseBehaviour : MonoBehaviour
    {
        bool opening, playing;

        public string Path { get; set; }
        public StorageType Storage { get; set; }
        public bool EnableAutoPlay { get; set; }
        public bool EnableLoop { get; set; }
        public bool OpenWhenStart { get; set; }
        public bool DisplayTextMessage { get; set; }
        public ScalePlane VideoScalePlane { get; set; }

        public event EventHandler VideoReadyEvent;
        public event EventHandler VideoErrorEvent;
        public event EventHandler VideoReachEndEvent;

        protected virtual void Start() { }

        // The outcome of Open is reported on the player's next frame.
        protected virtual void Update()
        {
            if (opening)
            {
                opening = false;
                (File.Exists(Path) ? VideoReadyEvent : VideoErrorEvent)?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDestroy() { }

        public void Open() => opening = true;

        public void Play()
        {
            playing = true;
            Debug.Log("VideoPlayer: playing " + Path);
        }

        public void Stop()
        {
            if (playing)
            {
                playing = false;
                Debug.Log("VideoPlayer: stopped " + Path);
            }
        }

        public void Close()
        {
            Stop();
            opening = false;
        }
    }

    public class ARSceneBaseBehaviour : MonoBehaviour { }
    public class ARSceneTrackerBaseBehaviour : MonoBehaviour { }
    public class CloudRecognizerBaseBehaviour : MonoBehaviour { }
    public class ObjectTargetBaseBehaviour : MonoBehaviour { }
    public class ObjectTrackerBaseBehaviour : MonoBehaviour { }
    public class QRCodeScannerBaseBehaviour : MonoBehaviour { }
    public class RealityPlaneBaseBehaviour : MonoBehaviour { }
    public class RecorderBaseBehaviour : MonoBehaviour { }
    public class RenderCameraBaseBehaviour : MonoBehaviour { }
}
