/*
 * Concrete video player component that inherits all its behaviour from VideoPlayerBaseBehaviour.
 */
using UnityEngine;

namespace EasyAR
{
    public class VideoPlayerBehaviour : VideoPlayerBaseBehaviour
    {
    }
}
