/*
 * Drives a video surface that lives under an ARGameObject, opening its MyVideoPlayerBehaviour when
 * the object is enabled and closing it when the object is disabled or destroyed. ConfigVideo sets
 * the absolute file path and the width-to-height ratio. The player's Ready event moves the status
 * to Loaded, after which taps toggle play and stop while the parent AR object has focus. Each
 * frame, the scale is rebuilt from initScale and the ratio so the surface keeps the video's
 * proportions.
 */
using DG.Tweening;
using EasyAR;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class ModelVideoController : MonoBehaviour
{
    private const string TAG = "[MELNETRA::ModelVideoController] ";

    private enum Status
    {
        Unloaded,   // unload, we haven't try to load it yet
        Loading,    // trying to load it
        Loaded,     // loaded and play ready
    }

    public Vector3 initPos;
    public Vector3 initRot;
    public Vector3 initScale;
    private ARGameObject mARObj;
    private MyVideoPlayerBehaviour videoPlayer;
    private Status mStatus;
    /// <summary>
    /// Video width divided by height; it stays -1 until ConfigVideo sets it.
    /// </summary>
    private float _ratio = -1;
    [HideInInspector]
    public float ratio { get { return _ratio; } }

    /// <summary>
    /// Tracks whether a tap last started playback, so the next tap stops it; UnloadVideo clears it.
    /// </summary>
    private bool bPlay = false;
    void Awake()
    {
        mARObj = GetComponentInParent<ARGameObject>();
        if (!mARObj)
        {
            Debug.LogError(TAG + "Require ARGameObject!");
        }
        videoPlayer = GetComponent<MyVideoPlayerBehaviour>();
        if (!videoPlayer)
        {
            Debug.LogError(TAG + "can't get MyVideoPlayerBehaviour!");
        }
        transform.localPosition = initPos;
        transform.localRotation = Quaternion.Euler(initRot);
        transform.localScale = initScale;

    }
    void Start()
    {

    }
    // This is a hack to update video display ratio
    void LateUpdate()
    {
        // Depth is width divided by ratio; for example, initScale.x 0.9 with a 16:9 ratio of 1.78
        // gives a z of about 0.51, while y is pinned to 1.
        transform.localScale = new Vector3(initScale.x, 1, initScale.x / _ratio);
    }
    void OnDestroy()
    {
        UnloadVideo();
    }

    void OnEnable()
    {
        Lean.Touch.LeanTouch.OnFingerTap += FingerTap;
        // Skips opening while a load is already pending or finished.
        if (mStatus == Status.Unloaded)
        {
            _LoadVideo();
        }
    }
    void OnDisable()
    {
        Lean.Touch.LeanTouch.OnFingerTap -= FingerTap;
        UnloadVideo();
    }

    void VideoStatusChanged(MyVideoPlayerBehaviour.PlayerStatus status)
    {
        switch (status)
        {
            case MyVideoPlayerBehaviour.PlayerStatus.Ready:
                mStatus = Status.Loaded;

                break;
            case MyVideoPlayerBehaviour.PlayerStatus.Error:
                Debug.LogError(TAG + "VideoStatusChanged error.");
                break;
            case MyVideoPlayerBehaviour.PlayerStatus.Completed:

                break;
        }
    }

    public void LoadVideo()
    {
        if (mStatus == Status.Unloaded)
        {
            _LoadVideo();
        }
    }

    private void _LoadVideo()
    {
        Debug.LogWarning(TAG + "_LoadVideo");
        Debug.Log(transform.GetComponent<MyVideoPlayerBehaviour>().Path + "    " + transform.GetComponent<MyVideoPlayerBehaviour>().Storage + "lalalaal");
        if (videoPlayer)
        {
            mStatus = Status.Loading;
            // The handler is attached before Open so that it receives the Ready notification that
            // completes the load.
            videoPlayer.OnPlayerStatusChanged += VideoStatusChanged;
            videoPlayer.Open();
        }
    }

    public void UnloadVideo()
    {
        if (videoPlayer)
        {
            videoPlayer.OnPlayerStatusChanged -= VideoStatusChanged;
            videoPlayer.Close();
            // Resetting to Unloaded lets the next OnEnable or LoadVideo open the player again.
            mStatus = Status.Unloaded;
            bPlay = false;
        }
    }
    public void ConfigVideo(string path, float ratio)
    {
        Debug.LogWarning(TAG + "ConfigVideo");
        if (videoPlayer)
        {           
            videoPlayer.ConfigVideoSettings(path, StorageType.Absolute);
        }
        _ratio = ratio;
    }
    private void FingerTap(Lean.Touch.LeanFinger finger)
    {
        Debug.LogWarning(TAG + "FingerTap" + mARObj.IsFocusIn() + mStatus);
        if (mARObj.IsFocusIn() && mStatus == Status.Loaded)
        {
            if(!bPlay)
            {
                videoPlayer.Play();
                bPlay = true;
            }
            else
            {
                videoPlayer.Stop();
                bPlay = false;
            }
    }
    }
}
