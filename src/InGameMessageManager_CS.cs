/*
 * Shows two text rows in a child InGameBox_CS and hides the box after 2 s; HideMessage hides it at
 * once. The box is looked up in Start, so earlier calls fail.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameMessageManager_CS : MonoBehaviour {

    [SerializeField] Text _firstRow;
    [SerializeField] Text _secondRow;
    InGameBox_CS _inGameBox;
    // Use this for initialization
    void Start () {
        _inGameBox = GetComponentInChildren<InGameBox_CS>();
    }

    public void ShowMessage(string r1, string r2) {
        _inGameBox.ShowBox();
        _firstRow.text = r1;
        _secondRow.text = r2;
        _inGameBox.HideBoxDelayed(2f);
    }

    public void HideMessage()
    {
        _inGameBox.HideBoxDelayed(0f);
    }
}
