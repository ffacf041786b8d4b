/*
 * Concrete render camera component; all its behaviour comes from RenderCameraBaseBehaviour.
 */
using UnityEngine;

namespace EasyAR
{
    public class RenderCameraBehaviour : RenderCameraBaseBehaviour
    {
    }
}
