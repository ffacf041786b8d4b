/*
 * Adds nothing to ARSceneTrackerBaseBehaviour, so all tracker behaviour is inherited.
 */
using UnityEngine;

namespace EasyAR
{
    public class ARSceneTrackerBehaviour : ARSceneTrackerBaseBehaviour
    {
    }
}
