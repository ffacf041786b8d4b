/*
 * Bridges Unity and the host Android app in both directions. Outgoing messages are NativeAction
 * objects serialized to JSON and passed to the current Activity's Unity3DSendMessage method.
 * Incoming requests arrive as JSON strings on the public LoadNativeAssetBundle and
 * SetupImageTargetBehaviour methods. Bundle loading runs in coroutines that read a local file,
 * store the prefab in the manager's LoadedModels and report loadModelAssetCompleted. Setup
 * requests are dispatched by target type to the manager and answered with a bound or failed
 * action. The models field and the modelLoaded flag are shared between the loading coroutines and
 * ModelLoad.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.Events;
using UnityEngine.SceneManagement;
using EasyAR;
using NativeCmd;



public class NativeMessage : MonoBehaviour
{
    private const string TAG = "[MELNETRA::NativeMessage] ";

    private ImageTargetManager manager;
    private LoadedModels models;
    private bool ThreadLock;
    private bool modelLoaded;
    private static Dictionary<string, int> loadedBundleMap;

    public AndroidJavaObject androidContext()
    {
        // The Activity is looked up on every call, so SendNativeCmd uses no state of this
        // component.
        AndroidJavaClass ajcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ajoContext = ajcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        return ajoContext;
    }

    public void SendNativeCmd(string json)
    {
        androidContext().Call("Unity3DSendMessage", new object[] { json });
    }

    void Awake()
    {
        // The manager is cached once here, and later methods use it without checking again.
        manager = ImageTargetManager.instance;
        if(!manager) {
            Debug.LogError("[MELNETRA::NativeMessage] Can't get ImageTargetManager!");
        }
        // Every scene load, including later ones, sends a sceneLoaded action with an empty name
        // and type.
        SceneManager.sceneLoaded += OnSceneLoaded;
        Debug.Log("Start Load Scence");
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
    {
        NativeAction action = new NativeAction(ActionNames.CMD_SCENE_LOADED);
        action.actionDetail.targetName = string.Empty;
        action.actionDetail.targetType = string.Empty;
        string json = JsonUtility.ToJson(action);

        SendNativeCmd(json);
    }

    public void LoadNativeAssetBundle(string json)
    {
        Debug.LogWarning("[MELNETRA::NativeMessage] LoadNativeAssetBundle json: " + json);

        AssetBundleJsonFormat bundleJson = AssetBundleJsonFormat.FromJson(json);
        // Only the first entry of modelNames is loaded. Passing the id selects the overload that
        // echoes it back in the completion message.
        StartCoroutine(_LoadNativeAssetBundle_Single(bundleJson.bundlePath,bundleJson.modelNames[0], bundleJson.id));
    }
    
    IEnumerator _LoadNativeAssetBundle_Single(string bundlePath, string modelName)
    {
        string fullBundlePath = "file://" + bundlePath;

        WWW www = new WWW(fullBundlePath);
        Debug.Log(fullBundlePath);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            AssetBundle loadAssetBundle = www.assetBundle;
            models = manager.GetLoadedModels();
            // A model already present in LoadedModels is not loaded again, but completion is still
            // reported.
            if (!models.IsModelLoaded(modelName))
            {
                AssetBundleRequest assetLoadRequest = loadAssetBundle.LoadAssetAsync(modelName);
                yield return assetLoadRequest;

                GameObject prefab = assetLoadRequest.asset as GameObject;
                if (prefab == null)
                {
                    loadAssetBundle.Unload(false);
                    yield break;
                }
                models.AddLoadedModel(modelName, prefab);
                Debug.Log("the model is Uncompressed");
            }
            else
            {
                Debug.LogWarning("[MELNETRA::NativeMessage] LoadNativeResource_S asset loaded: " + modelName);
            }
            OnLoadComplete(modelName);
            // Unload(false) frees the bundle data while keeping the loaded prefab usable.
            loadAssetBundle.Unload(false);
        }
        else
        {
            
            Debug.Log("Start multi_Target Found");
            // modelLoaded is cleared first, so an earlier request's result is not taken for this
            // model. ModelLoad checks LoadedModels once before its first yield, so modelLoaded is
            // already true here if the model is present. Only in that case is completion reported,
            // and modelLoaded is then cleared for the next load.
            modelLoaded = false;
            StartCoroutine(ModelLoad(modelName));
            if (modelLoaded)
            {
                OnLoadComplete(modelName);
                modelLoaded = false;
            }
        }
    }

    IEnumerator _LoadNativeAssetBundle_Single(string bundlePath, string modelName, string id)
    {
        Debug.Log("ididid" + id);
        string fullBundlePath = "file://" + bundlePath;

        WWW www = new WWW(fullBundlePath);
        Debug.Log(fullBundlePath);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            AssetBundle loadAssetBundle = www.assetBundle;
            models = manager.GetLoadedModels();
            Debug.Log("The Bundle is Null" + (loadAssetBundle == null));
            // A null bundle falls back to ModelLoad. modelLoaded is cleared first, so an earlier
            // request's result is not taken for this model. If the model is already in
            // LoadedModels, its first check sets modelLoaded before the next line, and completion
            // is sent at once; otherwise nothing is sent from here.
            if (loadAssetBundle == null)
            {
                modelLoaded = false;
                StartCoroutine(ModelLoad(modelName));
                if (modelLoaded)
                {
                    OnLoadComplete(modelName, id);
                }
                yield break;
            }
            else
            {
                if (!models.IsModelLoaded(modelName))
                {
                    AssetBundleRequest assetLoadRequest = loadAssetBundle.LoadAssetAsync(modelName);
                    yield return assetLoadRequest;

                    // prefab is null when the named asset is absent or is not a GameObject; then
                    // nothing is stored and, as for a failed read, no completion is sent.
                    GameObject prefab = assetLoadRequest.asset as GameObject;
                    if (prefab == null)
                    {
                        loadAssetBundle.Unload(false);
                        yield break;
                    }
                    models.AddLoadedModel(modelName, prefab);
                    Debug.Log("the model is Uncompressed");
                }
                else
                {
                    Debug.LogWarning("[MELNETRA::NativeMessage] LoadNativeResource_S asset loaded: " + modelName);
                }
                OnLoadComplete(modelName, id);
                loadAssetBundle.Unload(false);
            }
        }
        else
        {
            // A failed read only logs, so the host receives no completion action for this request.
            Debug.Log("Start multi_Target Found");
        }
    }

    //自定义协程 等待加载模型完毕，用于多目标识别
    IEnumerator ModelLoad(string name)
    {
        // Polls LoadedModels once per second for as long as the model is absent, using the models
        // field set by the caller. It ends once modelLoaded is true; its callers clear modelLoaded
        // before starting it.
        while (!modelLoaded)
        {
            modelLoaded = models.IsModelLoaded(name);
            Debug.Log("repeatModel is Loaded?" + name + "    " + modelLoaded);
            yield return new WaitForSeconds(1);
        }
        Debug.Log("f is:" + modelLoaded);
        yield return modelLoaded;
    }
    


    void OnLoadComplete(string name)
    {
        NativeAction action = new NativeAction(ActionNames.CMD_MODEL_ASSET_LOADED);
        action.actionDetail.targetName = name;
        action.actionDetail.targetType = string.Empty;
        string json = JsonUtility.ToJson(action);
        Debug.LogWarning("[MELNETRA::NativeMessage] OnLoadComplete: " + json);

        SendNativeCmd(json);
    }

    /// <summary>
    /// Sends the same action as the one-argument overload and also carries the request id back to
    /// the host.
    /// </summary>
    void OnLoadComplete(string name, string id)
    {
        NativeAction action = new NativeAction(ActionNames.CMD_MODEL_ASSET_LOADED);
        action.actionDetail.targetName = name;
        action.actionDetail.targetType = string.Empty;
        action.actionDetail.id = id;
        string json = JsonUtility.ToJson(action);
        Debug.LogWarning("[MELNETRA::NativeMessage] OnLoadComplete: " + json);
        SendNativeCmd(json);
    }

    public void SetupImageTargetBehaviour(string json)
    {
        Debug.LogWarning("[MELNETRA::NativeMessage] SetupImageTargetBehaviour: " + json);

        ImageTargetJsonFormat targetJson = ImageTargetJsonFormat.FromJson(json);

        // success stays false for an unknown type, so the host still gets a failure action.
        bool success = false;
        switch(targetJson.targetType) {
            // The two model types share one setup path, and the two video types share another. The
            // original type string is passed through unchanged to the reply.
            case "normalModel":
                success = manager.SetupImageTarget_Model(targetJson);
                break;
            case "animationModel":
                success = manager.SetupImageTarget_Model(targetJson);
                break;
            case "modelWithVideo":
                success = manager.SetupImageTarget_ModelVideo(targetJson);
                break;
            case "normalVideo":
                success = manager.SetupImageTarget_Video(targetJson);
                break;
            case "transparentVideo":
                success = manager.SetupImageTarget_Video(targetJson);
                break;
            case "audio":
                success = manager.SetupImageTarget_Audio(targetJson);
                break;
            case "web":
                success = manager.SetupImageTarget_Web(targetJson);
                Debug.Log(success+"abcd");
                break;
            default:
                Debug.LogError("[MELNETRA::NativeMessage] SetupImageTargetBehaviour: wrong type!!!");
                break;
        }

        // OnSetupDone runs on every path, so each setup request gets exactly one reply.
        OnSetupDone(success, targetJson.targetName, targetJson.targetType);
    }

    void OnSetupDone(bool success, string name, string type)
    {
        NativeAction action;
        if (success) {
            action = new NativeAction(ActionNames.CMD_IMAGE_TARGET_BOUND);
        } else {
            action = new NativeAction(ActionNames.CMD_IMAGE_TARGET_BOUND_FAIL);
        }

        action.actionDetail.targetName = name;
        action.actionDetail.targetType = type;
        string json = JsonUtility.ToJson(action);
        SendNativeCmd(json);
    }
}
