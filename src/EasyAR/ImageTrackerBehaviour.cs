/*
 * Concrete image tracker component whose behaviour is all inherited from
 * ImageTrackerBaseBehaviour.
 */
using UnityEngine;

namespace EasyAR
{
    public class ImageTrackerBehaviour : ImageTrackerBaseBehaviour
    {
    }
}
