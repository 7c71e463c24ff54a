/*
 * Polls player 0's Rewired input each frame and logs a message when "SwapMapRight" is pressed.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class StartMenuControl_PC_CS : MonoBehaviour {
    private Player _playerRewired;
    
    private void Awake()
    {
        _playerRewired = ReInput.players.GetPlayer(0);
    }

    private void Update()
    {
        if (_playerRewired.GetButtonDown("SwapMapRight"))
        {
            Debug.Log("Swap");
        }
    }
}
