/*
 * Plays an audio clip for an image target's content through the shared AudioPlayer and ties focus
 * to the target's ARGameObject. SetPath registers a clip path, and the player later reports that
 * clip's index through SetIndex. OnEnable plays that index, and OnDisable stops that clip when
 * stopOnDisable was requested. A found event focuses out the current AR object, and the lost event
 * that follows switches the ARGameObject to preview status.
 */
using UnityEngine;
using EasyAR;

[RequireComponent(typeof(ARGameObject))]
public class AudioController : MonoBehaviour
{
    const string TAG = "[MELNETRA::AudioController] ";

    ARGameObject mARObj = null;

    AudioPlayer audioPlayer = null;

    bool mStopOnDisable = false;

    string mPath;
    int mIndex;

    /// <summary>
    /// Pairs found with lost: each handler runs only from the opposite state, so repeated events of
    /// one kind are ignored.
    /// </summary>
    bool bFound = false;

    void Awake()
    {
        audioPlayer = AudioPlayer.instance;
        // Stays -1 until SetIndex is called; if the object is enabled before that, nothing plays
        // until the next enable.
        mIndex = -1;
    }

    // Use this for initialization
    void Start()
    {
        mARObj = GetComponent<ARGameObject>();

        if (mARObj)
        {
            mARObj.OnTargetFound += FoundTargetAudio;
            mARObj.OnTargetLost += LostTargetAudio;
        }


        if (!mARObj)
        {
            Debug.LogError("[MELNETRA::AudioController] can't get ARGameObject!!!");
        }
    }

    void OnDestroy()
    {
        if (mARObj)
        {
            mARObj.OnTargetFound -= FoundTargetAudio;
            mARObj.OnTargetLost -= LostTargetAudio;
        }
    }

    void StopAudio(ARGameObject obj, ARGameObject oldobj)
    {
        // Acts only when oldobj is this component's own ARGameObject.
        if (oldobj != mARObj)
        {
            return;
        }

        if (audioPlayer)
        {
            audioPlayer.StopAudio();
        }
    }

    void FoundTargetAudio(EasyAR.ImageTarget target)
    {
        if (bFound)
        {
            return;
        }
        bFound = true;
        mARObj.FocusOutCurrentARObj();
    }


    void LostTargetAudio(EasyAR.ImageTarget target)
    {
        if (!bFound)
        {
            return;
        }
        bFound = false;
        mARObj.TurnToPreview(this);
    }

    public void SetPath(string path, bool stopOnDisable)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        if (audioPlayer)
            audioPlayer.AddAudioClipPath(path, SetIndex);
        mStopOnDisable = stopOnDisable;
    }

    void OnEnable()
    {
        if (audioPlayer && mIndex >= 0)
        {
            Debug.LogWarning("[MELNETRA::AudioController] PlayAudio()" + mIndex);
            audioPlayer.PlayAudio(mIndex);
        }
    }

    void OnDisable()
    {
        if (audioPlayer && mStopOnDisable && mIndex >= 0)
        {
            audioPlayer.StopAudio(mIndex);
        }
    }

    void SetIndex(int index)
    {
        mIndex = index;
    }
}
