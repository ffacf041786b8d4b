/*
 * Checks the link between the scene and its host. This covers the sceneLoaded message at start,
 * the licence check that keeps tracking off, pause, resume and quit, and taps that either report a
 * click or set animator flags. It also covers the listing written by the dump command. Each test
 * builds a fresh Stage, which by default opens the camera and starts the tracker itself. The first
 * test passes behindLicence: false to see what the scene does on its own.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void SceneStartTellsThePhoneAppAndTheLicenceKeepsTheCameraClosed()
    {
        // Without the stage starting tracking, sceneLoaded is the only phone message, and the log
        // shows the key rejected and AR not built.
        var stage = new Stage(behindLicence: false);
        Assert.Equal(new[] { "Unity3DSendMessage {\"actionName\":\"sceneLoaded\",\"actionDetail\":{\"targetName\":\"\",\"targetType\":\"\",\"id\":\"\"}}" }, stage.Sent);
        Assert.Contains("[Error] EasyAR: the licence key \"YOUR_EASYAR_ANDROID_KEY\" is not valid", stage.Log.ToString());
        Assert.Contains("[Error] fail to build AR", stage.Log.ToString());
        stage.Setup("card", "web");
        // With the camera left closed, even a sighting and three frames send no TargetFound.
        stage.Do("see card.png", "frames 3");
        Assert.DoesNotContain(stage.Sent, line => line.Contains("TargetFound"));
    }

    [Fact]
    public void PauseResumeAndQuitReachTheEngine()
    {
        var stage = new Stage();
        stage.Setup("card", "web");
        // A sighting made while paused is not reported; resuming alone makes TargetFound the last
        // message.
        stage.Do("pause", "see card.png");
        Assert.Contains("[Log] EasyAR: engine paused", stage.Log.ToString());
        Assert.DoesNotContain(stage.Sent, line => line.Contains("TargetFound"));
        stage.Do("resume");
        Assert.Contains("TargetFound", stage.Sent.Last());
        // Quit makes Execute return false and logs the camera closing.
        Assert.False(Example.Execute("quit"));
        Assert.Contains("[Log] EasyAR: camera closed", stage.Log.ToString());
    }

    [Fact]
    public void TapOnContentWithClickTellsThePhoneApp()
    {
        var stage = new Stage();
        stage.Load("house");
        stage.Setup("card", "normalModel", ",\"modelName\":\"house\"");
        // A tap at (0, 0) sends no click; a tap at (540, 960) sends OnTargetClick with the
        // target's name and type.
        stage.Do("see card.png", "tap 0 0");
        Assert.DoesNotContain(stage.Sent, line => line.Contains("OnTargetClick"));
        stage.Do("tap 540 960");
        Assert.Equal("Unity3DSendMessage {\"actionName\":\"OnTargetClick\",\"actionDetail\":{\"targetName\":\"card\",\"targetType\":\"normalModel\",\"id\":\"\"}}", stage.Sent.Last());
    }

    [Fact]
    public void TapSetsTheAnimatorsIsPlay()
    {
        var stage = new Stage();
        stage.Load("house");
        stage.Setup("card", "normalModel", ",\"modelName\":\"house\"");
        // A root object named xian, with an Animator and its controller, must get isPlay from the
        // same tap as the house.
        var xian = new GameObject("xian");
        xian.AddComponent<Animator>();
        xian.AddComponent<xianAniController>();
        stage.Do("see card.png");
        var house = stage.Content("card").GetComponent<Animator>();
        Assert.False(house.GetBool("isPlay") || xian.GetComponent<Animator>().GetBool("isPlay"));
        stage.Do("tap 5 5");
        Assert.True(house.GetBool("isPlay") && xian.GetComponent<Animator>().GetBool("isPlay"));
    }

    [Fact]
    public void TargetsFromStreamingAssetsAreListedByDump()
    {
        var stage = new Stage();
        var manager = ImageTargetManager.instance;
        // Each tuple gives the target name, type and model name; every target also gets song.wav
        // as its audio path.
        foreach (var (target, type, model) in new[] { ("card", "normalModel", "8"), ("poster", "animationModel", "9"), ("flyer", "audio", ""), ("sign", "web", "") })
        {
            // Targets are created directly on the manager; the model names 8 and 9 are never
            // loaded in this test.
            manager.CreateTargetFromStreamingAssets(new ImageTargetJsonFormat { jsonPath = "targets.json", targetName = target, targetType = type, modelName = model, audioPath = "song.wav" });
        }
        // Dump lists targets with ids in creation order, the models' reference counts, and each
        // object in the scene with its position and active flag.
        stage.Do("dump");
        var log = stage.Log.ToString();
        Assert.Contains("id=0, name=card, type=NORMAL_MODEL, modelName=8", log);
        Assert.Contains("id=1, name=poster, type=ANIMATION_MODEL, modelName=9", log);
        Assert.Contains("id=2, name=flyer, type=AUDIO, modelName=", log);
        Assert.Contains("id=3, name=sign, type=WEB, modelName=", log);
        Assert.Contains("name=8, refCount=1", log);
        Assert.Contains("PrintObjInScene: sign, pos:(0.00, 0.00, 0.00), active:True", log);
        // The card's content child has a third child, which stays inactive through 30 unseen
        // frames and becomes active after a sighting and 30 frames.
        var shown = Stage.GameObject("card").transform.GetChild(1).GetChild(2).gameObject;
        stage.Do("frames 30");
        Assert.False(shown.activeSelf);
        stage.Do("see card.png", "frames 30");
        Assert.True(shown.activeSelf);
        Assert.Equal("[Log] AudioSource: playing song.wav", stage.Last("AudioSource"));
        // No exception may appear anywhere in the run's log.
        Assert.DoesNotContain("Exception", stage.Log.ToString());
    }
}
