/*
 * Holds references to the third and fourth bundle popups and has a handler that stores a persisted
 * "MainBundleSeen" value of 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class BundlesManager_CS : MonoBehaviour
{
    [SerializeField] Bundle03Popup_CS _bundle3;
    [SerializeField] Bundle04Popup_CS _bundle4;

    void Awake()
    {
	
    }

    void OnBundleShow()
    {
        MyPlayerPrefs_CS.SetInt("MainBundleSeen", 1);
    }
}
