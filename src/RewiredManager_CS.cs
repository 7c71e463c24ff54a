using UnityEngine;
using Rewired;
using System;

public enum ControllerConnected
{
    Keyboard,
    Xbox,
    PS4
}

public class RewiredManager_CS : MonoBehaviour {

	//Singleton
    private static RewiredManager_CS _instance;
    public static RewiredManager_CS Instance { get { return _instance; } }

    private Player _rewiredPlayer;
    public ControllerConnected type;

    public Action<ControllerConnected> OnControllerChanged;

    //Awake is always called before any Start functions
    void Awake()
    {
        //Check if instance already exists
        if (_instance == null)
        {
            //if not, set instance to this
            _instance = this;
            //Sets this to not be destroyed when reloading scene
            DontDestroyOnLoad(gameObject);
        }
        //If instance already exists:
        else
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a RewiredManager.
            Destroy(gameObject);
            // Returning here keeps the duplicate from subscribing to ReInput events or caching a
            // player before it is destroyed.
            return;
        }

        // Both connect and disconnect are routed to the same handler, which re-reads the whole
        // joystick list, so removing the last pad falls back to Keyboard.
        ReInput.ControllerConnectedEvent += OnControllerConnected;
        ReInput.ControllerDisconnectedEvent += OnControllerConnected;

        _rewiredPlayer = ReInput.players.GetPlayer(0);
    }
    
    private void Start()
    {
        // Called with null to set the initial type from whatever is already plugged in; the
        // handler never reads its argument.
        OnControllerConnected(null);
    }
    
    private void OnControllerConnected(ControllerStatusChangedEventArgs obj)
    {
        ControllerConnected newType;
        
        Joystick[] joysticks = ReInput.controllers.GetJoysticks();
        
        if(joysticks != null && joysticks.Length > 0)
        {
            // Only the first joystick decides the type; any further pads are ignored.
            newType = GetConnectedType(joysticks[0]);
        }
        else
        {
            newType = ControllerConnected.Keyboard;
        }

        // Listeners fire only on an actual change, so a second pad of the same kind raises
        // nothing.
        if (newType != type)
        {
            type = newType;
            if(OnControllerChanged != null) OnControllerChanged(type);
        }
    }

    /// <summary>
    /// Anything that is not one of the listed hardware GUIDs is treated as Xbox, including unknown
    /// pads.
    /// </summary>
    private ControllerConnected GetConnectedType(Joystick controller)
    {
        if (controller == null)
            return ControllerConnected.Keyboard;

        //PS4 Controllers GUIDs
        if (controller.hardwareTypeGuid == Guid.Parse("c3ad3cad-c7cf-4ca8-8c2e-e3df8d9960bb") ||
            controller.hardwareTypeGuid == Guid.Parse("71dfe6c8-9e81-428f-a58e-c7e664b7fbed") ||
            controller.hardwareTypeGuid == Guid.Parse("cd9718bf-a87a-44bc-8716-60a0def28a9f"))
        {
            return ControllerConnected.PS4;
        }
        else
        {
            return ControllerConnected.Xbox;
        }
    }

    /// <summary>
    /// OnDestroy also runs on a rejected duplicate, where removing handlers it never added does
    /// nothing.
    /// </summary>
    private void OnDestroy()
    {
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerConnected;
    }
}
