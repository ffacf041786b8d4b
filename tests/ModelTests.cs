/*
 * Checks model content in four areas. It covers loading models from a bundle and reporting
 * completion, and rejecting setups that name an unknown model, target or type. It also covers how
 * a plain model rises and shows its children on its target, and how a model with a ModelController
 * is previewed, turned and closed. Models come from the models.bundle file that Stage writes, and
 * a model must be loaded before a setup names it. Results are read from phone messages, transforms
 * and active flags.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ModelTests
{
    /// <summary>
    /// Setup extra naming the house model from models.bundle.
    /// </summary>
    const string House = ",\"modelName\":\"house\"";

    [Fact]
    public void BundleModelIsLoadedAndReported()
    {
        var stage = new Stage();
        // Completion puts the model name in targetName and echoes the request's id.
        stage.Do("LoadNativeAssetBundle {\"bundlePath\":\"models.bundle\",\"modelNames\":[\"house\"],\"id\":\"7\"}", "frames 2");
        Assert.Equal("Unity3DSendMessage {\"actionName\":\"loadModelAssetCompleted\",\"actionDetail\":{\"targetName\":\"house\",\"targetType\":\"\",\"id\":\"7\"}}", stage.Sent.Last());
        Assert.True(LoadedModels.instance.IsModelLoaded("house"));
    }

    [Fact]
    public void MissingFileSendsNothingAndNonBundleWaitsForTheModel()
    {
        var stage = new Stage();
        // A missing bundle sends nothing, and a file that is not a bundle sends nothing while the
        // model is unloaded.
        stage.Do("LoadNativeAssetBundle {\"bundlePath\":\"absent.bundle\",\"modelNames\":[\"house\"],\"id\":\"1\"}", "frames 2");
        stage.Do("LoadNativeAssetBundle {\"bundlePath\":\"targets.json\",\"modelNames\":[\"house\"],\"id\":\"2\"}", "frames 2");
        Assert.DoesNotContain(stage.Sent, line => line.Contains("loadModelAssetCompleted"));
        stage.Load("house");
        // Once house is loaded, the same non-bundle request answers at once, with no frames
        // stepped.
        stage.Do("LoadNativeAssetBundle {\"bundlePath\":\"targets.json\",\"modelNames\":[\"house\"],\"id\":\"3\"}");
        Assert.Contains("\"id\":\"3\"", stage.Sent.Last());
        // A model that is neither in the file nor loaded gets no reply; the check covers the whole
        // phone output.
        stage.Do("LoadNativeAssetBundle {\"bundlePath\":\"targets.json\",\"modelNames\":[\"globe\"],\"id\":\"4\"}");
        Assert.DoesNotContain("\"id\":\"4\"", stage.Phone.ToString());
    }

    [Fact]
    public void SetupFailsForUnknownModelTargetOrType()
    {
        var stage = new Stage();
        stage.Load("house");
        // The three setups fail for an unknown model, an unknown target and an unknown type, in
        // that order.
        Assert.Contains("imageTargetBundFail", stage.Setup("card", "normalModel", ",\"modelName\":\"castle\""));
        Assert.Contains("imageTargetBundFail", stage.Setup("nowhere", "normalModel", House));
        Assert.Contains("imageTargetBundFail", stage.Setup("card", "hologram", House));
    }

    [Fact]
    public void PlainModelRisesOnItsTargetThenSwapsChildren()
    {
        var stage = new Stage();
        stage.Load("house");
        // The reply must be exactly this one line plus its newline.
        Assert.Equal("Unity3DSendMessage {\"actionName\":\"imageTargetBound\",\"actionDetail\":{\"targetName\":\"card\",\"targetType\":\"normalModel\",\"id\":\"\"}}\n",
            stage.Setup("card", "normalModel", House));
        stage.Do("see card.png");
        Assert.Contains("Unity3DSendMessage {\"actionName\":\"TargetFound\",\"actionDetail\":{\"targetName\":\"card\",\"targetType\":\"normalModel\",\"id\":\"\"}}", stage.Sent);
        var card = Stage.GameObject("card").transform;
        var house = stage.Content("card").transform;
        // Right after the sighting the house starts below its target, with y between -0.5 and
        // -0.4, and its Roof child (index 1) is hidden.
        Assert.InRange(house.position.y, -0.5f, -0.4f);
        Assert.False(house.GetChild(1).gameObject.activeSelf);
        // After 30 frames it has reached the origin, the target's first child is hidden, and Roof
        // and Garden are shown.
        stage.Do("frames 30");
        Assert.Equal(Vector3.zero, house.position);
        Assert.False(card.GetChild(0).gameObject.activeSelf);
        Assert.True(house.GetChild(1).gameObject.activeSelf && house.GetChild(2).gameObject.activeSelf);
        stage.Do("see none");
        Assert.Contains("TargetLost", stage.Sent.Last());
        Assert.False(house.gameObject.activeInHierarchy);
        // Deactivating the house by hand checks that the next sighting brings it back to the
        // origin with Roof shown.
        house.gameObject.SetActive(false);
        stage.Do("see card.png", "frames 30");
        Assert.Equal(Vector3.zero, house.position);
        Assert.True(house.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void ModelControllerPreviewsAtTheFixPointTurnsAndClosesBack()
    {
        var stage = new Stage();
        stage.Load("globe");
        stage.Setup("poster", "animationModel", ",\"modelName\":\"globe\"");
        var globe = stage.Content("poster").transform;
        // Five tracked frames followed by a loss leave the globe at (0, 5, 0), with the close
        // button visible.
        stage.Do("see poster.png", "frames 5", "see none");
        Assert.Equal(new Vector3(0, 5, 0), globe.position);
        Assert.True(Stage.CloseButtonShown);
        stage.Do("drag 10 0");
        // A drag of 10 along x is expected to tilt the up axis by 7 degrees, so up.x ≈ sin 7° ≈
        // 0.122, checked to three decimals.
        Assert.Equal(MathF.Sin(7 * MathF.PI / 180), globe.up.x, 3);
        stage.Do("close");
        Assert.Equal("poster", globe.parent.name);
        Assert.False(Stage.CloseButtonShown);
    }

    [Fact]
    public void LockViewStopsTrackingUntilClosed()
    {
        var stage = new Stage();
        // The private IsLockView flag is set before setup, so the second sighting sends no
        // TargetFound until close, after which a second one is sent.
        Example.SetField(ImageTargetManager.instance, "IsLockView", true);
        stage.Load("globe");
        stage.Setup("poster", "animationModel", ",\"modelName\":\"globe\"");
        stage.Do("see poster.png", "frames 5", "see none", "see poster.png");
        Assert.Single(stage.Sent, line => line.Contains("TargetFound"));
        stage.Do("close");
        Assert.Equal(2, stage.Sent.Count(line => line.Contains("TargetFound")));
    }
}
