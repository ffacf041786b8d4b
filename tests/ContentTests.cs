/*
 * Checks how video, audio and web content behave on an image target as the tracker sees and loses
 * it. Each test builds a fresh Stage, sets up a target, then replays "see", "frames", "tap" and
 * "close" commands in order. It reads back the phone app's messages, the device lines in the log,
 * and where the content sits in the scene. The content object is the target's second child, and
 * its state comes from its ARGameObject component.
 */
using System.Reflection;
using System.Linq;
using UnityEngine;
using Xunit;

public class ContentTests
{
    /// <summary>
    /// Extra setup JSON that follows the target type, so it starts with a comma; the size has two
    /// numbers, width then height.
    /// </summary>
    const string Video = ",\"videoPath\":\"clip.mp4\",\"videoSize\":[1920,1080]";

    /// <summary>
    /// Throws if the object carries no ARGameObject component.
    /// </summary>
    static ARGameObject.Status Status(GameObject content) => content.GetComponent<ARGameObject>().GetStatus();

    [Fact]
    public void VideoPlaysOnItsTargetFixesWhenLostAndReturnsWhenFound()
    {
        var stage = new Stage();
        Assert.Contains("imageTargetBound", stage.Setup("card", "normalVideo", Video));
        var video = stage.Content("card").transform;
        // The two frames let the video start, so the playing line is in the log before it is
        // checked.
        stage.Do("see card.png", "frames 2");
        Assert.Contains("[Log] VideoPlayer: playing clip.mp4", stage.Log.ToString());
        Assert.Equal(new Vector3(0, 5, 0), video.position);
        // Losing the target moves the video under FixPoint in the FixView state and shows the
        // close button.
        stage.Do("see none");
        Assert.Equal(ARGameObject.Status.FixView, Status(video.gameObject));
        Assert.Equal("FixPoint", video.parent.name);
        Assert.True(Stage.CloseButtonShown);
        stage.Do("see card.png");
        Assert.Equal("card", video.parent.name);
        Assert.False(Stage.CloseButtonShown);
        // A second loss keeps the video playing, because the last VideoPlayer line is still the
        // playing one.
        stage.Do("see none");
        Assert.Equal("[Log] VideoPlayer: playing clip.mp4", stage.Last("VideoPlayer"));
        // Close stops playback and leaves the video under its target.
        stage.Do("close");
        Assert.Equal("card", video.parent.name);
        Assert.Equal("[Log] VideoPlayer: stopped clip.mp4", stage.Last("VideoPlayer"));
        // Unloading, reloading and seeing the target again must leave exactly one handler on the
        // private OnTargetFocus event, so a reload does not subscribe twice.
        var controller = video.GetComponent<VideoController>();
        controller.UnloadVideo();
        controller.LoadVideo();
        stage.Do("see card.png", "frames 2");
        var focusHandlers = (System.Delegate)typeof(ImageTargetManager).GetField("OnTargetFocus", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ImageTargetManager.instance);
        Assert.Single(focusHandlers.GetInvocationList());
    }

    [Fact]
    public void TransparentVideoAndWrongVideoSettingsGiveWhatTheCodeHas()
    {
        var stage = new Stage();
        Assert.Contains("imageTargetBound", stage.Setup("poster", "transparentVideo", Video));
        Assert.Equal("VideoPlane_Transparent(Clone)", stage.Content("poster").name);
        // With a one-number videoSize the setup reply is empty, and an IndexOutOfRangeException is
        // logged instead.
        Assert.Equal("", stage.Setup("card", "normalVideo", ",\"videoPath\":\"clip.mp4\",\"videoSize\":[1920]"));
        Assert.Contains("IndexOutOfRangeException", stage.Log.ToString());
        // In targets.json, flyer uses card.png, so seeing card.png tracks it; its video file does
        // not exist, which logs a status error.
        stage.Setup("flyer", "normalVideo", ",\"videoPath\":\"missing.mp4\",\"videoSize\":[4,3]");
        stage.Do("see card.png", "frames 2");
        Assert.Contains("VideoStatusChanged error.", stage.Log.ToString());
    }

    [Fact]
    public void AudioPlaysWhileSeenAndPreviewsWhenLost()
    {
        var stage = new Stage();
        Assert.Contains("imageTargetBound", stage.Setup("card", "audio", ",\"audioPath\":\"song.wav\""));
        var audio = stage.Content("card");
        stage.Do("see card.png");
        Assert.Equal("[Log] AudioSource: playing song.wav", stage.Last("AudioSource"));
        // On loss the audio stops and the content falls back to FreePreview.
        stage.Do("see none");
        Assert.Contains("[Log] AudioSource: stopped song.wav", stage.Log.ToString());
        Assert.Equal(ARGameObject.Status.FreePreview, Status(audio));
    }

    [Fact]
    public void WebPreviewsWhenLost()
    {
        var stage = new Stage();
        Assert.Contains("imageTargetBound", stage.Setup("card", "web"));
        var web = stage.Content("card");
        stage.Do("see card.png");
        Assert.Equal(ARGameObject.Status.FollowTarget, Status(web));
        stage.Do("see none");
        // The last message to the phone names the lost target with the type Web.
        Assert.Contains("\"targetName\":\"card\",\"targetType\":\"Web\"", stage.Sent.Last());
        Assert.Equal(ARGameObject.Status.FreePreview, Status(web));
    }

    [Fact]
    public void ModelWithVideoTogglesItsVideoOnEachTap()
    {
        var stage = new Stage();
        // The tv model must be loaded before the setup names it.
        stage.Load("tv");
        Assert.Contains("imageTargetBound", stage.Setup("card", "modelWithVideo", ",\"modelName\":\"tv\"" + Video));
        // The first tap at (100, 100) starts the video, and the same tap again stops it.
        stage.Do("see card.png", "frames 2", "tap 100 100");
        Assert.Equal("[Log] VideoPlayer: playing clip.mp4", stage.Last("VideoPlayer"));
        stage.Do("tap 100 100");
        Assert.Equal("[Log] VideoPlayer: stopped clip.mp4", stage.Last("VideoPlayer"));
    }
}
