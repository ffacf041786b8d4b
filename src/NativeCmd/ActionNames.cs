/*
 * Shared command names as constants, so senders and receivers of native messages use identical
 * strings.
 */
using UnityEngine;

namespace NativeCmd
{
    public static class ActionNames
    {
        public const string CMD_SCENE_LOADED = "sceneLoaded";

        public const string CMD_MODEL_ASSET_LOADED = "loadModelAssetCompleted";

        public const string CMD_IMAGE_TARGET_BOUND = "imageTargetBound";

        public const string CMD_IMAGE_TARGET_BOUND_FAIL = "imageTargetBundFail";
    }
}
