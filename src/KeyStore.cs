/*
 * Holds the bundle identifiers and EasyAR license keys for Android and iOS, edited in the
 * Inspector.
 */
using UnityEngine;

public class KeyStore : MonoBehaviour
{
    public string androidBundle = "com.zendeno.bridavel.android";

    [TextArea(1, 10)]
    public string androidKey = "YOUR_EASYAR_ANDROID_KEY";

    public string isoBundle = "iphone.bridavel.zendeno.com";

    [TextArea(1, 10)]
    public string iosKey = "YOUR_EASYAR_IOS_KEY";
}
