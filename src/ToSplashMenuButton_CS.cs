/*
 * Button that opens the splash menu through GUI_Manager_CS when clicked, plays a selection sound
 * when selected, and on Down or Right navigation sends focus to the manager's last selected
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToSplashMenuButton_CS : MonoBehaviour,IMoveHandler,ISelectHandler
{
    Button _button;

    MainPanel_CS[] Panels
    {
        get
        {
            return StartMenuManager_CS.Instance.Panels;
        }
    }

    void Awake()
    {
        _button = GetComponent<Button>();
    }

    public void OnSelection()
    {
        GetComponent<SpriteGlow.SpriteImageGlow>().enabled = true;
    }


    public void OnDeselection()
    {
        GetComponent<SpriteGlow.SpriteImageGlow>().enabled = false;
    }

    public void OnSelect( BaseEventData eventData )
    {
	    SFXManagerVeltenor_CS.Instance.ButtonSelection();

    }

    public void OnButtonClick()
    {
        GUI_Manager_CS.Instance.ShowSplasMenu();
    }
    /// <summary>
    /// Only Down and Right are handled; other directions do nothing in this method.
    /// </summary>
    public void OnMove(AxisEventData eventData)
    {
        switch (eventData.moveDir)
        {
            case MoveDirection.Down:
                SelectButtonDown();
                break;
			
			case MoveDirection.Right:
               
                   SelectButtonDown();
                break;
		
        }
    }
    void SelectButtonDown()
    {
		 // Clearing first makes the target receive a fresh select event, even if it was already
		 // selected.
		 EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(GUI_Manager_CS.Instance.LastSelectedGO);
    }
}
