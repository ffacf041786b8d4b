/*
 * Concrete image target component; everything is inherited from ImageTargetBaseBehaviour.
 */
using UnityEngine;

namespace EasyAR
{
    public class ImageTargetBehaviour : ImageTargetBaseBehaviour
    {
    }
}
