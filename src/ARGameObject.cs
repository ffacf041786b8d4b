/*
 * Drives the content object placed under a recognised image target through a status machine, and
 * tells listeners when that target is loaded, unloaded, found or lost. The tracking side calls
 * SetImageTargetBehaviour and then the Fire methods. Controllers call the TurnTo methods, which
 * switch the status and ask the ImageTargetManager singleton to focus this object in or out. A
 * plain 3D model, one with no video, audio or web controller, starts half a unit below the target
 * and rises in Update until it reaches it. It then hides the parent's first child and shows its
 * own second and third children. Video content follows a projected fix point while its status is
 * FollowTarget.
 */
using UnityEngine;
using EasyAR;

public class ARGameObject : MonoBehaviour
{
    private const string TAG = "[MELNETRA::ARGameObject] ";

    public delegate void TargetIdentifyHandler(ImageTarget target);

    public delegate void TargetLifespanHandler(ImageTarget target, ImageTrackerBaseBehaviour behaviour, bool status);

    /// <summary>
    /// The order of these values matters: IsLoaded and IsFocusIn compare against Unloaded and
    /// Loaded with &gt;, so a new value must be inserted by rank, and Invalid is excluded by an
    /// explicit check.
    /// </summary>
    public enum Status
    {
        Unloaded = 0,
        Loaded,
        Floating,
        FollowTarget,
        FreePreview,
        FixView,
        Invalid
    }

    /// <summary>
    /// FireTargetFound and FireTargetLost raise these with the target of the behaviour given to
    /// SetImageTargetBehaviour; nothing is raised while no behaviour is set.
    /// </summary>
    public event TargetIdentifyHandler OnTargetFound;
    public event TargetIdentifyHandler OnTargetLost;

    /// <summary>
    /// Offset, Euler rotation and scale for video content in FollowTarget; they are also handed to
    /// the model and video controllers for free preview and fixed view.
    /// </summary>
    public Vector3 FixPos = Vector3.zero;
    public Vector3 FixRot = Vector3.zero;
    /// <summary>
    /// Never assigned, so every rotation reset below restores the identity rotation.
    /// </summary>
    private Vector3 oldRot = Vector3.zero;
    public float FixScale = 1.0f;
    public Vector3 FollowRot;
    //增加上浮属性
    public bool floatWhenFound = false;
    /// <summary>
    /// FireTargetLoad and FireTargetUnload raise these and pass on the tracker and status supplied
    /// by their caller.
    /// </summary>
    public event TargetLifespanHandler OnTargetLoad;
    public event TargetLifespanHandler OnTargetUnload;

    private Status mStatus = Status.Unloaded;

    ModelController mModel = null;
    VideoController mVideo = null;
    AudioController mAudio = null;
    WebController mWeb = null;
    ModelVideoController modelVideo;
    /// <summary>
    /// Must be set through SetImageTargetBehaviour before Start runs on an object with a video,
    /// audio or web controller, because Start logs its id.
    /// </summary>
    MyImageTargetBehaviour mImageTargetBehaviour = null;
    /// <summary>
    /// Shared point from ImageTargetManager; video and previews are placed relative to it.
    /// </summary>
    Transform mFixPoint = null;

    /// <summary>
    /// x scale of the target behaviour, which FixScale is divided by; after SetImageTargetBehaviour
    /// it is never zero.
    /// </summary>
    float mBehaviourScale;
    /// <summary>
    /// Start sets each flag when the matching controller is present; together the three flags
    /// separate media content from plain floating models.
    /// </summary>
    bool mIsVideoScale = false;
    bool mIsAudio = false;
    bool mIsWebScale = false;
    Animator ani;
    Vector3 pos;
    /// <summary>
    /// localScale captured in Awake; it is restored whenever the object is reset to float or to
    /// follow the target.
    /// </summary>
    Vector3 oldScale;




    void Awake()
    {
        mFixPoint = ImageTargetManager.instance.GetModelFixPoint();
        // The Animator on this object is used first, otherwise the first one found among the
        // children; ani stays null when there is neither.
        if (transform.GetComponent<Animator>() != null)
        {
            ani = transform.GetComponent<Animator>();
        }
        else if (transform.GetComponentInChildren<Animator>() != null)
        {
            ani = transform.GetComponentInChildren<Animator>();
        }
        oldScale = transform.localScale;
    }
    void Start()
    {
        mModel = GetComponent<ModelController>();
        if (mModel != null)
        {
            Debug.LogWarning("[MELNETRA::ARGameObject] id:" + mImageTargetBehaviour.id + " has a ModelController.");

        }

        mVideo = GetComponent<VideoController>();
        if (mVideo != null)
        {

            Debug.LogWarning("[MELNETRA::ARGameObject] id:" + mImageTargetBehaviour.id + " has a VideoController.");
            // Media content hides the parent's first child, the same child a floating model hides
            // once its rise is done.
            transform.parent.GetChild(0).gameObject.SetActive(false);
            mIsVideoScale = true;
        }

        mAudio = GetComponent<AudioController>();
        if (mAudio != null)
        {
            transform.parent.GetChild(0).gameObject.SetActive(false);
            mIsAudio = true;
            Debug.LogWarning("[MELNETRA::ARGameObject] id:" + mImageTargetBehaviour.id + " has a AudioController.");
        }

        mWeb = GetComponent<WebController>();
        if (mWeb != null)
        {
            Debug.LogWarning("[MELNETRA::ARGameObject] id:" + mImageTargetBehaviour.id + " has a WebController.");
            transform.parent.GetChild(0).gameObject.SetActive(false);
            mIsWebScale = true;
        }

        // model default state
        if (!mIsVideoScale && !mIsAudio && !mIsWebScale)
        {
            mStatus = Status.Floating;
            TargetPosition = transform.parent.position;
            readyFloat();
        }
    }

    void OnEnable()
    {
        // On the first enable OnEnable runs before Start, so the three media flags are still false
        // at that point and this branch depends only on the ModelController check.
        if (!mIsVideoScale && GetComponent<ModelController>() == null && !mIsAudio && !mIsWebScale)
        {
            // Focuses out whatever object the manager currently holds before this model starts
            // rising again.
            FocusOutCurrentARObj();
            Debug.Log("准备进行上浮");

            readyFloat();
            mStatus = Status.Floating;
        }

        // Media content waits in Loaded until FireTargetFound or a TurnTo call moves it on.
        if (mIsVideoScale || mIsAudio || mIsWebScale)
        {
            mStatus = Status.Loaded;
        }

    }

    float scaleFactor;
    float tmpscale;
    float distance;
    Vector3 TargetPosition;
    /// <summary>
    /// True once the rise has finished and the children have been swapped; OnDisable resets it so
    /// the next rise swaps them again.
    /// </summary>
    bool childrenSwapped;

    void Update()
    {
        if (mStatus == Status.Floating)
        {
            // Moves 0.02 world units per frame, so the speed depends on frame rate. Starting from
            // the 0.5 local drop with a parent scale of 1, it takes about (0.5 - 0.05) / 0.02 = 23
            // frames to get within the 0.05 threshold.
            transform.position = Vector3.MoveTowards(transform.position, transform.parent.position, 0.02f);

            // The test uses the signed y difference, so it also passes when this object is above
            // the parent; childrenSwapped makes the swap run once per rise. The status stays
            // Floating afterwards.
            if ((transform.parent.position.y - transform.position.y) < 0.05f && childrenSwapped == false)
            {
                if (GetComponent<ModelController>() == null)
                {

                    transform.parent.GetChild(0).gameObject.SetActive(false);
                    transform.GetChild(1).gameObject.SetActive(true);
                    transform.GetChild(2).gameObject.SetActive(true);
                    childrenSwapped = true;
                }
            }


        }
        // Only video content has its transform set here; plain models, audio and web content are
        // not moved while in FollowTarget.
        if (mStatus == Status.FollowTarget && mIsVideoScale)
        {
            // The projection fills scaleFactor, which feeds the scale formula below.
            Vector3 modelFixPosInPlane = mImageTargetBehaviour.GetProjectPointOfGivenPlane(mFixPoint.position, out scaleFactor);

            transform.position = modelFixPosInPlane + FixPos;

            transform.localRotation = Quaternion.Euler(FixRot);

            // Example: FixScale 1, mBehaviourScale 2 and scaleFactor 4 give 1 / 2 * 4 / 10 = 0.2
            // times the video's initial scale.
            tmpscale = FixScale / mBehaviourScale * scaleFactor / 10;
            transform.localScale = mVideo.GetInitScale() * tmpscale;
        }
        // Any left click or touch, anywhere on screen and in any status, sets the animator's
        // isPlay flag.
        if (Input.GetMouseButtonDown(0))
        {
            if (ani != null)
            {
                ani.SetBool("isPlay", true);
            }
        }

    }

    void OnDisable()
    {
        // Disabling a plain model puts it back at the start of its rise, so the next enable rises
        // again from below.
        if (!mIsVideoScale && !mIsAudio && !mIsWebScale)
        {
            readyFloat();

            childrenSwapped = false;
            if (GetComponent<ModelController>() == null)
            {
                if (transform.parent != null)
                {
                    transform.parent.GetChild(0).gameObject.SetActive(true);
                    // Children 1 and 2 are hidden only when there are exactly three children; any
                    // other layout is logged with the model and parent names.
                    if (transform.childCount == 3)
                    {
                        transform.GetChild(1).gameObject.SetActive(false);
                        transform.GetChild(2).gameObject.SetActive(false);
                    }
                    else
                    {
                        Debug.LogError("this ModelName is" + transform.name);
                        Debug.LogError("this Model Parent Name is" + transform.parent.name);
                    }
                    mStatus = Status.Loaded;
                }
            }
        }
    }

    public void SetImageTargetBehaviour(MyImageTargetBehaviour behaviour)
    {
        mImageTargetBehaviour = behaviour;
        mBehaviourScale = mImageTargetBehaviour.transform.localScale.x;
        // A zero x scale falls back to 1, so the divisions in Update and TurnToFreePreview never
        // divide by zero.
        if (mBehaviourScale == 0.0f)
        {
            mBehaviourScale = 1.0f;
        }
    }


    public int GetOwnerId()
    {
        if (mImageTargetBehaviour)
        {
            return mImageTargetBehaviour.id;
        }

        Debug.LogError("[MELNETRA::ARGameObject] can't get id.");
        // -1 means no image target behaviour has been set.
        return -1;
    }

    public bool IsLoaded()
    {
        // True for every status from Loaded up to FixView.
        if (mStatus > Status.Unloaded && mStatus != Status.Invalid)
        {
            return true;
        }
        return false;
    }

    public bool IsFocusIn()
    {
        // Floating counts as focused in, along with FollowTarget, FreePreview and FixView.
        if (mStatus > Status.Loaded && mStatus != Status.Invalid)
        {
            return true;
        }
        return false;
    }

    public Status GetStatus()
    {
        return mStatus;
    }

    public void FireTargetFound()
    {

        Debug.Log("当前模型状态是" + mStatus);
        if (mStatus == Status.Unloaded || mStatus == Status.Invalid)
        {
            Debug.LogError("[MELNETRA::ARGameObject] FireTargetFound should not occur!");
            return;
        }
        // While the object is still floating, the found event is raised but the status stays
        // Floating, so the rise is not interrupted.
        if (mStatus == Status.Floating)
        {
            if (OnTargetFound != null && mImageTargetBehaviour)
            {
                OnTargetFound(mImageTargetBehaviour.Target);
            }
            return;
        }

        // SetActive runs OnEnable at once, which may set Floating for a plain model; that rise is
        // kept, and any other status turns to FollowTarget.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (mStatus != Status.Floating)
        {
            mStatus = Status.FollowTarget;
        }

        if (OnTargetFound != null && mImageTargetBehaviour)
        {
            Debug.Log("WXXWXXWXXWXWX" + mStatus);
            OnTargetFound(mImageTargetBehaviour.Target);
        }
    }

    public void FireTargetLost()
    {
        if (mStatus == Status.Unloaded || mStatus == Status.Invalid)
        {
            Debug.LogError("[MELNETRA::ARGameObject] FireTargetLost should not occur!");
            return;
        }

        // Preview and fixed-view content stays on screen after the target is lost, so neither the
        // status nor the listeners are touched.
        if (mStatus == Status.FreePreview || mStatus == Status.FixView)
        {
            Debug.LogWarning("[MELNETRA::ARGameObject] FireTargetLost from preview!");
            return;
        }

        mStatus = Status.Loaded;

        if (OnTargetLost != null && mImageTargetBehaviour)
        {
            OnTargetLost(mImageTargetBehaviour.Target);
        }
    }

    public void FireTargetLoad(ImageTrackerBaseBehaviour tracker, bool status)
    {
        // Load is accepted only from Unloaded; any other status logs an error and returns.
        if (mStatus != Status.Unloaded)
        {
            Debug.LogError("[MELNETRA::ARGameObject] FireTargetLoad should not occur!");
            return;
        }
        Debug.Log(9);
        mStatus = Status.Loaded;

        if (OnTargetLoad != null && mImageTargetBehaviour)
        {
            OnTargetLoad(mImageTargetBehaviour.Target, tracker, status);
        }
    }

    public void FireTargetUnload(ImageTrackerBaseBehaviour tracker, bool status)
    {
        // Unload is accepted from every status except Invalid and always goes back to Unloaded.
        if (mStatus == Status.Invalid)
        {
            Debug.LogError("[MELNETRA::ARGameObject] FireTargetUnload should not occur!");
            return;
        }

        mStatus = Status.Unloaded;

        if (OnTargetUnload != null && mImageTargetBehaviour)
        {
            OnTargetUnload(mImageTargetBehaviour.Target, tracker, status);
        }
    }

    public void FocusOutCurrentARObj()
    {
        // A failure is only logged; the status is not changed here.
        if (!ImageTargetManager.instance.TryFocusOutARObj(this))
        {
            Debug.LogError("[MELNETRA::ARGameObject] FocusOutCurrentARObj fail.");
        }
    }

    public void TurnToLoaded()
    {
        if (mStatus == Status.Invalid || mStatus == Status.Unloaded)
        {
            Debug.LogError("[MELNETRA::ARGameObject] TurnToLoaded should not occur!");
            return;
        }

        // A plain model starts its rise again; media content goes back to waiting in Loaded.
        if (!mIsVideoScale && !mIsAudio && !mIsWebScale)
        {
            mStatus = Status.Floating;
            readyFloat();
        }
        else
        {
            mStatus = Status.Loaded;
        }
    }

    public void TurnBackToFollowTarget()
    {
        if (mStatus == Status.Invalid || mStatus == Status.Unloaded)
        {
            Debug.LogError("[MELNETRA::ARGameObject] TurnBackToFollowTarget should not occur!");
            return;
        }

        // Snaps back onto the target with the Awake scale and zero rotation, and restarts the
        // animation when there is an Animator.
        mStatus = Status.FollowTarget;
        transform.position = transform.parent.position;

        transform.localRotation = Quaternion.Euler(oldRot);
        transform.localScale = oldScale;
        if (ani != null)
        {
            ani.SetBool("isPlay", true);
        }
    }

    public bool TurnToFreePreview(ModelController model)
    {
        // Only this object's own ModelController may ask for free preview.
        if (mModel == null || mModel != model)
        {
            Debug.LogError("[MELNETRA::ARGameObject] TurnToFreePreview should not occur!");
            return false;
        }

        // The status is set before the focus request, so it stays FreePreview even when
        // TryFocusInARObj fails and false is returned.
        mStatus = Status.FreePreview;

        if (ImageTargetManager.instance.TryFocusInARObj(this))
        {
            float e;
            mImageTargetBehaviour.GetProjectPointOfGivenPlane(mFixPoint.position, out e);

            // A uniform scale that offsets the target's scale: FixScale 1 with a target x scale of
            // 2 gives 0.5 on every axis.
            float x = FixScale / mBehaviourScale;

            transform.localScale = new Vector3(x, x, x);
            mModel.SetFreePreview(mFixPoint, FixPos, FixRot, new Vector3(x, x, x));

            return true;
        }
        return false;
    }

    /// <summary>
    /// Audio and web previews only change the status; unlike the model and video paths, they make
    /// no focus request.
    /// </summary>
    public bool TurnToPreview(AudioController audio)
    {
        if (audio == null || mAudio != audio)
        {
            Debug.LogError("[MELNETRA::ARGameObject] TurnToFreePreview should not occur!");
            return false;
        }

        mStatus = Status.FreePreview;

        return true;
    }

    public bool TurnToPreview(WebController web)
    {
        if (web == null || mWeb != web)
        {
            Debug.LogError("[MELNETRA::ARGameObject] TurnToFreePreview should not occur!");
            return false;
        }

        mStatus = Status.FreePreview;

        return true;
    }


    public bool TurnToFixView(VideoController video)
    {
        if (mVideo == null || video != mVideo)
        {
            Debug.LogError("[MELNETRA::ARGameObject] SetFixView should not occur!");
            return false;
        }

        // As with free preview, FixView is kept even if the focus request fails; the video is
        // placed at the fix point only when it succeeds.
        mStatus = Status.FixView;

        bool bRet = ImageTargetManager.instance.TryFocusInARObj(this);

        if (bRet)
        {
            mVideo.SetFixView(mFixPoint, FixPos, FixRot);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves the object onto the target's position and then 0.5 lower along the parent's local y,
    /// with zero rotation and the Awake scale; it does nothing when there is no parent.
    /// </summary>
    private void readyFloat()
    {
        if (transform.parent != null)
        {
            transform.position = transform.parent.position;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 0.5f, transform.localPosition.z);
            transform.localRotation = Quaternion.Euler(oldRot);
            transform.localScale = oldScale;
        }
    }
}
