/*
 * Test helper that, when enabled, registers two image targets with an ImageTargetManager from a
 * streaming-assets JSON file and dumps the manager's state. It also has debug helpers that log the
 * scene's root objects and their direct children. TestAR removes this component before creating
 * targets, so the setup runs at most once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class TestModels : MonoBehaviour
{
    public ImageTargetManager manager;
    /// <summary>
    /// Always false here, so Start skips TestAR unless this value is changed.
    /// </summary>
    private bool enabledInEditor = false;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        if (enabledInEditor)
        {
            TestAR();
        }
    }

    /**
     * for testing of AR
     */
    private void TestAR()
    {
        // suicide
        Destroy(GetComponent<TestModels>());

        // setup test image buttons
        CreateJson("8", "normalModel", "8", string.Empty);
        CreateJson("9", "normalModel", "9", string.Empty);
        // list AR info for debug
        manager.Dump();
    }

    /**
     * create a target from StreamingAssetsTargets.json
     */
    private void CreateJson(string targetName, string type, string modelName, string audioPath)
    {
        // setup an item
        ImageTargetJsonFormat format = new ImageTargetJsonFormat();
        // Every target built here reads the same JSON file under the streaming assets folder.
        format.jsonPath = Application.streamingAssetsPath + "/StreamingAssetsTargets.json";
        format.targetName = targetName;
        format.targetType = type;
        format.modelName = modelName;
        format.audioPath = audioPath;
        // create an ar target
        manager.CreateTargetFromStreamingAssets(format);
    }

    public void PrintObjInScene()
    {
        List<GameObject> gameObjectList = new List<GameObject>();
        // Fills the list with only the root objects of the active scene.
        SceneManager.GetActiveScene().GetRootGameObjects(gameObjectList);

        foreach (GameObject go in gameObjectList)
        {
            Debug.LogWarning("PrintObjInScene: " + go.name + ", pos:" + go.transform.position + ", active:" + go.activeInHierarchy);

            // Logs only direct children; deeper descendants are not listed.
            for (int i=0; i<go.transform.childCount; ++i)
            {
                Transform child = go.transform.GetChild(i);
                Debug.LogWarning("PrintObjInScene: " + child.gameObject.name + ", pos:" + child.position + ", active:" + child.gameObject.activeInHierarchy);
            }
        }
    }

    /// <summary>
    /// Runs only when started with StartCoroutine, and logs the scene after two seconds.
    /// </summary>
    IEnumerator waitSecond()
    {
        yield return new WaitForSeconds(2);
        PrintObjInScene();
    }

}
