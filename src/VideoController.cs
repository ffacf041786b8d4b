/*
 * Plays a target's video while its image target is tracked, and moves the video to a fixed view in
 * front of the camera when tracking is lost. Start opens the MyVideoPlayerBehaviour. On Ready, the
 * controller subscribes to ImageTargetManager focus changes, marks itself Loaded, and plays if the
 * target is already found. Found and lost events toggle bFound, focus out the current object and
 * call TurnToFixView. SetFixView places and sizes the video from the camera frustum, and moving
 * focus away from this object stops playback.
 */
using DG.Tweening;
using EasyAR;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

[RequireComponent(typeof(MyVideoPlayerBehaviour))]
public class VideoController : MonoBehaviour
{
    private const string TAG = "[MELNETRA::VideoController] ";

    private enum Status
    {
        Unloaded,   // unload, we haven't try to load it yet
        Loading,    // trying to load it
        Loaded,     // loaded and play ready
    }

    private ARGameObject mARObj;
    private ImageTargetManager mManager;
    private MyVideoPlayerBehaviour videoPlayer;
    private Status mStatus;
    /// <summary>
    /// True between a found event and the next lost event; it lets the Ready handler start playback
    /// for a target that was found while the video was still loading.
    /// </summary>
    private bool bFound;
    private float _ratio = -1;
    [HideInInspector]
    public float ratio { get { return _ratio; } } //Width/Height

    void Awake()
    {
        videoPlayer = GetComponent<MyVideoPlayerBehaviour>();
        if (!videoPlayer)
        {
            Debug.LogError(TAG + "can't get MyVideoPlayerBehaviour!!!");
        }

        mARObj = GetComponent<ARGameObject>();
        if (mARObj)
        {
            mARObj.OnTargetFound += FoundTargetVideo;
            mARObj.OnTargetLost += LostTargetVideo;
        }
        else
        {
            Debug.LogError(TAG + "can't get ARGameObject!!!");
        }
    }

    void Start()
    {
        if (mStatus == Status.Unloaded)
        {
            _LoadVideo();
        }
    }

    void VideoStatusChanged(MyVideoPlayerBehaviour.PlayerStatus status)
    {
        switch (status)
        {
            case MyVideoPlayerBehaviour.PlayerStatus.Ready:
                mManager = ImageTargetManager.instance;
                // The focus subscription is made only on Ready and removed in UnloadVideo, so an
                // unloaded player receives no stop requests.
                mManager.OnTargetFocus += StopVideo;
                mStatus = Status.Loaded;
                if (bFound && videoPlayer)
                {
                    videoPlayer.Play();
                }
                break;
            case MyVideoPlayerBehaviour.PlayerStatus.Error:
                Debug.LogError(TAG + "VideoStatusChanged error.");
                break;
            case MyVideoPlayerBehaviour.PlayerStatus.Completed:

                break;
        }
    }

    void OnDestroy()
    {
        if (mARObj)
        {
            mARObj.OnTargetFound -= FoundTargetVideo;
            mARObj.OnTargetLost -= LostTargetVideo;
        }
        UnloadVideo();
    }
    public Vector3 GetInitScale()
    {
        // Picks the smaller 0.425 scale when the parent image target's second size component
        // exceeds 1.8, otherwise 0.9; depth is that value divided by _ratio.
        if (transform.parent.GetComponent<MyImageTargetBehaviour>().Size[1] > 1.8)
        {
            return new Vector3(0.425f, 0.425f, 0.425f / _ratio);
        }
        else
        {
            return new Vector3(0.9f, 0.9f, 0.9f / _ratio);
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
        if (videoPlayer)
        {
            mStatus = Status.Loading;
            videoPlayer.OnPlayerStatusChanged += VideoStatusChanged;
            videoPlayer.Open();
        }
    }

    public void UnloadVideo()
    {
        if (videoPlayer)
        {
            videoPlayer.OnPlayerStatusChanged -= VideoStatusChanged;
            if (mManager)
            {
                mManager.OnTargetFocus -= StopVideo;
            }
            videoPlayer.Close();
            mStatus = Status.Unloaded;
            // The ratio returns to -1, so ConfigVideo must run again before the video is scaled
            // after a reload.
            _ratio = -1;
        }
    }

    private void StopVideo(ARGameObject obj, ARGameObject oldobj)
    {
        // Reacts only when focus leaves this controller's own ARGameObject.
        if (oldobj != mARObj)
        {
            return;
        }
        if (videoPlayer && mStatus == Status.Loaded)
        {
            videoPlayer.Stop();
        }
        else
        {
            Debug.LogError(TAG + "StopVideo fail.");
        }
    }
    public void ConfigVideo(string path, float ratio)
    {
        Debug.LogWarning(TAG + "ConfigVideo path: " + path);
        if (videoPlayer)
        {
            videoPlayer.ConfigVideoSettings(path, StorageType.Absolute);
        }
        _ratio = ratio;
    }

    public void SetFixView(Transform fixPoint, Vector3 pos, Vector3 rot)
    {
        Debug.LogWarning(TAG + "SetFixView");
        // These are the corners of the view plane 20 units ahead; corners 1 and 2 are bottom-left
        // and bottom-right, so the distance between them is the visible width at that depth.
        var corners = GetCorners(20);
        var diagonal = Vector3.Distance(corners[1], corners[2]);
        float ratio = 0.1f;
        transform.position = fixPoint.position + pos;
        transform.rotation = fixPoint.rotation * Quaternion.Euler(rot); 
        // Width is a tenth of the visible width, and depth follows from the ratio. For example,
        // with a 60° vertical FOV and aspect 1.5, height is 20·tan30 ≈ 11.55 and half-width is
        // 17.32, so the visible width is 34.64. That gives x ≈ 3.46, and with a ratio of 1.78, z ≈
        // 1.95.
        transform.localScale = new Vector3(diagonal * ratio, 1, diagonal * ratio / _ratio);
    }

    void FoundTargetVideo(ImageTarget target)
    {
        Debug.LogWarning(TAG + "FoundTargetVideo" + isActiveAndEnabled + "| " + gameObject.activeSelf);
        if (bFound)
        {
            return;
        }
        bFound = true;

        mARObj.FocusOutCurrentARObj();

        if (videoPlayer && mStatus == Status.Loaded)
        {
            videoPlayer.Play();
        }
    }

    void LostTargetVideo(ImageTarget target)
    {
        Debug.LogWarning(TAG + "LostTargetVideo");
        if (!bFound)
        {
            return;
        }
        bFound = false;

        // A false return from TurnToFixView is only logged; bFound stays false either way.
        if (!mARObj.TurnToFixView(this))
        {
            Debug.LogError(TAG + "TurnToFixView fail.");
        }
    }

    private Vector3[] GetCorners(float distance)
    {
        Vector3[] corners = new Vector3[4];

        float halfFOV = (Camera.main.fieldOfView / 2) * Mathf.Deg2Rad;
        float aspect = Camera.main.aspect;

        // height and width are half-extents: height is distance times the tangent of half the
        // vertical FOV, and width scales that by the aspect ratio.
        float height = distance * Mathf.Tan(halfFOV);
        float width = height * aspect;
        Transform cameraTransform = Camera.main.transform;
        var center = cameraTransform.position + cameraTransform.forward * distance;
        corners[0] = center + cameraTransform.up * height - cameraTransform.right * width;
        corners[1] = center - cameraTransform.up * height - cameraTransform.right * width;
        corners[2] = center - cameraTransform.up * height + cameraTransform.right * width;
        corners[3] = center + cameraTransform.up * height + cameraTransform.right * width;
        return corners;
    }
}
