/*
 * Reports a tap on a recognised image to the host app. SendMessage packs the action name
 * OnTargetClick, the parent target's name and its type from ImageTargetExtensionList into JSON
 * with JsonUtility, then passes the JSON to NativeMessage. OnEnable only logs the name of the
 * first Animator found on this object or its children.
 */
using UnityEngine;
using UnityEngine.UI;

public class Click : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {

    }

    private void OnEnable()
    {
        if (transform.GetComponentInChildren<Animator>() != null)
            Debug.Log("The AnimatorName is:" + transform.GetComponentInChildren<Animator>().name);
    }

    public void SendMessage()
    {
        NativeAction nativeAction = new NativeAction("OnTargetClick");
        nativeAction.actionDetail.targetName = transform.parent.name;
        nativeAction.actionDetail.targetType = ImageTargetExtensionList.instance.GetTargetType(transform.parent.name, out nativeAction.actionDetail.targetType);
        string jsonString = JsonUtility.ToJson(nativeAction);
        NativeMessage nativeMessage = new NativeMessage();
        Debug.Log(jsonString);
        nativeMessage.SendNativeCmd(jsonString);

    }
}
