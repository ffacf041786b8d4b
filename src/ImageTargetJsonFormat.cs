/*
 * Serializable description of one image target (its name, type, model, optional audio and video
 * paths, and video size), read from and written to JSON with Unity's JsonUtility.
 */
using System;
using UnityEngine;

[Serializable]
public class ImageTargetJsonFormat
{
    public string jsonPath;
    public string targetName;
    public string targetType;
    public string modelName;
    public string audioPath;
    public string videoPath;
    public int[] videoSize;

    public static ImageTargetJsonFormat FromJson(string json)
    {
        return JsonUtility.FromJson<ImageTargetJsonFormat>(json);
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
