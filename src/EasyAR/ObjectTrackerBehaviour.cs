/*
 * Concrete object tracker component that adds nothing to ObjectTrackerBaseBehaviour.
 */
using UnityEngine;

namespace EasyAR
{
    public class ObjectTrackerBehaviour : ObjectTrackerBaseBehaviour
    {
    }
}
