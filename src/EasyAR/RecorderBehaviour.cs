/*
 * Concrete recorder component that inherits all its behaviour from RecorderBaseBehaviour.
 */
using UnityEngine;

namespace EasyAR
{
    public class RecorderBehaviour : RecorderBaseBehaviour
    {
    }
}
