/*
 * Singleton cache of model prefabs keyed by name, filled once each model has been loaded.
 * GetCloneModel instantiates a fresh copy of a cached prefab, names it after its key and
 * deactivates it. Each LoadedModel counts how many clones it has produced, and Dump reports those
 * counts.
 */
using System.Collections.Generic;
using UnityEngine;
// the models will be added after loading it from assetbundle
public class LoadedModels
{
    private const string TAG = "[MELNETRA::LoadedModels] ";
    private Dictionary<string, LoadedModel> models;
    private static LoadedModels _instance;

    private LoadedModels()
    {
        models = new Dictionary<string, LoadedModel>();
    }

    public static LoadedModels instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LoadedModels();
            }
            return _instance;
        }
    }
    public void AddLoadedModel(string name, GameObject model)
    {
        if (string.IsNullOrEmpty(name))
        {
            Debug.LogError(TAG + "can't add model with a empty name.");
            return;
        }

        // A name already present keeps its first prefab; the new object is ignored with a warning.
        if (models.ContainsKey(name))
        {
            Debug.LogWarning(TAG + "model named " + name + " loaded!");
            return;
        }

        var lm = new LoadedModel(model);
        models.Add(name, lm);
    }

    public bool GetCloneModel(string name, out GameObject clone)
    {
        clone = null;
        // Empty or null names fail early, with clone left null.
        if (string.IsNullOrEmpty(name))
        {
            Debug.Log("name bu pi pei");
            return false;
        }
        LoadedModel val;
        if (models.TryGetValue(name, out val))
        {
            // Instantiate also increments that model's refCount.
            clone = val.Instantiate();
            clone.name = name;
            //if i didn't set the attribute to false the ar model would be active before the image target is found !
            clone.SetActive(false);
            return true;
        }
        Debug.LogError(TAG + "can't find model named " + name);
        return false;
    }

    public bool IsModelLoaded(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            Debug.Log("The Name is " + name);
            return false;
        }

        Debug.Log("The MODEL have name?" + models.ContainsKey(name));

        return models.ContainsKey(name);
    }

    public void Dump()
    {
        foreach (var key in models.Keys)
        {
            LoadedModel val;
            models.TryGetValue(key, out val);
            // The key comes from the same dictionary and every stored value is a new LoadedModel,
            // so val is non-null here.
            Debug.LogWarningFormat("{0} name={1}, refCount={2}", TAG, key, val.refCount);
        }
    }

}

/// <summary>
/// Wraps one prefab with a count of the clones made from it; nothing in this class ever decrements
/// the count.
/// </summary>
internal class LoadedModel
{
    public LoadedModel(GameObject prefab)
    {
        this.model = prefab;
        this._count = 0;
    }
    public GameObject model { get; set; }
    private int _count;
    public int refCount { get { return _count; } }

    /// <summary>
    /// Counts the clone before creating it, so refCount equals the number of Instantiate calls.
    /// </summary>
    public GameObject Instantiate()
    {
        _count++;
        return GameObject.Instantiate(model);
    }
}
