/*
 * Holds one scene-wide reference to the close button, so other code can show or hide it through
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelController : MonoBehaviour
{
    private const string TAG = "[MELNETRA::UIPanelController] ";

    private static UIPanelController _instance;
    private UIPanelController() {}
    public static UIPanelController instance { get { return _instance; } }

    public Button closeButton;

    private void Awake()
    {
        // The first instance to wake keeps the slot; later ones log an error and do not replace
        // it.
        if (_instance != null) {
            Debug.LogError(TAG + "should not have more than 2 instances.");
            return;
        }
        _instance = this;
    }

    public void ShowCloseButton(bool enabled)
    {
        closeButton.gameObject.SetActive(enabled);
    }
}
