/*
 * Concrete QR code scanner component that inherits everything from QRCodeScannerBaseBehaviour.
 */
using UnityEngine;

namespace EasyAR
{
    public class QRCodeScannerBehaviour : QRCodeScannerBaseBehaviour
    {
    }
}
