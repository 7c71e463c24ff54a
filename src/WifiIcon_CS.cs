/*
 * Shows a connection state by tinting one image white when active and grey otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class WifiIcon_CS : MonoBehaviour
{
    [SerializeField]
    Image _wifiImage;

    void Awake()
    {

    }

    public void Activate()
    {
        _wifiImage.color = Color.white;
    }

    public void Deactivate()
    {
        _wifiImage.color = Color.grey;
    }
}
