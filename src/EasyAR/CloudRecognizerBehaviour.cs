/*
 * Concrete cloud recognizer component that inherits everything from CloudRecognizerBaseBehaviour.
 */
using UnityEngine;

namespace EasyAR
{
    public class CloudRecognizerBehaviour : CloudRecognizerBaseBehaviour
    {
    }
}
