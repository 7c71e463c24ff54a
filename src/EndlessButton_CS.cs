/*
 * Button handler that asks GameController_CS to load endless mode.
 */
using UnityEngine;

public class EndlessButton_CS : MonoBehaviour
{
    public void OnButtonClick()
    {
        GameController_CS.Instance.LoadEndless();
    }
}
