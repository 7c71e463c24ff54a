/*
 * Debug button handler that logs out through FacebookController_CS.
 */
using UnityEngine;

public class Debug_FB_Logout_CS : MonoBehaviour
{
    void Start()
    {
        
    }

    public void Logout()
    {
        FacebookController_CS.Instance.Logout();
    }
}
