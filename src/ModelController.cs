/*
 * Tracks whether the image target of the model on this ARGameObject is found, and switches the
 * model between tracking and free preview. Detection makes the ARGameObject focus out its current
 * object. Loss hands this controller to TurnToFreePreview, and while the status is FreePreview,
 * single-finger drags rotate the model each frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ModelController : MonoBehaviour
{
    private const string TAG = "[MELNETRA::ModelController] ";

    private ARGameObject mARObj;
    private bool _found;
    public bool found { get { return _found; } }

    void Awake()
    {
        mARObj = GetComponent<ARGameObject>();
        if (mARObj)
        {
            mARObj.OnTargetFound += FoundTargetModel;
            mARObj.OnTargetLost += LostTargetModel;
        }
        else
        {
            Debug.LogError(TAG + "can't get ARGameObject!!!");
            enabled = false;
        }
    }

    void Update()
    {
        if (mARObj.GetStatus() == ARGameObject.Status.FreePreview)
        {
            HandleTouch();
        }
    }

    void OnDestroy()
    {
        if (mARObj)
        {
            mARObj.OnTargetFound -= FoundTargetModel;
            mARObj.OnTargetLost -= LostTargetModel;
        }
    }

    void FoundTargetModel(EasyAR.ImageTarget target)
    {
        Debug.Log(_found + "123123");
        // Repeated found events are ignored while the target is already found, so focus-out runs
        // once per detection.
        if (_found)
        {
            return;
        }
        _found = true;
        mARObj.FocusOutCurrentARObj();
    }

    void LostTargetModel(EasyAR.ImageTarget target)
    {
        if (!_found)
        {
            return;
        }
        _found = false;
        mARObj.TurnToFreePreview(this);
    }

    public void SetFreePreview(Transform fixPoint, Vector3 pos, Vector3 rot, Vector3 scale)
    {
        // pos offsets fixPoint's world position, while rot is applied in fixPoint's rotation
        // frame.
        transform.position = fixPoint.position + pos;
        transform.rotation = fixPoint.rotation * Quaternion.Euler(rot);
        transform.localScale = scale;
    }

    // single touch to rotate
    void HandleTouch()
    {
        if (Input.touchCount == 1)
        {
            var deltaPosition = Input.GetTouch(0).deltaPosition;
            // Mostly horizontal drags spin the model about world forward and mostly vertical drags
            // spin it about world right; equal magnitudes rotate it not at all. For example, delta
            // (10, 3) turns it -7 degrees about forward.
            if (Mathf.Abs(deltaPosition.x) > Mathf.Abs(deltaPosition.y))
            {
                transform.Rotate(
                    Vector3.forward, Input.GetTouch(0).deltaPosition.x * -0.7f, Space.World
                );
            }
            if (Mathf.Abs(deltaPosition.x) < Mathf.Abs(deltaPosition.y))
            {
                transform.Rotate(
                    Vector3.right, Input.GetTouch(0).deltaPosition.y * 0.7f, Space.World
                );
            }
        }
    }

}
