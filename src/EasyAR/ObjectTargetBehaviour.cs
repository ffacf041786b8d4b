/*
 * Concrete object target component that adds nothing to ObjectTargetBaseBehaviour.
 */
using UnityEngine;

namespace EasyAR
{
    public class ObjectTargetBehaviour : ObjectTargetBaseBehaviour
    {
    }
}
