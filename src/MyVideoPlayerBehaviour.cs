/*
 * Wraps the EasyAR video player so that listeners see one OnPlayerStatusChanged event instead of
 * three separate video events. The ready, error and reach-end events are translated into
 * PlayerStatus values, and nothing is raised when no listener is subscribed. ConfigVideoSettings
 * sets the source and the playback options.
 */
using UnityEngine;
using System;
using EasyAR;

public class MyVideoPlayerBehaviour : VideoPlayerBaseBehaviour
{
    private const string TAG = "[MELNETRA::MyVideoPlayerBehaviour] ";

    public enum PlayerStatus {
        Error = 0,
        Ready = 1,
        Completed = 2
    }

    public delegate void PlayerStatusChangeHandler(PlayerStatus status);
    public event PlayerStatusChangeHandler OnPlayerStatusChanged;


    protected override void Start()
    {
        base.Start();

        // The subscriptions made in Start are removed in OnDestroy.
        VideoReadyEvent += _VideoReadyEvent;
        VideoErrorEvent += _VideoErrorEvent;
        VideoReachEndEvent += _VideoReachEndEvent;
    }
    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        VideoReadyEvent -= _VideoReadyEvent;
        VideoErrorEvent -= _VideoErrorEvent;
        VideoReachEndEvent -= _VideoReachEndEvent;

        base.OnDestroy();
    }

    private void _VideoReachEndEvent(object sender, EventArgs e)
    {
        if (OnPlayerStatusChanged != null) {
            OnPlayerStatusChanged(PlayerStatus.Completed);
        }
    }

    private void _VideoErrorEvent(object sender, EventArgs e)
    {
        if (OnPlayerStatusChanged != null) {
            OnPlayerStatusChanged(PlayerStatus.Error);
        }
    }

    private void _VideoReadyEvent(object sender, EventArgs e)
    {
        if (OnPlayerStatusChanged != null) {
            OnPlayerStatusChanged(PlayerStatus.Ready);
        }
    }

    public void ConfigVideoSettings(string path, StorageType storage)
    {
        // An empty path leaves all earlier settings unchanged.
        if (string.IsNullOrEmpty(path)) {
            Debug.LogError(TAG + "path null.");
            return;
        }

        this.Path = path;
        this.Storage = storage;
        // Autoplay and opening at start are turned off, so playback waits for the player to be
        // opened and played explicitly; looping is turned on.
        this.EnableAutoPlay = false;
        this.EnableLoop = true;
        this.OpenWhenStart = false;
        this.DisplayTextMessage = false;
        this.VideoScalePlane = ScalePlane.X;
    }
}
