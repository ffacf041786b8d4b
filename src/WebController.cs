/*
 * Listens for found and lost events on the ARGameObject beside it. On found it calls
 * FocusOutCurrentARObj, and on lost it calls TurnToPreview.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WebController : MonoBehaviour {
    private ARGameObject mARObj;
    /// <summary>
    /// Tracks the found state, so repeated found or lost events do nothing until the state flips.
    /// </summary>
    private bool bFound = false;

    // Use this for initialization
    void Start () {
        mARObj = this.GetComponent<ARGameObject> ();
        if (mARObj) {
            mARObj.OnTargetFound += FoundTargetWeb;
            mARObj.OnTargetLost += LostTargetWeb;
        } else {
            Debug.LogError("can't get ARGameObject");
        }
	}

    /// <summary>
    /// Unsubscribes so the ARGameObject stops calling back into this destroyed component.
    /// </summary>
    void OnDestroy()
    {
        if (mARObj) {
            mARObj.OnTargetFound -= FoundTargetWeb;
            mARObj.OnTargetLost -= LostTargetWeb;
        }
    }

    // 发现web target
	private void FoundTargetWeb(EasyAR.ImageTarget target)
    {
        if (bFound) return;

        bFound = true;
        mARObj.FocusOutCurrentARObj ();
    }

    // 丢失web target
	private void LostTargetWeb(EasyAR.ImageTarget target)
    {
        if(!bFound)return;
        
        bFound = false;
        mARObj.TurnToPreview (this);
    }


}
