/*
 * Serializable record of an asset bundle's path, model names and id, converted to and from JSON
 * through Unity's JsonUtility; FromJsonOverwrite fills this existing instance.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetBundleJsonFormat
{
    public string bundlePath;
    public string[] modelNames;
    public string id;

    public static AssetBundleJsonFormat FromJson(string json)
    {
        return JsonUtility.FromJson<AssetBundleJsonFormat>(json);
    }

    public void FromJsonOverwrite(string saveData)
    {
        JsonUtility.FromJsonOverwrite(saveData, this);
    }
    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }
}
