/*
 * Singleton registry for image targets created at runtime. AddImageTarget gives each behaviour a
 * sequential id from the counter, pushes that id and name into the behaviour, and stores it with
 * its type and model name so that GetImageTarget can look it up by id. Two separate string maps
 * record each target name's type and model id; the Add methods fill them and the Get methods read
 * them back, logging an error and returning null for unknown names.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageTargetExtensionList
{
    private const string TAG = "[MELNETRA::ImageTargetExtensionList] ";

    /// <summary>
    /// Next id to hand out; it is only ever incremented, so ids are never reused during the
    /// singleton's lifetime.
    /// </summary>
    private int count;
    private Dictionary<int, ImageTargetExtension> mTargets;
    private Dictionary<string, string> typeTargets;
    private Dictionary<string, string> IDTargets;
    private static ImageTargetExtensionList _instance;

    private ImageTargetExtensionList()
    {
        count = 0;
        mTargets = new Dictionary<int, ImageTargetExtension>();
        typeTargets = new Dictionary<string, string>();
        IDTargets = new Dictionary<string, string>();
    }

    public static ImageTargetExtensionList instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ImageTargetExtensionList();
            }
            return _instance;
        }
    }

    public void AddImageTarget(MyImageTargetBehaviour behaviour, string name, ImageTargetType type, string modelName)
    {
        var e = new ImageTargetExtension();
        // Post-increment means the first target gets id 0, the next gets 1, and so on.
        var id = count++;
        Debug.Log(TAG + "AddImageTarget: " + id + ", " + name);
        behaviour.SetIdAndName(id, name);
        e.behaviour = behaviour;
        e.type = type;
        //hack for image target with no augment model
        e.modelName = modelName;
        mTargets.Add(id, e);
    }


    public void AddIDTarget(string targetName, string ID)
    {
        // Dictionary.Add throws ArgumentException if the target name is already registered, so
        // each name can be added only once.
        IDTargets.Add(targetName, ID);
    }

    /// <summary>
    /// Returns the stored id and also writes it to ID; on a miss, ID is null as well.
    /// </summary>
    public string GetTargetID(string targetName, out string ID)
    {
        if (IDTargets.TryGetValue(targetName, out ID))
        {
            return ID;
        }
        Debug.LogError(TAG + "The Model ID is not Saved");
        return null;

    }



    public void AddTypeTarget(string targetName, string type)
    {
        typeTargets.Add(targetName, type);
    }
    public string GetTargetType(string targetName, out string type)
    {
        if (typeTargets.TryGetValue(targetName, out type))
        {
            return type;
        }
        Debug.LogError(TAG + "The Model Type is not Saved" + targetName);
        return null;
    }
    public void AddImageTargetWithoutModel(MyImageTargetBehaviour behaviour, string name, ImageTargetType type)
    {
        Debug.LogWarning(TAG + "AddImageTargetWithoutModel: " + name);
        // Stores an empty model name, which marks a target that has no augment model.
        AddImageTarget(behaviour, name, type, string.Empty);
    }

    public bool GetImageTarget(int id, out MyImageTargetBehaviour behaviour)
    {
        ImageTargetExtension val;
        if (mTargets.TryGetValue(id, out val))
        {
            behaviour = val.behaviour;
            return true;
        }
        behaviour = null;
        Debug.LogError(TAG + "TryGetValue fail!");
        return false;
    }
    public void Dump()
    {
        foreach (var key in mTargets.Keys)
        {
            ImageTargetExtension val;
            mTargets.TryGetValue(key, out val);
            Debug.LogWarningFormat("{0} id={1}, name={2}, type={3}, modelName={4}", TAG, key, val.behaviour.targetName, val.type.ToString(), val.modelName);
        }
    }
}

//id from 0~N
internal class ImageTargetExtension
{
    public MyImageTargetBehaviour behaviour { get; set; }
    public ImageTargetType type { get; set; }
    public string modelName { get; set; }
}
