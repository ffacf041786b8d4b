/*
 * Singleton component that loads audio files from local paths into a growing clip list and plays
 * one clip at a time through the attached AudioSource. AddAudioClipPath starts a coroutine whose
 * callback receives the new clip's index, and callers later pass that index to PlayAudio or
 * StopAudio. playingIndex tracks which clip the source was last told to play, and resets to -1
 * once playback has ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour
{
    private const string TAG = "[MELNETRA::AudioPlayer] ";
    private static AudioPlayer _instance;

    private AudioSource audioSource;
    private List<AudioClip> clips = new List<AudioClip>();
    /// <summary>
    /// -1 means no clip is known to be playing; PlayAudio refreshes it from the source's isPlaying
    /// state before using it.
    /// </summary>
    private int playingIndex = -1;


    private AudioPlayer()
    {

    }

    public static AudioPlayer instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null)
        {
            Debug.LogError("should not have more than 2 instances");
            return;
        }
        _instance = this;
        audioSource = GetComponent<AudioSource>();
    }


    public void AddAudioClipPath(string path, UnityAction<int> callback)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        StartCoroutine(LoadAudio(path, callback));
    }
    public void PlayAudio(int index)
    {
        Debug.LogWarning(TAG + "PlayAudio: " + index);
        if (!audioSource.isPlaying)
        {
            playingIndex = -1;
        }
        // Out-of-range indexes are ignored, and so is a request for the clip already playing, so
        // that clip is not restarted.
        if (index < 0 || index >= clips.Count || playingIndex == index)
        {
            return;
        }

        audioSource.clip = clips[index];
        playingIndex = index;
        audioSource.Play();
    }

    public void StopAudio()
    {
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
            playingIndex = -1;
        }
    }

    public void StopAudio(int index)
    {
        if (playingIndex == index)
        {
            StopAudio();
        }
    }

    IEnumerator LoadAudio(string path, UnityAction<int> callback)
    {
        string fullPath = "file://" + path;
        WWW www = new WWW(fullPath);
        Debug.LogWarning(TAG + "url: " + www.url);

        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            AudioClip newclip = www.GetAudioClip(false);

            clips.Add(newclip);
            int lastAddedAudioIndex = clips.IndexOf(newclip);
            Debug.LogWarning(TAG + "LoadAudio lastAddedAudioIndex: " + lastAddedAudioIndex);

            callback(lastAddedAudioIndex);
        }
        else
        {
            Debug.LogError(TAG + "LoadAudio fail: " + www.error);
        }
    }
}
