/*
 * Concrete camera device component; all its behaviour comes from CameraDeviceBaseBehaviour.
 */
using UnityEngine;

namespace EasyAR
{
    public class CameraDeviceBehaviour : CameraDeviceBaseBehaviour
    {
    }
}
