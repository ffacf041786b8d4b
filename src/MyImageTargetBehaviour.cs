/*
 * Extends the EasyAR image target so that its tracking events reach both the content attached to
 * it and the host app. Found and lost events go to the attached ARGameObject, if there is one, and
 * are also sent to the host as JSON actions through NativeMessage. Load and unload events go only
 * to the ARGameObject. AttachARObj sets the shared mARObj field, so events that arrive before it
 * is called are only logged and reported. GetProjectPointOfGivenPlane projects the target onto a
 * horizontal plane as seen from the AR camera.
 */
using UnityEngine;
using System;
using EasyAR;

public class MyImageTargetBehaviour : ImageTargetBaseBehaviour
{
    private const string TAG = "[MELNETRA::MyImageTargetBehaviour] ";

    private int _id;
    private string _targetName;
    private ARGameObject mARObj;

    public int id { get { return _id; } }
    public string targetName { get { return _targetName; } }

    protected override void Awake()
    {
        base.Awake();
        // Handlers are attached once, here, and read mARObj only when an event fires, so an object
        // attached later still receives events.
        TargetFound += OnTargetFound;
        TargetLost += OnTargetLost;
        TargetLoad += OnTargetLoad;
        TargetUnload += OnTargetUnload;
    }

    protected override void OnDestroy()
    {
        Bind(null);
        base.OnDestroy();
    }

    private void OnTargetFound(TargetAbstractBehaviour behaviour)
    {
        Debug.LogWarning("[MELNETRA::MyImageTargetBehaviour] OnTargetFound:" + id + ", " + targetName);

        if (mARObj) {
            mARObj.FireTargetFound();
        }

        NativeAction action = new NativeAction("TargetFound");
        // The host gets the GameObject name, not targetName, as the target identifier.
        action.actionDetail.targetName = transform.name;
        action.actionDetail.targetType = ImageTargetExtensionList.instance.GetTargetType(transform.name, out action.actionDetail.targetType);

        string json = JsonUtility.ToJson(action);
        NativeMessage nm = new NativeMessage();
        nm.SendNativeCmd(json);
    }

    private void OnTargetLost(TargetAbstractBehaviour behaviour)
    {
        Debug.LogWarning("[MELNETRA::MyImageTargetBehaviour] OnTargetLost (" + id + ", " + targetName);

        if (mARObj) {
            mARObj.FireTargetLost();
        }

        NativeAction action = new NativeAction("TargetLost");
        action.actionDetail.targetName = transform.name;
        action.actionDetail.targetType = ImageTargetExtensionList.instance.GetTargetType(transform.name, out action.actionDetail.targetType);

        string json = JsonUtility.ToJson(action);
        NativeMessage nm = new NativeMessage();
        nm.SendNativeCmd(json);
    }

    private void OnTargetLoad(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
    {
        Debug.LogWarning("[MELNETRA::MyImageTargetBehaviour] OnTargetLoad (" + id + ", " + targetName + ", " + status + ")");

        if (mARObj) {
            mARObj.FireTargetLoad(tracker, status);
        }
    }

    private void OnTargetUnload(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
    {
        Debug.LogWarning("[MELNETRA::MyImageTargetBehaviour] OnTargetUnload (" + id + ", " + targetName + ", " + status + ")");

        if (mARObj) {
            mARObj.FireTargetUnload(tracker, status);
        }
    }

    public void SetIdAndName(int id, string name)
    {
        // A negative id or an empty name is ignored, and the previous values are kept; these start
        // as 0 and null.
        if (id >= 0 && !string.IsNullOrEmpty(name)) {
            this._id = id;
            this._targetName = name;
        }
    }

    public void AttachARObj(GameObject obj)
    {
        // Parenting under the target makes the object follow the tracked image. An object attached
        // earlier is not detached; it is only replaced in mARObj.
        obj.transform.SetParent(transform);
        ARGameObject arObj = obj.GetComponent<ARGameObject>();
        Debug.Log("Objname is "+obj);
        if (arObj == null) {
            Debug.LogError("[MELNETRA::MyImageTargetBehaviour] AttachARObj: cannot find ARGameObject!" + obj);
            // A missing ARGameObject is added, so event forwarding always has a receiver.
            arObj = obj.AddComponent<ARGameObject>();
        }
        else
        {
            Debug.Log("The Object Haved ARGameObject");
        }

        mARObj = arObj;
        mARObj.SetImageTargetBehaviour(this);
    }
       // <param name="horizonPlanePoint">平面上的某个点</param>
       // <param name="scaleFactor">归一化系数(输出参数)</param>
       // <returns>返回投影点在三维空间中的位置(世界坐标系)</returns>
    //归一化系数 长度比值，scaleFactor = 最外侧3d物体到相机的距离 / 真实目标到相机的距离
    public Vector3 GetProjectPointOfGivenPlane(Vector3 horizonPlanePoint, out float scaleFactor)
    {
        Vector3 projectPos = Vector3.zero;
        // Unity normalizes the ray direction, so enter is a world distance along the
        // camera-to-target line. Example: camera (0,2,0), target (0,1,1), plane through y=0; then
        // enter is 2√2 and the distance to the target is √2, giving (0,0,2) with scaleFactor 2.
        Vector3 cameraPos = ImageTargetManager.instance.GetARCamera().transform.position;
        Vector3 arPos = transform.position;

        Plane plane = new Plane(new Vector3(0,1,0), horizonPlanePoint);
        Ray ray = new Ray(cameraPos, arPos-cameraPos);

        float enter = 0;
        // When the ray does not hit the plane, projectPos stays Vector3.zero.
        if(plane.Raycast(ray, out enter)) {
            projectPos = ray.GetPoint(enter);
        }

        Vector3 arProject = arPos - cameraPos;
        float distToTarget = arProject.magnitude;
        // A target at the camera position would divide by zero, and a ray that misses the plane
        // leaves enter at zero or below, so in both cases scaleFactor falls back to 1.
        if(distToTarget != 0 && enter > 0) {
            scaleFactor = enter / distToTarget;
        } else {
            scaleFactor = 1;
        }

        return projectPos;
    }
}
