/*
 * Concrete reality plane component; all its behaviour comes from RealityPlaneBaseBehaviour.
 */
using UnityEngine;

namespace EasyAR
{
    public class RealityPlaneBehaviour : RealityPlaneBaseBehaviour
    {
    }
}
