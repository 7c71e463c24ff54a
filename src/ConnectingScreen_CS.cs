using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Covers the screen while the server time is asked; on failure it shows the offline notice for a
// while, on real time since the game is stopped meanwhile.
public class ConnectingScreen_CS : MonoBehaviour
{
    [SerializeField] WifiIcon_CS _wifiIcon;
    [SerializeField] Text _message;

    CanvasGroup _canvasGroup;
    bool _isOpen;

    public bool IsOpen => _isOpen;

    public void Init()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.DeactivateCanvas();
    }

    public void Show()
    {
        StopAllCoroutines();
        _isOpen = true;
        _canvasGroup.ActivateCanvas();
        _wifiIcon.Activate();
        _message.text = "CONNECTING...";
    }

    public void Hide()
    {
        StopAllCoroutines();
        _isOpen = false;
        _canvasGroup.DeactivateCanvas();
    }

    public void ShowNoConnection(float seconds, Action onHide)
    {
        Show();
        _wifiIcon.Deactivate();
        _message.text = "NO CONNECTION";
        StartCoroutine(HideAfter(seconds, onHide));
    }

    IEnumerator HideAfter(float seconds, Action onHide)
    {
        yield return new WaitForSecondsRealtime(seconds);
        Hide();
        onHide();
    }
}
