/*
 * Builds EasyAR image targets from JSON descriptions, attaches a content object to each, and
 * manages which attached object is focused in front of the camera. Each SetupImageTarget_ method
 * takes either a content prefab or a clone from LoadedModels. It then calls CreateImageTarget to
 * make and bind a target, attaches the content, and registers the target with
 * ImageTargetExtensionList under both a type enum and a class name string. Focus calls move one
 * object at a time onto fixPoint and back onto its owning target, which is found by owner id in
 * that list. IsLockView switches between free focus and a lock that stops the tracker until the
 * close button releases it.
 */
using UnityEngine;
using System.IO;
using EasyAR;
using System;

public class ImageTargetManager : MonoBehaviour
{
    private const string TAG = "[MELNETRA::ImageTargetManager] ";

    [SerializeField]
    private ImageTrackerBehaviour tracker = null;

    [SerializeField]
    ARCameraBaseBehaviour cameraBehaviour = null;

    [SerializeField]
    UIPanelController panel = null;

    /// <summary>
    /// Raised only from TryFocusOutARObj, with arguments (null, previously focused object), when
    /// focus is dropped by anything other than the focused object itself.
    /// </summary>
    public delegate void TargetFocusHandler(ARGameObject obj, ARGameObject oldobj);
    public event TargetFocusHandler OnTargetFocus;

    /// <summary> 
    /// 作为固定视域的旋转点
    /// 见Design.md 8.2.4视域设计
    /// </summary>
    [SerializeField]
    Transform fixPoint = null;

    /// <summary>
    /// Read on every focus and close call to choose the mode. When true, focusing locks the view
    /// and stops tracking, and only CloseObject can release it. When false, focus moves freely
    /// between objects.
    /// </summary>
    [SerializeField]
    private bool IsLockView = false;

    //private
    private static ImageTargetManager _instance = null;

    /// <summary>
    /// Both references are filled only by Init, which runs the first time the instance property
    /// finds this component. Until then they are null, and any method that uses them would throw.
    /// </summary>
    ImageTargetExtensionList mTargets = null;
    LoadedModels mLoadedModels = null;

    //lock_view
    private bool bViewLocked = false;

    /// <summary>
    /// private member.
    /// 当前focus住的或者当前被锁定的AR对象
    /// 初始 = null
    /// </summary>
    //lock_view & free_view
    private ARGameObject mFocusARObj = null;

    #region SINGLETON
    /// <summary>
    /// Resolves lazily. The first access searches the scene and runs Init only when the search
    /// succeeds, so the close-button listener and both lists exist only after this property has
    /// been read. Later reads return the cached reference. If no component is found, the error is
    /// logged on each read and null is returned.
    /// </summary>
    public static ImageTargetManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(ImageTargetManager)) as ImageTargetManager;

                if (!_instance)
                {

                    Debug.LogError(TAG + "There needs to be one active ImageTargetManager script on a GameObject in your scene.");
                }
                else
                {

                    _instance.Init();
                }
            }

            return _instance;
        }
    }
    #endregion

    #region UNITY_FUNC
    /// <summary>
    /// Left empty, so nothing is set up at scene load; setup waits for the first read of the
    /// instance property.
    /// </summary>
    void Awake()
    {
    }
    #endregion

    void Init()
    {
        gameObject.name = "ImageTargetManager";
        mLoadedModels = LoadedModels.instance;
        mTargets = ImageTargetExtensionList.instance;

        // Added once per Init call, and Init runs only while _instance is unset, so the listener
        // is not added twice for the same cached instance.
        panel.closeButton.onClick.AddListener(CloseObject);
    }

    /// <summary>
    ///  get some refrences   
    /// <summary>
    public LoadedModels GetLoadedModels()
    {
        return mLoadedModels;
    }

    public GameObject GetARCamera()
    {
        return cameraBehaviour.gameObject;
    }

    public Transform GetModelFixPoint()//arcamera前应该动态调整的点，被设计在trackablebehavior里，event_ontargetfound
    {
        return fixPoint;
    }

    public bool SetupImageTarget_Model(ImageTargetJsonFormat jsonFormat)
    {
        /// <summary>
        /// model_target entrance
        /// jsonFormat已经被传进来（jsonFormat里已经包含了targetType）
        /// </summary>

        MyImageTargetBehaviour targetBehaviour;

        ImageTargetType type = ImageTargetType.INVALID;//默认是invalid
        string classTypeName;//给classtarget添加一个类别

        // Only the two model kinds are accepted. Any other targetType string logs and returns
        // false before a target object is created.
        switch (jsonFormat.targetType)
        {
            case "normalModel":
                type = ImageTargetType.NORMAL_MODEL;
                classTypeName = "normalModel";
                break;
            case "animationModel":
                type = ImageTargetType.ANIMATION_MODEL;
                classTypeName = "animationModel";
                break;
            default://如果传进来的不是普通3等3分析出来的类型
                Debug.LogError(TAG + "SetupImageTarget_Model: wrong type!!!");
                classTypeName = "WrongType";
                return false;
        }

        // The target is set up from its JSON before the model is cloned. The clone comes from
        // models already held by LoadedModels under modelName, so that model must be loaded before
        // this call.
        if (CreateImageTarget(jsonFormat, out targetBehaviour))
        {

            GameObject cloneObj;
            if (mLoadedModels.GetCloneModel(jsonFormat.modelName, out cloneObj))
            {//通过模型名找到被load进来的那个viewbject，并取得一个自身的clone

                //--------------- 把该模型放到对应的一个targetBehaviour中……（其中有需要调整的关键点）-------------
                targetBehaviour.AttachARObj(cloneObj);//添加视图object到本拥有者临时成员引用

                // 初始化本地位置、旋转、大小
                targetBehaviour.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
                // The line above needs the Target prefab's first child to carry a MeshRenderer, or
                // it throws. The local transform is reset after attaching so the clone sits at its
                // parent's origin with no rotation and unit scale.
                cloneObj.transform.localPosition = Vector3.zero;
                cloneObj.transform.localRotation = Quaternion.identity;
                cloneObj.transform.localScale = Vector3.one;

                // 添加targetBehaviour到管理器字典
                mTargets.AddImageTarget(targetBehaviour, jsonFormat.targetName, type, jsonFormat.modelName);
                // Registration happens only after every earlier step succeeded. It records the
                // enum type with modelName, and the class name string, under the same targetName
                // key.
                mTargets.AddTypeTarget(jsonFormat.targetName, classTypeName);
                return true;
            }
            Debug.LogError(TAG + "SetupImageTarget_Model: GetCloneModel fail!");
            return false;
        }
        Debug.LogError(TAG + "SetupImageTarget_Model: CreateImageTarget fail!");
        return false;
    }

    public bool SetupImageTarget_Video(ImageTargetJsonFormat jsonFormat)
    {
        MyImageTargetBehaviour targetBehaviour;

        ImageTargetType type = ImageTargetType.INVALID;
        string classTypeName;

        GameObject cloneObj;

        //对clss的类型进行区分
        switch (jsonFormat.targetType)
        {
            case "normalVideo":
                type = ImageTargetType.NORMAL_VIDEO;

                // Video planes are prefabs loaded from Resources by fixed name and instantiated
                // before any target exists. Instantiate throws on a null prefab, so a missing
                // resource name fails at this point.
                cloneObj = Instantiate(Resources.Load<GameObject>("VideoPlane_Normal"));
                classTypeName = "normalVideo";

                break;
            case "transparentVideo":
                type = ImageTargetType.TRANSPARENT_VIDEO;

                cloneObj = Instantiate(Resources.Load<GameObject>("VideoPlane_Transparent"));
                classTypeName = "transparentVideo";

                break;
            default:
                Debug.LogError(TAG + "SetupImageTarget_Video: wrong type!!!");
                classTypeName = "WrongVideoType";
                return false;
        }

        if (cloneObj != null)
        {
            VideoController videoController = cloneObj.GetComponent<VideoController>();

            if (videoController == null)
            {
                Debug.LogError(TAG + "SetupImageTarget_Video: VideoController not exists!");
                return false;
            }

            // The 1.0f factor makes the division floating point: for videoSize {1920, 1080} the
            // ratio is about 1.778, where integer division of integer sizes would give 1.
            // videoSize must hold at least two entries, width then height.
            float videoAspectRatio = 1.0f * jsonFormat.videoSize[0] / jsonFormat.videoSize[1];
            videoController.ConfigVideo(jsonFormat.videoPath, videoAspectRatio);
        }
        else
        {
            Debug.LogError(TAG + "SetupImageTarget_Video: VideoPlane null!");
            return false;
        }

        if (CreateImageTarget(jsonFormat, out targetBehaviour))
        {
            targetBehaviour.AttachARObj(cloneObj);
            Debug.Log("The TargetBehaviour is Have?" + (targetBehaviour == null));
            cloneObj.transform.localPosition = Vector3.zero;
            cloneObj.transform.localRotation = Quaternion.identity;

            // Video targets register without a model name, because the plane is a fresh prefab
            // instance rather than a clone from LoadedModels.
            mTargets.AddImageTargetWithoutModel(targetBehaviour, jsonFormat.targetName, type);
            mTargets.AddTypeTarget(jsonFormat.targetName, classTypeName);
            return true;
        }
        Destroy(cloneObj);
        return false;
    }

    public bool SetupImageTarget_Audio(ImageTargetJsonFormat jsonFormat)
    {
        MyImageTargetBehaviour targetBehaviour;

        ImageTargetType type = ImageTargetType.AUDIO;
        //prefab 的 translation.y 要改成 0.15 (-0.15?) 才会出现在视野中
        GameObject cloneObj = Instantiate(Resources.Load<GameObject>("Audio"));
        // The Audio prefab must carry an AudioController. Its path is set before the target is
        // created; if CreateImageTarget then fails, the object is destroyed.
        AudioController audioController = cloneObj.GetComponent<AudioController>();
        Debug.Log("The Audio Path is" + jsonFormat.audioPath);
        audioController.SetPath(jsonFormat.audioPath, true); //bool : isAssetInPersistentDataPath

        string classTypeName = "Audio";

        if (CreateImageTarget(jsonFormat, out targetBehaviour))
        {
            targetBehaviour.AttachARObj(cloneObj);
            cloneObj.transform.localPosition = Vector3.zero;
            cloneObj.transform.localRotation = Quaternion.identity;

            mTargets.AddImageTargetWithoutModel(targetBehaviour, jsonFormat.targetName, type);
            mTargets.AddTypeTarget(jsonFormat.targetName, classTypeName);
            return true;
        }
        
        Destroy(cloneObj);
        return false;

    }

    public bool SetupImageTarget_Web(ImageTargetJsonFormat jsonFormat)
    {
        MyImageTargetBehaviour targetBehaviour;

        string classTypeName = "Web";
        ImageTargetType type = ImageTargetType.WEB;

        // The web panel prefab takes nothing from the JSON. Only the target itself is configured
        // from it.
        GameObject cloneObj = Instantiate(Resources.Load<GameObject>("Web"));

        if (CreateImageTarget(jsonFormat, out targetBehaviour))
        {
            targetBehaviour.AttachARObj(cloneObj);


            cloneObj.transform.localPosition = Vector3.zero;
            cloneObj.transform.localRotation = Quaternion.identity;

            mTargets.AddImageTargetWithoutModel(targetBehaviour, jsonFormat.targetName, type);
            mTargets.AddTypeTarget(jsonFormat.targetName, classTypeName);
            return true;
        }

        Debug.Log("[MELNETRA::ImageTargetManager] CreatImageTarget With WEB Fail");
        Destroy(cloneObj);
        return false;
    }

    public bool SetupImageTarget_ModelVideo(ImageTargetJsonFormat jsonFormat)
    {
        MyImageTargetBehaviour targetBehaviour;
        ImageTargetType type = ImageTargetType.MODEL_WITH_VIDEO;
        GameObject cloneObj;
        string classTypeName = "ModelVideo";

        // Follows the same order as the plain model path. In addition, the clone must contain a
        // ModelVideoController somewhere beneath it; without one the method returns false before
        // anything is registered.
        if (CreateImageTarget(jsonFormat, out targetBehaviour))
        {

            if (mLoadedModels.GetCloneModel(jsonFormat.modelName, out cloneObj))
            {
                Debug.Log("The clone is null" + (cloneObj == null));
                if (cloneObj != null)
                {
                    targetBehaviour.AttachARObj(cloneObj);
                    targetBehaviour.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
                    cloneObj.transform.localPosition = Vector3.zero;
                    cloneObj.transform.localRotation = Quaternion.identity;
                    cloneObj.transform.localScale = Vector3.one;

                    ModelVideoController controller = cloneObj.transform.GetComponentInChildren<ModelVideoController>();

                    if (controller)
                    {
                        // Same aspect computation as the video path; for example, {1280, 720}
                        // gives about 1.778.
                        float videoAspectRatio = 1.0f * jsonFormat.videoSize[0] / jsonFormat.videoSize[1];
                        controller.ConfigVideo(jsonFormat.videoPath, videoAspectRatio);
                    }
                    else
                    {
                        Debug.LogError(TAG + "SetupImageTarget_ModelVideo: ModelVideoController null!");
                        return false;
                    }
                    mTargets.AddImageTarget(targetBehaviour, jsonFormat.targetName, type, jsonFormat.modelName);
                    mTargets.AddTypeTarget(jsonFormat.targetName, classTypeName);
                    return true;
                }

                return false;
            }
            Debug.LogError(TAG + "SetupImageTarget_ModelVideo: GetCloneModel fail!" + 323);//line
            Destroy(cloneObj);
            return false;
        }
        Debug.LogError(TAG + "SetupImageTarget_ModelVideo: CreateImageTarget fail!");
        return false;
    }


    /// <summary>
    /// Instantiates the Target prefab, names it after targetName, adds a MyImageTargetBehaviour,
    /// binds it to the serialized tracker, and loads the image definition from jsonPath as an
    /// absolute path. The result of that load is the method's result. targetBehaviour is always
    /// assigned, even on failure.
    /// </summary>
    bool CreateImageTarget(ImageTargetJsonFormat jsonFormat, out MyImageTargetBehaviour targetBehaviour)
    {//配置targetBehaviour的初始信息
        #region
        bool result = true;
        GameObject targetObj = Instantiate(Resources.Load<GameObject>("Target"));
        targetObj.name = jsonFormat.targetName;
        targetObj.transform.position = Vector3.zero;
        targetObj.transform.localScale = Vector3.one;
        targetBehaviour = targetObj.AddComponent<MyImageTargetBehaviour>();

        // Set before binding and setup, so the new target is not active on start.
        targetBehaviour.ActiveTargetOnStart = false;
        Debug.Log("targetBehaviour.GameObjectActiveControl" + targetBehaviour.GameObjectActiveControl);

        // A Bind exception is caught and only logged, so setup still proceeds and the result
        // depends only on SetupWithJsonFile.
        try
        {
            targetBehaviour.Bind(tracker);
        }
        catch (Exception)
        {
            Debug.Log("Bind Tracker Error!!");
        }

        // targetObj.name equals jsonFormat.targetName at this point, so the name given to the
        // tracker matches the key that callers register under.
        result = targetBehaviour.SetupWithJsonFile(jsonFormat.jsonPath, EasyAR.StorageType.Absolute, targetObj.name);
        #endregion
        if (!result) {
            Debug.LogError(TAG + "CreateImageTarget: SetupWithJsonFile fail!" + jsonFormat.jsonPath + "  " + jsonFormat.targetName + " " + targetObj.name);
            return false;
        }
        return true;

    }

    //从live2d任务里复制过来的
    public void CreateTargetFromStreamingAssets(ImageTargetJsonFormat jsonFormat)
    {
        // Resources.Load returns null when no resource has this name. The loaded object is used
        // only in the model branch below.
        GameObject model = Resources.Load<GameObject>(jsonFormat.modelName);//真正的模型流!!!

        string modelName = jsonFormat.modelName;//用于被创建时命名的一个tempname

        MyImageTargetBehaviour targetBehaviour;

        ImageTargetType type = ImageTargetType.INVALID;

        GameObject cloneObj;

        // Accepts four kinds. Registration below uses a fixed class name per branch: Audio, Model
        // or Web.
        switch (jsonFormat.targetType)
        {
            case "normalModel":
                type = ImageTargetType.NORMAL_MODEL;
                string classTypeName = "normalModel";
                break;
            case "animationModel":
                type = ImageTargetType.ANIMATION_MODEL;
                classTypeName = "animationModel";
                break;
            case "audio":
                type = ImageTargetType.AUDIO;
                classTypeName = "audio";
                break;
            case "web":
                type = ImageTargetType.WEB;
                classTypeName = "WEB";
                break;
            default:
                Debug.LogError(TAG + "_SetupImageTargetBehaviour_Model wrong type!!!");
                return;
        }

        // Audio builds a bare GameObject with an added AudioController, rather than using the
        // Audio prefab.
        if (type == ImageTargetType.AUDIO)//单独的audio流程，不需要模型，直接加载到cloneobj
        {
            GameObject cloneAudioObj = new GameObject("audio");
            AudioController audioController = cloneAudioObj.AddComponent<AudioController>();
            audioController.SetPath(jsonFormat.audioPath, true); //bool : isAssetInPersistentDataPath


            Debug.Log(jsonFormat.audioPath);
            if (CreateImageTarget_Assets(jsonFormat, out targetBehaviour))
            {//必须要把targetBehaviour带出来，id要用

                targetBehaviour.AttachARObj(cloneAudioObj);
                cloneAudioObj.transform.localPosition = Vector3.zero;
                cloneAudioObj.transform.localRotation = Quaternion.identity;

                mTargets.AddImageTargetWithoutModel(targetBehaviour, jsonFormat.targetName, type);
                mTargets.AddTypeTarget(jsonFormat.targetName, "Audio");
            }
            else
            {
                Destroy(cloneAudioObj);
            }
        }
        else if (type == ImageTargetType.NORMAL_MODEL || type == ImageTargetType.ANIMATION_MODEL)//模型处理
        {
            // A model is stored in LoadedModels once per modelName. A later target with the same
            // model reuses the stored one after a warning, and each target still gets its own
            // clone.
            if (!mLoadedModels.IsModelLoaded(modelName))
            {
                mLoadedModels.AddLoadedModel(modelName, model);//模型流加载!!!
            }
            else
            {
                Debug.LogWarning(TAG + "CreateTargetFromStreamingAssets: asset loaded: " + modelName);
            }

            // Short-circuit evaluation requests the clone only when the target setup succeeded. On
            // either failure nothing is registered and the method returns without a result.
            if (CreateImageTarget_Assets(jsonFormat, out targetBehaviour) && mLoadedModels.GetCloneModel(modelName, out cloneObj))
            {
                targetBehaviour.AttachARObj(cloneObj);
                cloneObj.transform.localPosition = Vector3.zero;
                cloneObj.transform.localRotation = Quaternion.identity;

                mTargets.AddImageTarget(targetBehaviour, jsonFormat.targetName, type, modelName);
                mTargets.AddTypeTarget(jsonFormat.targetName, "Model");
            }


        }
        else//video或者web的话
        {
            // Only the web type reaches this branch, given the four kinds accepted above. It
            // instantiates the Web prefab before the target is created.
            GameObject cloneWebObj = Instantiate(Resources.Load<GameObject>("Web"));

            if (CreateImageTarget_Assets(jsonFormat, out targetBehaviour))
            {

                targetBehaviour.AttachARObj(cloneWebObj);
                cloneWebObj.transform.localPosition = Vector3.zero;
                cloneWebObj.transform.localRotation = Quaternion.identity;

                mTargets.AddImageTargetWithoutModel(targetBehaviour, jsonFormat.targetName, type);
                mTargets.AddTypeTarget(jsonFormat.targetName, "Web");
            }
            else
            {
                Destroy(cloneWebObj);
            }

        }

    }

    /// <summary>
    /// Same steps as CreateImageTarget, with three differences. A Bind exception is not caught and
    /// propagates to the caller. The local rotation is also reset. ActiveTargetOnStart keeps its
    /// default.
    /// </summary>
    public bool CreateImageTarget_Assets(ImageTargetJsonFormat jsonFormat, out MyImageTargetBehaviour targetBehaviour)
    {
        bool result = true;
        GameObject targetObj = Instantiate(Resources.Load<GameObject>("Target"));
        Debug.Log(jsonFormat);
        targetObj.name = jsonFormat.targetName;
        targetObj.transform.localPosition = Vector3.zero;
        targetObj.transform.localRotation = Quaternion.identity;
        targetObj.transform.localScale = Vector3.one;
        targetBehaviour = targetObj.AddComponent<MyImageTargetBehaviour>();


        targetBehaviour.Bind(tracker);

        result = targetBehaviour.SetupWithJsonFile(jsonFormat.jsonPath, EasyAR.StorageType.Absolute, jsonFormat.targetName);

        if (!result)
        {
            Debug.LogError(TAG + "CreateImageTarget_Assets: SetupWithJsonFile fail!");
        }

        return result;
    }

    public void Dump()
    {
        mTargets.Dump();
        mLoadedModels.Dump();
    }

    /// <summary>
    /// In lock mode the call goes to TryLockARGameObject. Otherwise any different focused object is
    /// returned to its owning target and turned to loaded, then obj is parented to fixPoint and
    /// becomes the focus. Returns false only when obj is already focused. OnTargetFocus is not
    /// raised here.
    /// </summary>
    public bool TryFocusInARObj(ARGameObject obj)
    {
        if (IsLockView)
        {
            return TryLockARGameObject(obj);
        }
        else
        {
            MyImageTargetBehaviour target;
            ARGameObject oldobj = null;//just for event
            if (mFocusARObj != null)
            {
                //1. 旧AR对象为target目标：turn到loaded状态
                if (mFocusARObj == obj)
                {
                    Debug.LogWarning(TAG + "already focus in.");
                    return false;//防止自己focus自己
                }

                int oldImageTargetId = mFocusARObj.GetOwnerId();
                Debug.Log(oldImageTargetId);

                // If the owner id is not registered, the old object keeps fixPoint as its parent,
                // but focus is still cleared so obj can take it.
                if (mTargets.GetImageTarget(oldImageTargetId, out target))
                {


                    oldobj = mFocusARObj;
                    mFocusARObj.TurnToLoaded();//旧的published的变为loaded 
                    mFocusARObj.transform.SetParent(target.transform);
                    mFocusARObj = null;
                }
                else
                {
                    Debug.LogError(TAG + "TryFocusInARObj wrong id.");
                    mFocusARObj = null;//即使发生错误也要置换
                }
            }

            // Parenting to fixPoint makes the object follow that rotation point instead of its
            // printed target, until focus moves back.
            obj.transform.SetParent(fixPoint);//保证自己focus住的时候完全处于决定的视域
            mFocusARObj = obj; //2. focus住后变定值
            panel.ShowCloseButton(true);
            return true;
        }
        
    }

    //3_17 又重新回过头来改了这个tryFocusOut，也要发布旧对象的events
    public bool TryFocusOutARObj(ARGameObject caller)
    {
        // Focus cannot be dropped while the view is locked; only CloseObject releases the lock,
        // through TryUnlockARGameObject.
        if (IsLockView)
        {
            return false;
        }

        MyImageTargetBehaviour target;

        ARGameObject oldobj = null;//只是为了event不出错
        bool turnBackToFollowTarget = false;

        // With nothing focused, the call counts as success and raises no event. Otherwise the
        // focused object goes back under its owning target. If the caller is that object, it
        // returns to following the target and no event is raised. Any other caller, including
        // CloseObject's null, turns it to loaded and raises OnTargetFocus(null, old).
        if (mFocusARObj != null)
        {
            int id = mFocusARObj.GetOwnerId();
            bool ret = mTargets.GetImageTarget(id, out target);
            if (ret)
            {
                oldobj = mFocusARObj;

                mFocusARObj.transform.SetParent(target.transform);
                if (mFocusARObj == caller)
                {
                    mFocusARObj.TurnBackToFollowTarget();//自己状态为followtarget
                    turnBackToFollowTarget = true;
                }
                else
                {
                    mFocusARObj.TurnToLoaded();//回到父辈状态为targetfound（暂时对audio没用，目前测来测去，只对建筑有用）
                }



                mFocusARObj = null;
            }
            else
            {
                // An unknown owner id clears focus but returns false. The close button stays
                // visible and the object stays under fixPoint.
                Debug.LogError(TAG + "TryFocusOutARObj wrong id.");
                mFocusARObj = null;//即使发生错误也要置换
                return false;
            }

        }
        else
        {
            Debug.LogWarning(TAG + "TryFocusOutARObj mFocusARObj null.");
            return true;
        }

        panel.ShowCloseButton(false);

        if (!turnBackToFollowTarget && OnTargetFocus != null)//必须要发送比如audio的tGamePlay。消失的概率挺大的！
        {
            OnTargetFocus(null, oldobj);
        }

        return true;
    }

    /// <summary>
    /// Close-button handler wired in Init. In lock mode it unlocks. Otherwise it drops focus with a
    /// null caller, which never equals the focused object, so the loaded state and the event path
    /// are always taken.
    /// </summary>
    public void CloseObject()
    {
        if (IsLockView)
        {
            if (TryUnlockARGameObject())
            {
                Debug.LogWarning(TAG + "TryFocusOutARObj_Button(LockView) done.");
            }
            else
            {
                Debug.LogError(TAG + "TryFocusOutARObj_Button(LockView) fail!");
            }
        }
        else
        {
            if (TryFocusOutARObj(null))
            {
                Debug.LogWarning(TAG + "TryFocusOutARObj_Button(!LockView) done.");
            }
            else
            {
                Debug.LogError(TAG + "TryFocusOutARObj_Button(!LockView) fail!");
            }
        }
    }





    /// <summary>
    /// Fails if a lock is already held, so a second object cannot replace the locked one. The
    /// object's own state is left unchanged; tracking stays stopped until TryUnlockARGameObject
    /// restarts it.
    /// </summary>
    bool TryLockARGameObject(ARGameObject obj)
    {
        //设计思路：
        //因为lockview情况下也不可能改变focus住的目标，所以保留不变
        //只是暂停了arcore的更新，所以暂时不改变该obj的状态.

        if (bViewLocked)
            return false;

        obj.transform.SetParent(fixPoint);
        bViewLocked = true;
        mFocusARObj = obj;
        tracker.StopTrack();//lockview情况下，bytracker停止
        panel.ShowCloseButton(true);
        return true;
    }

    bool TryUnlockARGameObject()
    {
        //设计思路：
        //1.将上报事件改变状态.

        if (!bViewLocked)
            return false;

        MyImageTargetBehaviour target;
        // While IsLockView stays set, mFocusARObj is non-null whenever bViewLocked is true. Only
        // TryLockARGameObject sets the flag, and TryFocusOutARObj refuses to clear focus in lock
        // mode. On an unknown owner id, the lock, the stopped tracker and the close button all
        // stay in place.
        if (!mTargets.GetImageTarget(mFocusARObj.GetOwnerId(), out target))
        {
            Debug.LogError(TAG + "TryUnlockARGameObject fail due to wrong name!");
            return false;
        }

        mFocusARObj.TurnToLoaded();
        mFocusARObj.transform.SetParent(target.transform);

        // Tracking restarts only after the object is back under its target. The flag clears last,
        // so a failed lookup above keeps the lock.
        tracker.StartTrack();

        mFocusARObj = null;
        bViewLocked = false;
        return true;
    }
}
